/*
 * Damages any Entity inside its trigger once when it enters, then again every 0.25 s for as long
 * as it stays. The list stops a second entry hit for an entity already inside, and exiting removes
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Hazard : MonoBehaviour
{
    public bool overrideCooldown = false;

    public int hitPoint = 1;

    private float checkTime = 0.25f;

    private List<Entity> entity = new List<Entity>();

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        Entity e = collision.GetComponent<Entity>();

        if (e && !entity.Contains(e))
        {
            e.Hit(transform.position, hitPoint, this, overrideCooldown);
            entity.Add(e);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        Entity e = collision.GetComponent<Entity>();

        if (e && entity.Contains(e))
        {
            entity.Remove(e);
        }
    }

    private void Update()
    {
        if (entity.Count > 0)
        {
            // The timer only counts while something is inside, and it keeps its leftover time when
            // the list empties.
            checkTime -= Time.deltaTime;
            if (checkTime <= 0)
            {
                checkTime = 0.25f;

                for (int i = 0; i < entity.Count; i++)
                    entity[i].Hit(transform.position, hitPoint, this, overrideCooldown);
            }
        }
    }
}
