/*
 * Each hit state is a bool property whose setter ignores a repeat of the current value, refuses to
 * switch on once the monster is dead, and starts or stops a coroutine by string name, so
 * StopCoroutine with the same name can end it early. The coroutines end their own state when their
 * time or clip is over, either through the property, which also turns the effect off, or by
 * writing the field directly. Death clears every other state before the death plays. Init takes
 * the sibling components, drops all states and timers without calling the animation, and copies
 * the attack settings into EnemyAttack.
 */
using System.Collections;
using UnityEngine;
using Script.Data.Enum;

/// <summary>
/// Base of a monster's brain: the settings its AI data fills in, the target it chases and the
/// states a hit puts it in. Setting a state plays it out on EnemyAnimation: a blow throws the
/// monster up and down, a knock-down keeps it on the ground until it stands up, stun, freeze, burn
/// and slow last a while, and death plays the death. Monsters are targets for the player's auto
/// targeting while they live.
/// </summary>
public abstract class AI : TargetAbleBase
{
    public enum AIMode
    {
        Melee = 0,
        Range = 1,
        Boss = 2,
    }

    /// <summary>
    /// How long each state lasts, in seconds.
    /// </summary>
    private const float DOWN_TIME = 1.5f;
    private const float STUN_TIME = 2.0f;
    private const float FROZEN_TIME = 2.0f;
    private const float BURN_TIME = 2.5f;
    private const float SLOW_TIME = 2.5f;
    private const float BURN_TICK_TIME = 0.5f;
    /// <summary>
    /// A divisor, not a speed: slow divides walkSpeed by it, so a walkSpeed of 3.0 becomes 0.6.
    /// </summary>
    private const float SLOW_SPEED = 5.0f;

    /// <summary>
    /// Facing within about 18 degrees of the target counts as looking at it.
    /// </summary>
    protected const float FORWARD_DAMP = 0.95f;

    public AIMode mode = AIMode.Melee;

    public float Cognizance = 10.0f;
    public float Area1Distance = 3.0f;
    /// <summary>
    /// MinAttackDistance, MaxAttackDistance, AttatkCoolTime and the two attack delays are copied
    /// into EnemyAttack only by Init, so a change made after Init has no effect on attacks until
    /// Init runs again.
    /// </summary>
    public float MinAttackDistance = 0.0f;
    public float MaxAttackDistance = 1.5f;
    public float StopTime = 0.5f;
    public float AttackAbleTime = 0.5f;
    public float AttatkCoolTime = 3.0f;
    public float AttackBeforeDelayTime = 0.5f;
    public float AttackAfterDelayTime = 0.5f;
    public float TargetChangeTime = 5.0f;
    public float IdleTime = 3.0f;

    public bool IsBoss;
    public bool Alive;
    /// <summary>
    /// Holds the monster still, e.g. during a cut scene.
    /// </summary>
    public bool AIPause;
    /// <summary>
    /// Set on a hit: the monster stands for StopTime before it moves again.
    /// </summary>
    public bool StopMove;

    /// <summary>
    /// Hidden from the inspector and filled in by other code; burn deals it out in ticks, each
    /// rounded to a whole number.
    /// </summary>
    [HideInInspector]
    public int BurnDamage;

    public Transform FirstTarget;
    protected Transform target;
    protected Transform _preTarget;
    /// <summary>
    /// The parent transform, taken by the first Init that finds one; Init makes it the starting
    /// target.
    /// </summary>
    protected Transform home;
    protected PlayerHealth playerHealth;

    protected EnemyHealth enemyHealth;
    protected EnemyAttack enemyAttack;
    protected AdvancedMovement advancedMovement;
    protected EnemyAnimation enemyAnimation;

    protected Transform m_myTransform;
    /// <summary>
    /// Caches transform on first use; later reads return the cached reference.
    /// </summary>
    protected Transform myTransform
    {
        get
        {
            if (m_myTransform == null)
                m_myTransform = transform;
            return m_myTransform;
        }
    }

    protected Collider[] cols;
    protected float sqrDistance;
    protected Vector3 vec;
    protected Vector3 dir;
    protected Quaternion rot;
    protected float direction;
    protected bool m_backMove;
    protected float attackAbleDeltaTime;
    protected float stopDeltatime;
    protected float deltaIdleTime;

    public Transform Target
    {
        get { return target; }
        // Looks up PlayerHealth on the new target, so playerHealth is null when the target is null
        // or has no PlayerHealth.
        set
        {
            target = value;
            playerHealth = target != null ? target.GetComponent<PlayerHealth>() : null;
        }
    }

    #region States
    private bool isDie;
    public bool IsDie
    {
        get { return isDie; }
        // Only the change to dead acts; setting it false again just clears the flag and does not
        // set Alive.
        set
        {
            if (value == isDie)
                return;

            isDie = value;
            if (isDie)
            {
                // isDie is already true here, so the setters called by clearStates only switch
                // states off: each stops its coroutine and turns its effect off, and slow calls
                // SetMoveSpeed.
                clearStates();
                Alive = false;
                if (advancedMovement != null)
                    advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                if (enemyAnimation != null)
                    enemyAnimation.Die();
            }
        }
    }

