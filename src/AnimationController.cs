/*
 * Wraps one Animator and one AudioSource for a character. Movement, hit, death and pickup calls
 * become Animator parameters through cached hashes, and sound calls play one-shot clips at a
 * random pitch on the shared source. The shoot trigger is paired with shootEvent, which DoShoot
 * raises for listeners such as Boss.Attack.
 */
using UnityEngine;
using UnityEngine.Events;
using Alchemy;

[RequireComponent(typeof(Animator)), RequireComponent(typeof(AudioSource))]
public class AnimationController : MonoBehaviour
{
	[HideInInspector]
	public ShootEvent shootEvent = new ShootEvent();

	Animator _anim;
	/// <summary>
	/// Looked up through Utils.SetComponent the first time it is read while still unset.
	/// </summary>
	Animator anim{
		get{
			if(!_anim) Utils.SetComponent(out _anim, transform);
			return _anim;
		}
	}
	AudioSource source;

	[Space(10), SerializeField, Header("Sounds")]
	AudioClip step;
	[SerializeField]
	AudioClip hitTheGround, jump, shoot, die, hit;

	/// <summary>
	/// Parameter names are hashed once per instance so the setters avoid string lookups.
	/// </summary>
	int speedHash = Animator.StringToHash("Speed");
	int fallSpeedHash = Animator.StringToHash("FallSpeed");
	int fellHash = Animator.StringToHash("Fell");
	int dieHash = Animator.StringToHash("Die");
	int shootHash = Animator.StringToHash("Shoot");
	int hitHash = Animator.StringToHash("Hit");
	int pickupHash = Animator.StringToHash("Pickup");
	int pushHash = Animator.StringToHash("Push");

	void Awake()
	{
		Utils.SetComponent(out source, transform);
	}

	public void PlayJumpSound(float minPitch = 1, float maxPitch = 1)
	{
		// Pitch is set on the shared source, so it also applies to any clip still playing and to
		// PlayDieSound, which leaves pitch unchanged.
		source.pitch = Random.Range(minPitch, maxPitch);
		source.PlayOneShot(jump);
	}
	public void PlayStepSound(float minPitch = 1, float maxPitch = 1)
	{
		source.pitch = Random.Range(minPitch, maxPitch);
		source.PlayOneShot(step);
	}

	public void PlayHitTheGroundSound(float minPitch = 1, float maxPitch = 1)
	{
		source.pitch = Random.Range(minPitch, maxPitch);
		source.PlayOneShot(hitTheGround);
	}

	public void PlayHitSound(float minPitch = 1, float maxPitch = 1)
	{
		source.pitch = Random.Range(minPitch, maxPitch);
		source.PlayOneShot(hit);
	}

	public void PlayDieSound()
	{
		source.PlayOneShot(die);
	}

	public void PlayShotSound()
	{
		source.pitch = Random.Range(0.8f, 0.9f);
		source.PlayOneShot(shoot);
	}

	public void SetSpeed(Vector2 speed){
		if(!isActiveAndEnabled) return;
		// Treated as grounded when vertical speed is under 0.01: Speed gets ten times the
		// horizontal magnitude, so an x of 0.3 gives 3; otherwise Speed is 0 and FallSpeed gets
		// the signed vertical speed times ten.
		if(Mathf.Abs(speed.y) < 0.01f){ 
			anim.SetFloat(speedHash, Mathf.Abs(speed.x) * 10);
			anim.SetFloat(fallSpeedHash, 0);
		} else {
			anim.SetFloat(speedHash, 0);
			anim.SetFloat(fallSpeedHash, speed.y * 10);
		}
	}

	public void Stop(){
		SetSpeed(Vector2.zero);

		Push(false);
	}

	public void Fell(){
		anim.SetTrigger(fellHash);
	}

	public void Die(){
		anim.SetBool(dieHash, true);
	}

	public void Resurrect(){
		anim.SetBool(dieHash, false);
	}

	public void Shoot(){
		anim.SetTrigger(shootHash);
	}

	void DoShoot(){
		shootEvent.Invoke();
	}

	public void Hit(){
		anim.SetTrigger(hitHash);
	}

	public void Pickup(){
		anim.SetTrigger(pickupHash);
	}

	public void Push(bool state){
		anim.SetBool(pushHash, state);
	}

	public bool PlayingSound(){
		return source.isPlaying;
	}

	public void StopSound(){
		source.Stop();
	}
}

public class ShootEvent : UnityEvent{}
public class StepEvent : UnityEvent{}
