/*
 * Runs the boss fight on timers. Update counts down to the next attack and fires the shoot
 * animation; the animator's shootEvent calls Attack, which invokes level-many randomly chosen
 * attacks out of spikes, turrets and spawners. Each destroyed generator raises level, and once no
 * generator object is active, one random shield goes down after every random interval between
 * shieldDownIntervalMin and shieldDownIntervalMax seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using Alchemy;

public class AttackEvent : UnityEvent<int> {}

public class Boss : Enemy
{
	public int level = 1;

	[SerializeField]
	List<Generator> generators = new List<Generator>();
	[SerializeField]
	float shieldDownIntervalMin = 10;
	[SerializeField]
	float shieldDownIntervalMax = 20;
	[SerializeField]
	private float attackTimeMin = 3, attackTimeMax = 6;

	[SerializeField, HeaderAttribute("Alchemist")]
	private ActiveSpikes[] spikes;

	[SerializeField]
	Turret[] turrets;
	[SerializeField]
	Spawner[] spawners;
	[SerializeField]
	Shield[] shields;

	float shieldDownAfter;
	float nextAttack;
	/// <summary>
	/// Attack kinds by index: 0 spikes, 1 turrets, 2 spawners, as wired in Start.
	/// </summary>
	AttackEvent[] attacks = new AttackEvent[]{new AttackEvent(), new AttackEvent(), new AttackEvent()};
	bool generatorsDead;
	/// <summary>
	/// Set while the shoot animation is pending, so Update does not retrigger it before Attack
	/// resets the timer.
	/// </summary>
	bool shooting;


	CameraShake shake;

	public float shakeAmount = 0.05f;
	public float shakeTime = 0.003f;

	public override void Start(){
		base.Start();
		foreach(Generator g in generators){
			g.diedEvent.AddListener(GeneratorDead);
		}

		nextAttack = Random.Range(attackTimeMin, attackTimeMax);

		attacks[0].AddListener(ActivateSpikes);
		attacks[1].AddListener(ActivateTurrets);
		attacks[2].AddListener(ActivateSpawner);

		controller.shootEvent.AddListener(Attack);

		Utils.SetObject(out shake);
	}

	public override void Reset(){
		base.Reset();
		generatorsDead = false;
		level = 1;
		this.enabled = true;
	}

	void ActivateSpikes(int count)
	{
		var selectedSpikes = Utils.PickRandom(spikes, count);

		foreach(ActiveSpikes activeSpike in selectedSpikes){
			activeSpike.Activate();
		}
	}

	void ActivateTurrets(int count = 1)
	{
		var selectedTurrets = Utils.PickRandom(turrets, count);

		foreach(Turret turret in selectedTurrets){
			turret.Activate();
		}
	}

	void ActivateSpawner(int count = 1)
	{
		StartCoroutine(ActivateSpawnerCoroutine(count));
	}

	IEnumerator ActivateSpawnerCoroutine(int count = 1)
	{
		for(int i = 0; i < count; i ++){
			// Stops spawning early if the boss died between spawns.
			if(health <= 0) break;
			spawners[Random.Range(0, spawners.Length)].SpawnEnemy();
			yield return new WaitForSeconds(1);
		}
	}

	void GeneratorDead(Entity e)
	{
		level ++;
		
		// A generator counts as alive while its GameObject is active; the shield timer starts only
		// once none are.
		if(generators.Find(g => g.gameObject.activeSelf) == null){
			generatorsDead = true;
			shieldDownAfter = Random.Range(shieldDownIntervalMin, shieldDownIntervalMax);
		}
	}

	void GetShieldDown(){
		shieldDownAfter = Random.Range(shieldDownIntervalMin, shieldDownIntervalMax);
		// Lowers one random shield, passing 4 to Down, after restarting the countdown.
		shields[Random.Range(0, shields.Length)].Down(4);
	}

	void Attack()
	{
		shake.ShakeCamera(shakeAmount, shakeTime);
		nextAttack = Random.Range(attackTimeMin, attackTimeMax);

		// Example: at level 2, two of the three attack kinds run, each passed a count of 5.
		foreach(AttackEvent a in Utils.PickRandom(attacks, level)){
			a.Invoke(5);
		}

		shooting = false;
	}

	public override void Die()
	{
		base.Die();

		foreach(Spawner s in spawners){
			// Every spawner clears its enemies when the boss dies.
			s.clearEnemies.Invoke();
		}
	}

	public void InvokeEnd()
	{
		GameManager.Instance.End();
	}

	protected override void Update()
	{

		if(debug){
			if(Input.GetKeyDown(KeyCode.F1)) ActivateSpikes(5);
			if(Input.GetKeyDown(KeyCode.F2)) ActivateTurrets(5);
			if(Input.GetKeyDown(KeyCode.F3)) ActivateSpawner(5);
			if(Input.GetKeyDown(KeyCode.F4)) Die();
		}

		shieldDownAfter -= Time.deltaTime;
		nextAttack -= Time.deltaTime;

		if(nextAttack <= 0 && !shooting){
			shooting = true;
			controller.Shoot();
		}

		if(shieldDownAfter <= 0 && generatorsDead){
			GetShieldDown();
		}
	}
}
