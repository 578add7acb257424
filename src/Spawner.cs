/*
 * Spawns enemy prefabs at the spawner's position and tracks the instances. Each instance's Die is
 * added to clearEnemies, and its diedEvent calls RemoveEnemy, which destroys it. Reset, Set,
 * OnDisable and the F2 debug key invoke clearEnemies to kill every tracked enemy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Spawner: Entity
{
    [SerializeField]
    GameObject[] enemiesToSpawn;
    List<Entity> enemies = new List<Entity>();
    public ClearEnemiesInBossRoom clearEnemies = new ClearEnemiesInBossRoom();

    /// <summary>
    /// A negative index picks a random prefab; the int Random.Range excludes its upper bound, so
    /// every index is possible. An index past the end only logs an error.
    /// </summary>
    public void SpawnEnemy(int index = -1)
    {
        if(enemiesToSpawn == null || enemiesToSpawn.Length == 0)
        {
            Debug.LogError("There are no enemies to spawn in " + name);
            return;
        }
        if(index < 0)
        {
            Spawn(enemiesToSpawn[Random.Range(0, enemiesToSpawn.Length)]);
        }
        else if(index < enemiesToSpawn.Length)
        {
            Spawn(enemiesToSpawn[index]);
        }
        else
        {
            Debug.LogError("Cannot spawn enemy with index " + index + "! Max index is " + (enemiesToSpawn.Length - 1));
        }
    }

    void Spawn(GameObject enemy)
    {
        Entity instance = Instantiate(enemy, transform.position, transform.rotation).GetComponent<Entity>();
        enemies.Add(instance);
        clearEnemies.AddListener(instance.Die);
        instance.diedEvent.AddListener(RemoveEnemy);
    }

    public override void Reset()
    {
        base.Reset();
        clearEnemies.Invoke();
    }

    public override void Set()
    {
        base.Set();
        clearEnemies.Invoke();
    }

    void OnDisable()
    {
        clearEnemies.Invoke();
    }
    /// <summary>
    /// Kills the enemy if it is still alive, then destroys it and drops its clearEnemies listener
    /// only while tracked. A repeated call finds it gone from the list and destroys nothing.
    /// </summary>
    void RemoveEnemy(Entity e)
    {
        if(e.health > 0)
            e.Die();

        if(enemies.Contains(e))
        {
            enemies.Remove(e);
            clearEnemies.RemoveListener(e.Die);
            Destroy(e.gameObject);
        }
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.F1) && debug)
            SpawnEnemy();
        
        if(Input.GetKeyDown(KeyCode.F2) && debug)
            clearEnemies.Invoke();
    }
}

/// <summary>
/// A parameterless UnityEvent, so Entity.Die can be added as a listener.
/// </summary>
public class ClearEnemiesInBossRoom : UnityEvent{}
