/*
 * Makes an Enemy that waits motionless until a periodic raycast spots an Entity, then drops by
 * enabling gravity and dies when it hits the ground. Update only runs the timed check and replaces
 * Enemy's Update.
 */
using UnityEngine;
using UnityEngine.Events;

public class ActiveHazard : Enemy
{
	
	[Space(10), Header("Active Hazard"), SerializeField]
	private LayerMask entityMask;

	[SerializeField]
	Transform[] entityRayPos;
	[SerializeField]
	float rayLength = 10;
	[SerializeField]
	Vector2 rayDirection = Vector2.up;

	[SerializeField]
	private float checkTimer = 0.25f;

	/// <summary>
	/// Interval restored after each check; Start copies it from the inspector value of checkTimer.
	/// </summary>
	private float defaultCheckTimer = 0.25f;


	 public override void Start()
    {
        base.Start();
        // Landing triggers Die, so an activated hazard is removed after dieTime.
        hitTheGroundEvent.AddListener(Die);

		defaultCheckTimer = checkTimer;
    }

	public virtual void Activate(){
		useGravity = true;
	}
	
	public override void Die()
    {
        controller.Die();
		controller.PlayDieSound();
        canMove = false;
        StartCoroutine(RemoveTimer(dieTime));
    }

	public override void Reset(){
		base.Reset();
		canMove = false;
		moveInput = Vector2.zero;
	}
	
	protected void CheckForEntity(Vector2 dir)
	{
		// Any ray that hits a collider with an Entity on it or on its parent activates the hazard;
		// Activate can run more than once per check.
		foreach (var pos in entityRayPos)
		{
			RaycastHit2D ray = Physics2D.Raycast(pos.position, dir, rayLength, entityMask);

			if (debug)
			{
				Debug.DrawLine(pos.position, ray ? new Vector3(ray.point.x, ray.point.y, 0) : pos.position + new Vector3(dir.x, dir.y, 0) * rayLength, ray ? Color.red : Color.green);
			}

			if (ray)
			{
				if (
					ray.collider.GetComponent<Entity>() ||
					(ray.collider.transform.parent && ray.collider.transform.parent.GetComponent<Entity>()))
				{
					Activate();
				}
			}
		}
	}

	protected override void Update()
	{
		checkTimer -= Time.deltaTime;

		if (checkTimer <= 0){
			checkTimer = defaultCheckTimer;
			CheckForEntity(rayDirection);	
		}
	}
}