    private bool isBlow;
    /// <summary>
    /// Thrown up by a hit; the monster lands knocked down.
    /// </summary>
    public bool IsBlow
    {
        get { return isBlow; }
        set
        {
            // A blow is refused while dead or already knocked down, so a monster on the ground is
            // not thrown up again.
            if (value == isBlow || (value && (isDie || isDown)))
                return;

            isBlow = value;
            if (isBlow)
            {
                stopMoving();
                // Started by name so that the false branch, Init and the death path can stop it
                // with StopCoroutine by the same name.
                StartCoroutine("blowUp");
            }
            else
            {
                StopCoroutine("blowUp");
            }
        }
    }

    private bool isDown;
    public bool IsDown
    {
        get { return isDown; }
        set
        {
            if (value == isDown || (value && isDie))
                return;

            isDown = value;
            if (isDown)
            {
                stopMoving();
                StartCoroutine("knockDown");
            }
            else
            {
                StopCoroutine("knockDown");
            }
        }
    }

    private bool isStun;
    public bool IsStun
    {
        get { return isStun; }
        set
        {
            if (value == isStun || (value && isDie))
                return;

            isStun = value;
            if (isStun)
            {
                stopMoving();
                StartCoroutine("stun");
            }
            else
            {
                StopCoroutine("stun");
                // Turning stun off undoes both the stun animation and its effect, whether the
                // timer ran out or the state was cleared early.
                if (enemyAnimation != null)
                {
                    enemyAnimation.Stun(false);
                    enemyAnimation.StunEffect(false);
                }
            }
        }
    }

    private bool isFrozen;
    public bool IsFrozen
    {
        get { return isFrozen; }
        set
        {
            if (value == isFrozen || (value && isDie))
                return;

            isFrozen = value;
            if (isFrozen)
            {
                stopMoving();
                StartCoroutine("frozen");
            }
            else
            {
                StopCoroutine("frozen");
                if (enemyAnimation != null)
                    enemyAnimation.IcedEffect(false);
            }
        }
    }

    private bool isBurn;
    public bool IsBurn
    {
        get { return isBurn; }
        set
        {
            if (value == isBurn || (value && isDie))
                return;

            isBurn = value;
            if (isBurn)
            {
                // Burn and slow, unlike the other states, do not call stopMoving, so the monster
                // keeps walking while they run.
                StartCoroutine("burn");
            }
            else
            {
                StopCoroutine("burn");
                if (enemyAnimation != null)
                    enemyAnimation.BurnEffect(false);
            }
        }
    }

    private bool isSlow;
    public bool IsSlow
    {
        get { return isSlow; }
        set
        {
            if (value == isSlow || (value && isDie))
                return;

            isSlow = value;
            if (isSlow)
            {
                StartCoroutine("slow");
            }
            else
            {
                StopCoroutine("slow");
                // SetMoveSpeed is called to set the speed again after slow divided walkSpeed,
                // whether the slow ran out or was cleared early.
                if (advancedMovement != null)
                    advancedMovement.SetMoveSpeed();
                if (enemyAnimation != null)
                    enemyAnimation.SlowEffect(false);
            }
        }
    }

    /// <summary>
    /// Halts forward movement through AdvancedMovement; without it the monster would keep moving
    /// while blown, down, stunned or frozen.
    /// </summary>
    private void stopMoving()
    {
        if (advancedMovement != null)
            advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
    }

    /// <summary>
    /// Sets every state false through its property, so each running coroutine stops and its effect
    /// is turned off.
    /// </summary>
    private void clearStates()
    {
        IsBlow = false;
        IsDown = false;
        IsStun = false;
        IsFrozen = false;
        IsBurn = false;
        IsSlow = false;
    }

    private IEnumerator waitClip(string clipName)
    {
        // Polls once a frame while the named clip plays; it ends at once when EnemyAnimation or
        // the Animation component is missing or the clip is not playing, so a missing clip means
        // no wait.
        while (enemyAnimation != null && GetComponent<Animation>() != null && GetComponent<Animation>().IsPlaying(clipName))
            yield return null;
    }

    private IEnumerator blowUp()
    {
        enemyAnimation.BlowUp();
        yield return null;
        // One frame passes after BlowUp before the clip is polled; then the coroutine waits for
        // the BlowUp clip to finish.
        yield return StartCoroutine(waitClip("BlowUp"));

        // Writes the field instead of IsBlow so the setter does not run StopCoroutine on this
        // running coroutine; IsDown then starts the knock-down, so a blow lands as a knock-down
        // unless the monster is dead.
        isBlow = false;
        IsDown = true;
    }

    private IEnumerator knockDown()
    {
        enemyAnimation.Down();
        // The monster lies for DOWN_TIME before StandUp, then waits out the StandUp clip, so a
        // knock-down takes 1.5 s plus that clip.
        yield return new WaitForSeconds(DOWN_TIME);

        enemyAnimation.StandUp();
        yield return null;
        yield return StartCoroutine(waitClip("StandUp"));

        // The field is cleared directly for the same reason as in blowUp: the setter would stop
        // this coroutine.
        isDown = false;
        enemyAnimation.Idle();
    }

