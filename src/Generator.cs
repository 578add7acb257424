/*
 * An enemy whose shields all drop together for shieldDownTime seconds, each time after a random
 * wait between the min and max interval. When it dies, every shield dies too.
 */
using UnityEngine;

public class Generator : Enemy
{
    [Header("Generator")]
    [SerializeField]
    private Shield[] shields;

    private float downAfter;

    [SerializeField]
    private float shieldDownTime = 3;

    [SerializeField]
    private float shieldDownIntervalMin = 10;
    [SerializeField]
    private float shieldDownIntervalMax = 20;

    public override void Start()
    {
        base.Start();
        // With the defaults, the first drop comes after a random 10 to 20 seconds.
        downAfter = Random.Range(shieldDownIntervalMin, shieldDownIntervalMax);
    }

    public override void Reset()
    {
        base.Reset();
        enabled = true;
    }

    public override void Die()
    {
        if(shields != null)
        {
            foreach (Shield s in shields)
            {
                s.Die();
            }
        }

        base.Die();
    }

    protected override void Update()
    {
        downAfter -= Time.deltaTime;

        // Each drop also picks the next random wait, so the intervals vary.
        if (downAfter <= 0)
        { 
            downAfter = Random.Range(shieldDownIntervalMin, shieldDownIntervalMax);

            foreach(Shield s in shields)
            {
                s.Down(shieldDownTime);
            }
        }
    }
}
