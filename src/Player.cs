/*
 * Drives the player character each frame: unless lockMove is set, GetInput turns Controller
 * buttons into moveInput, which is then passed to the body's AnimationController and the optional
 * upperBody. Jumps are counted and refilled on landing through hitTheGroundEvent, and health
 * changes go out through updateHealthEvent. Step and mid-air jump dust objects are pooled and
 * reused, and the gun fires when an animation raises its shoot event. Power-ups change abilities
 * through PickUp, SetPickup and the Update methods.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using Alchemy;

[RequireComponent(typeof(AnimationController))]
public class Player : Entity {
    #region Variables
    #region Private Vars
    #region Components
    private AnimationController controller;
    private SpriteRenderer bodyRend;
    #endregion

    #region Other
    /// <summary>
    /// Start returns early once this is set, so if Resurrect calls Start and Unity calls it again,
    /// the listeners are added only once.
    /// </summary>
    private bool inited = false;
    /// <summary>
    /// Holds moveInput.y from the end of the previous GetInput; when this and the current y are
    /// both zero, jumpCount is refilled.
    /// </summary>
    private float fallSpeed = 0;
    private bool _canShoot = false;
    #endregion

    #region Serialized
    #region AnimationControllers
    [SerializeField] private AnimationController upperBody;
    #endregion

    #region GameObjects
    [SerializeField] private GameObject walkDustPrefab;
    [SerializeField] private GameObject doubleJumpDustPrefab;
    #endregion

    #region SpriteRenderers
    [SerializeField] private SpriteRenderer pickupSprite;
    #endregion
    #endregion
    #endregion

    #region Public Vars
    #region Singletons
    private Controller cont;
    #endregion

    #region Attributes
    [Header("Player Attributes")]
    public float jumpSpeed = 10f;
    public int wallJumpCount = 1;
    public int jumpCount = 2;
    [HideInInspector] public int defaultWallJumpCount = 0;
    [HideInInspector] public int defaultJumpCount = 2;
    public int maxHealth = 3;
    public float sprintMultiplier = 1.5f;
    public bool lockMove = false;
    [HideInInspector] public bool canTrig = true;
    public Gun gun;
    public bool canSprint = false;
    #endregion

    #region Events
    [Header("Player Events")]
    public UpdateHealth updateHealthEvent = new UpdateHealth();
    #endregion
    #endregion

    #region List Vars
    private List<GameObject> walkDust = new List<GameObject>();
    private List<GameObject> doubleJumpDust = new List<GameObject>();
    #endregion
    #endregion

    #region Properties
    /// <summary>
    /// Reading needs the flag plus an active, enabled gun. The setter dereferences gun to activate
    /// or hide its object, so gun must be assigned.
    /// </summary>
    public bool canShoot {
        get {
            return _canShoot && gun && gun.isActiveAndEnabled;
        } set {
            _canShoot = value;
            gun.gameObject.SetActive(value);
            UIManager.SetGunButton();
        }
    }
    #endregion

    #region Functions
    #region MonoFunctions
    private void Awake() {
        Utils.SetComponent(out controller, transform, false);
        cont = Singleton<Controller>.Instance;
    }

    public override void Start() {
        if (inited) {
            return;
        }

        base.Start();

        defaultWallJumpCount = wallJumpCount;
        defaultJumpCount = jumpCount;

        hitTheGroundEvent.AddListener(HitTheGround);
        health = maxHealth;

        // DoShot follows the upper body's shoot event when there is one, otherwise the main
        // controller's.
        if (upperBody) {
            upperBody.shootEvent.AddListener(DoShot);
            Utils.SetComponent(out bodyRend, upperBody.transform, false);
        } else {
            controller.shootEvent.AddListener(DoShot);
        }

        inited = true;
    }

    private void OnDisable() {
        Stop();
    }

    private void OnEnable() {
        if (UIManager.currentPanel != Panel.InGame) {
            enabled = false;
        }
    }
    #endregion

    public void Stop() {
        if (quitting) {
            return;
        }

        cont.ResetKeys();
        controller.Stop();
        if (upperBody) {
            upperBody.Stop();
        }

        moveInput = Vector2.zero;
    }

    #region Hit
    /// <summary>
    /// Ignored once dead, and inside the hit cooldown, unless overridden, only the debug line runs.
    /// A landed hit cancels upward motion and empties both jump counts until they are refilled.
    /// </summary>
    public override void Hit(Vector3 hitterPos, int hitPoint = 1, Component hitter = null, bool overrideCooldown = false) {
        if (health <= 0) {
            return;
        }

        if (hitCooldown <= 0 || overrideCooldown) {
            controller.PlayHitSound(0.7f, 0.8f);
            wallJumpCount = 0;
            jumpCount = 0;

            if (moveInput.y > 0) {
                moveInput.y = 0f;
            }

            base.Hit(hitterPos, hitPoint, hitter, overrideCooldown);
        }

        if (debug) {
            Debug.DrawLine(transform.position, hitterPos, Color.red, 5f);
        }
    }

    /// <summary>
    /// Toggles between white and clear every deltaBlink seconds; for example, blinkTime 0.5 with
    /// 0.25 gives two toggles. The upper body copies each colour, and both end white.
    /// </summary>
    protected override IEnumerator BlinkCoroutine(float blinkTime, float deltaBlink = 0.1f) {
        while (blinkTime > 0) {
            rend.color = rend.color == Color.white ? Color.clear : Color.white;

            if (bodyRend) {
                bodyRend.color = rend.color;
            }

            blinkTime -= deltaBlink;

            yield return new WaitForSeconds(deltaBlink);
        }

        rend.color = Color.white;

        if (bodyRend) {
            bodyRend.color = rend.color;
        }
    }
    #endregion

    #region Die
    public override void Die() {
        base.Die();

        lockMove = true;
        controller.Die();

        if (upperBody) {
            upperBody.Die();
        }
    }
    #endregion

    #region Shooting
    private void DoShot() {
        // Only localScale.x is cast to int, and it gives the direction. The argument doubles only
        // when |moveInput.x| is exactly 2, so facing left with sprintMultiplier 2 gives -2.
        gun.Shoot((int) transform.localScale.x * (Mathf.Abs(moveInput.x) == 2 ? 2 : 1));
    }
    #endregion

    #region Movement
    private void GetInput() {
        // Grounded refill: there is no vertical motion now or last frame, and cantJump is clear.
        if (fallSpeed == 0 && moveInput.y == 0 && !cantJump) {
            jumpCount = defaultJumpCount;
        }

        // With neither direction held, x keeps its last value; it is zeroed only when a direction
        // is released.
        if (cont.left.hold) {
            moveInput.x = -1;
        } else if (cont.right.hold) {
            moveInput.x = 1;
        }

        if (cont.sprint.hold && canSprint) {
            moveInput.x *= sprintMultiplier;
        }

        // jumpCount drops on every press, even refused ones. A jump goes ahead while the count
        // stays at or above zero, or, with a nonzero default, whenever y is zero. From 2, presses
        // leave 1, then 0, then -1, which fails in mid-air. Only mid-air jumps spawn dust.
        if (cont.jump.down && (((jumpCount -= 1) >= 0) || (defaultJumpCount > 0 && moveInput.y == 0))) {
            if (moveInput.y != 0) {
                Jump();
            }

            moveInput.y = jumpSpeed;
            controller.PlayJumpSound(1.1f, 1.2f);
            controller.PlayStepSound(0.9f, 1f);
        }

        if (upperBody) {
            upperBody.Push(pushing && moveInput.y == 0);
        }

        // Releasing jump while rising cuts upward speed to two thirds: 10 becomes about 6.67.
        if (cont.jump.up && moveInput.y > 0) {
            moveInput.y /= 1.5f;
        }

        if (cont.left.up || cont.right.up) {
            moveInput.x = 0;
        }

        if (cont.shoot.down && canShoot) {
            // The main body plays the shoot animation when standing still or when there is no
            // upper body, and the upper body, when present, always does.
            if (moveInput == Vector2.zero || !upperBody) {
                controller.Shoot();
            }

            if (upperBody) {
                upperBody.Shoot();
            }
        }

        fallSpeed = moveInput.y;
    }
    #endregion

    #region On Land
    private void HitTheGround() {
        cantJump = false;
        controller.Fell();
        controller.PlayHitTheGroundSound(0.9f, 1f);
        Step();

        if (upperBody) {
            upperBody.Fell();
        }

        wallJumpCount = defaultWallJumpCount;
        jumpCount = defaultJumpCount;
    }
    #endregion

    #region Resurrect
    /// <summary>
    /// Runs Start if it has not run yet, so a player resurrected before its first frame still gets
    /// its listeners and defaults.
    /// </summary>
    public void Resurrect() {
        if (!inited) {
            Start();
        }

        health = maxHealth;
        jumpCount = defaultJumpCount;
        UpdateHealth();

        lockMove = false;

        controller.Resurrect();

        if (upperBody) {
            upperBody.Resurrect();
        }
    }
    #endregion

    private void Update() {
        if (!lockMove) {
            GetInput();
        }

        if (upperBody) {
            upperBody.SetSpeed(moveInput);
        }

        controller.SetSpeed(moveInput);

        if (debug) {
            if (Input.GetKeyDown(KeyCode.Alpha1)) { UpdateWallJumpCount(1); }
            if (Input.GetKeyDown(KeyCode.Q)) { UpdateWallJumpCount(-1); }
            if (Input.GetKeyDown(KeyCode.Alpha7)) { UpdateJumpCount(1); }
            if (Input.GetKeyDown(KeyCode.U)) { UpdateJumpCount(-1); }
            // Alpha2 grants the gun first, then raises its hitPoint on later presses.
            if (Input.GetKeyDown(KeyCode.Alpha2)) {
                if (!canShoot) {
                    canShoot = true;
                } else {
                    gun.hitPoint++;
                }
            }
            if (Input.GetKeyDown(KeyCode.Alpha3)) { canPush = !canPush; }
            if (Input.GetKeyDown(KeyCode.Alpha4)) { canSprint = !canSprint; }
            if (Input.GetKeyDown(KeyCode.Alpha5)) { UpdateMaxHealth(1); }
            if (Input.GetKeyDown(KeyCode.T)) { UpdateMaxHealth(-1); }
            if (Input.GetKeyDown(KeyCode.Alpha6)) { UpdateHealth(); }
            if (Input.GetKeyDown(KeyCode.Y)) { UpdateHealth(-1); }
        }
    }

    #region Step & Jump
    /// <summary>
    /// Steps only on the ground. Reuses the first inactive dust object, moving it here with this
    /// facing scale, and instantiates another only when every one is active.
    /// </summary>
    public void Step() {
        if (moveInput.y != 0) {
            return;
        }

        controller.PlayStepSound(0.6f, 0.7f);

        for (int a = 0; a < walkDust.Count; a++) {
            if (!walkDust[a].gameObject.activeSelf) {
                walkDust[a].gameObject.SetActive(true);
                walkDust[a].transform.position = transform.position;
                walkDust[a].transform.localScale = transform.localScale;
                return;
            }
        }

        walkDust.Add(Instantiate(walkDustPrefab, transform.position, Quaternion.identity));
        // The predicate matches any GameObject, so FindLast returns the one just added.
        walkDust.FindLast(g => g.GetType() == typeof(GameObject)).transform.localScale = transform.localScale;
    }

    public void Jump() {
        for (int a = 0; a < doubleJumpDust.Count; a++) {
            if (!doubleJumpDust[a].gameObject.activeSelf) {
                doubleJumpDust[a].gameObject.SetActive(true);
                doubleJumpDust[a].transform.position = transform.position;
                return;
            }
        }

        doubleJumpDust.Add(Instantiate(doubleJumpDustPrefab, transform.position, Quaternion.identity));
    }

    /// <summary>
    /// Clamps the default at zero and refills the live count, so -1 from 0 stays 0.
    /// </summary>
    public void UpdateWallJumpCount(int amount = 1) {
        defaultWallJumpCount += amount;

        if (defaultWallJumpCount < 0) { defaultWallJumpCount = 0; }

        wallJumpCount = defaultWallJumpCount;
    }

    /// <summary>
    /// Debuff's -50 from a default of 2 gives 0.
    /// </summary>
    public void UpdateJumpCount(int amount = 1) {
        defaultJumpCount += amount;

        if (defaultJumpCount < 0) { defaultJumpCount = 0; }

        jumpCount = defaultJumpCount;
    }

    public void UpdateMaxHealth(int amount = 1) {
        maxHealth += amount;
        health = maxHealth;

        updateHealthEvent.Invoke(health, maxHealth);
    }

    /// <summary>
    /// Clamps only at maxHealth: with maxHealth 3, health 2 plus 5 gives 3.
    /// </summary>
    public void UpdateHealth(int amount = 1) {
        health += amount;

        if (health > maxHealth) {
            health = maxHealth;
        }

        updateHealthEvent.Invoke(health, maxHealth);
    }

    /// <summary>
    /// Values above maxHealth or below zero fill health to maxHealth, so SetHealth(-1) with
    /// maxHealth 3 gives 3.
    /// </summary>
    public void SetHealth(int amount = 3) {
        if (amount > maxHealth || amount < 0) {
            health = maxHealth;
        } else {
            health = amount;
        }

        updateHealthEvent.Invoke(health, maxHealth);
    }
    #endregion

    /// <summary>
    /// State 1 locks movement and plays the pickup animation on both bodies, which dereferences
    /// upperBody. Any other value unlocks movement and clears the pickup sprite.
    /// </summary>
    public void PickUp(int state) {
        lockMove = state == 1;

        if (state == 1) {
            controller.Pickup();
            upperBody.Pickup();
        } else {
            ClearSprite();
        }
    }

    public void SetPickup(Sprite pickup) {
        pickupSprite.sprite = pickup;
    }

    private void ClearSprite() {
        pickupSprite.sprite = null;
    }
    #endregion
}