    private IEnumerator stun()
    {
        enemyAnimation.Stun(true);
        enemyAnimation.StunEffect(true);
        yield return new WaitForSeconds(STUN_TIME);
        IsStun = false;
    }

    private IEnumerator frozen()
    {
        enemyAnimation.IcedEffect(true);
        yield return new WaitForSeconds(FROZEN_TIME);
        IsFrozen = false;
    }

    /// <summary>
    /// Every tick deals a fifth of BurnDamage; a 2.5 s burn gives five ticks. The server deals
    /// burns in a multiplayer dungeon.
    /// </summary>
    private IEnumerator burn()
    {
        enemyAnimation.BurnEffect(true);

        float elapsed = 0.0f;
        while (elapsed < BURN_TIME)
        {
            // The wait comes before each tick, so the first damage lands 0.5 s after the burn
            // starts and the fifth at 2.5 s.
            yield return new WaitForSeconds(BURN_TICK_TIME);
            elapsed += BURN_TICK_TIME;

            // No local damage during a multiplayer dungeon or without EnemyAttack; the effect and
            // the timer still run.
            if (!MultiDungeonManager.Instance.IsDungeonPlaying && enemyAttack != null)
            {
                // Example: BurnDamage 12 gives 2.4, rounded to 2 per tick, 10 over five ticks;
                // BurnDamage 2 gives 0.4, so ticks of 0.
                int tick = Mathf.RoundToInt(BurnDamage * 0.2f);
                enemyAttack.Damage(enemyAttack.AttackerTF, 0, 0, 0, tick, tick, myTransform.position, true,
                    E_ActiveOptionType.Burn, 0.0f, 0.0f, 1.0f, false);
            }

            // Stops ticking once the monster is dead.
            if (isDie)
                yield break;
        }

        IsBurn = false;
    }

    private IEnumerator slow()
    {
        if (advancedMovement != null)
            advancedMovement.walkSpeed /= SLOW_SPEED;
        enemyAnimation.SlowEffect(true);
        yield return new WaitForSeconds(SLOW_TIME);
        IsSlow = false;
    }
    #endregion

    /// <summary>
    /// Takes the sibling parts, clears every state and the timers, and starts from home.
    /// </summary>
    public virtual void Init()
    {
        // Each part is looked up only while unset, so repeat calls of Init keep the components
        // first found.
        if (enemyHealth == null) enemyHealth = GetComponent<EnemyHealth>();
        if (enemyAttack == null) enemyAttack = GetComponent<EnemyAttack>();
        if (advancedMovement == null) advancedMovement = GetComponent<AdvancedMovement>();
        if (enemyAnimation == null) enemyAnimation = GetComponent<EnemyAnimation>();
        // home is taken once, from the parent, and target is set through the field, so
        // playerHealth keeps whatever Target last set.
        if (home == null && myTransform.parent != null) home = myTransform.parent;
        target = home;

        // States are reset by stopping the coroutines by name and writing the fields, not through
        // the setters, so no animation, effect or SetMoveSpeed call is made here.
        StopCoroutine("blowUp");
        StopCoroutine("knockDown");
        StopCoroutine("stun");
        StopCoroutine("frozen");
        StopCoroutine("burn");
        StopCoroutine("slow");
        isBlow = isDown = isStun = isFrozen = isBurn = isSlow = false;
        isDie = false;

        StopMove = false;
        m_backMove = false;
        attackAbleDeltaTime = 0.0f;
        stopDeltatime = 0.0f;
        deltaIdleTime = 0.0f;
        _preTarget = null;

        // Pushes the attack settings into EnemyAttack; without EnemyAttack they stay only on this
        // component.
        if (enemyAttack != null)
        {
            enemyAttack.MinAttackDistance = MinAttackDistance;
            enemyAttack.MaxAttackDistance = MaxAttackDistance;
            enemyAttack.AttackCoolDown = AttatkCoolTime;
            enemyAttack.AttackBeforeDelayTime = AttackBeforeDelayTime;
            enemyAttack.AttackAfterDelayTime = AttackAfterDelayTime;
        }
    }

    /// <summary>
    /// Tags of characters a monster attacks.
    /// </summary>
    protected bool _IsCheckPlayerByTag(string tagName)
    {
        return tagName == "Player" || tagName == "AIPlayer" || tagName == "MultiPlayer";
    }

    #region TargetAbleBase
    protected override E_TargetType GetMyType()
    {
        return E_TargetType.Enemy;
    }

    public override bool IsTargetAble()
    {
        // A dead monster, or one whose object is inactive in the hierarchy, cannot be targeted;
        // IsAttackAble uses the same test.
        return !isDie && gameObject.activeInHierarchy;
    }

    public override bool IsAttackAble()
    {
        return IsTargetAble();
    }
    #endregion
}
