/*
 * Moves a runner through a state machine stepped in FixedUpdate: each physics step raycasts for
 * ground, then UpdatePosition runs one Do method for the current state. Input events from Controls
 * call Jump, SwipeLeft, SwipeRight, Crouch and CrouchReleased, which start an action only from
 * Running (jump and swipes also need ground) and reset the timers the Do methods advance. Trigger
 * contacts with obstacles, items, powers and the other player slow, equip or redirect the runner.
 * ChangeStateTo raises onStateChanged and updates the animator, but four Do methods assign
 * currentState_ directly, skipping both.
 */
using UnityEngine;

public class CharacterController : MonoBehaviour
{
    private bool grounded_;

    public enum States
    {
        WaitingToStart,
        Running,
        Crouching,
        Jumping,
        Falling,
        Blocked,
        SwippingLeft,
        SwippingRight
    }

    /// <summary>
    /// Starts as WaitingToStart in Start; UpdatePosition has no case for it, so the runner stays
    /// still until StartRacing.
    /// </summary>
    private States currentState_;

    public LayerMask groundLayer;

    public float defaultRunningSpeed = 1f;
    /// <summary>
    /// Divided by slowingFactor in DoBlocked and restored to defaultRunningSpeed by DoRunning once
    /// collisionCooldown is over.
    /// </summary>
    private float runningSpeed;
    public float slowingFactor = 2f;
    public Vector3 direction;
    public Vector3 gravity;
    public Cooldown collisionCooldown;

    public float jumpHeight;
    public float jumpDuration;
    /// <summary>
    /// Seconds spent in the current jump; Jump resets it and DoJumping advances it.
    /// </summary>
    private float currentJumpDuration;
    private float initialHeight;

    public float swipeDuration;
    public float swipeDistance;
    private float currentSwipeDuration;
    /// <summary>
    /// Unit vector across the track, computed in Start; with direction (1,0,0) it is (0,0,1), so
    /// swipe depths are z coordinates.
    /// </summary>
    private Vector3 leftDirection;
    private float initialDepth;

    public Controls controls;
    public PowerBag powerBag;
    public MalusAdaptor malusAdaptator;
    public Animator animator;
    /// <summary>
    /// True from a block until the cooldown ends; while true, obstacles are ignored in
    /// OnTriggerEnter.
    /// </summary>
    private bool isSlowed;

    public CapsuleCollider Collider;
    public float crouched_collider_height;
    public Vector3 crouched_collider_center;
    /// <summary>
    /// Standing collider size captured in Start and restored by CrouchReleased.
    /// </summary>
    private float collider_height;
    private Vector3 collider_center;

    public GameObject slide_1;
    public GameObject slide_2;
    public AudioSource HitSound;

    public delegate void OnStateChangedHandler(States oldState, States newState);

    /// <summary>
    /// Raised by ChangeStateTo with the previous and the new state.
    /// </summary>
    public event OnStateChangedHandler onStateChanged;

    public bool isGrounded
    {
        get { return grounded_; }
    }

    public States currentState
    {
        get { return currentState_; }
    }

    #region Unity messages

    private void Start()
    {
        slide_1.GetComponent<ParticleSystem>().Stop();

        slide_2.GetComponent<ParticleSystem>().Stop();
        currentState_ = States.WaitingToStart;
        controls.JumpPressed += Jump;
        controls.SwipeLeftPressed += SwipeLeft;
        controls.SwipeRightPressed += SwipeRight;
        leftDirection = Vector3.Normalize(Vector3.Cross(direction, new Vector3(0, 1, 0)));
        collider_height=Collider.height;
        collider_center = Collider.center;
        controls.CrouchPressed += Crouch;
        controls.CrouchReleased += CrouchReleased;
        runningSpeed = defaultRunningSpeed;
    }

    private void CheckIfOnGround()
    {
        // The ray starts 0.1 above the pivot and reaches 0.2 down, so ground within 0.1 below the
        // feet counts; only layers in groundLayer are hit.
        grounded_ = Physics.Raycast(new Ray(transform.position + new Vector3(0, 0.1f, 0), -Vector3.up),
            0.2f,
            groundLayer);
    }

    private void ChangeStateTo(States newState)
    {
        var oldState = currentState_;
        currentState_ = newState;
        if (onStateChanged != null)
        {
            onStateChanged.Invoke(oldState, currentState_);
        }

        ApplyToAnimator(oldState, newState);
    }

    /// <summary>
    /// Only Jumping, Running and Crouching change animator parameters; every other state leaves
    /// them as they were. Crouching also starts the Crouch clip at once.
    /// </summary>
    private void ApplyToAnimator(States oldState, States newState)
    {
        if (newState == States.Jumping)
        {
            animator.SetBool("Grounded", false);
            animator.SetBool("Crouch", false);
            animator.SetBool("Running", false);
        }
        if (newState == States.Running)
        {
            animator.SetBool("Grounded", true);
            animator.SetBool("Crouch", false);
            animator.SetBool("Running", true);
        }
        if (newState == States.Crouching)
        {
            animator.SetBool("Grounded", true);
            animator.SetBool("Crouch", true);
            animator.SetBool("Running", false);
            animator.Play("Crouch");
        }
    }


    private bool IsBlocked()
    {
        return false;
    }

    /// <summary>
    /// Advances along direction at runningSpeed, then snaps depth to one of the three lanes and
    /// lifts the runner back to ground level if it sank below zero.
    /// </summary>
    private void MoveTowardGoal()
    {
        transform.Translate(direction * runningSpeed * Time.deltaTime);

        //Ensure coordinates are quantized to lane coordinates

        float z_coord = 0;
        // Values exactly 0, 3 or -3 are left alone; otherwise z 1.7 snaps to 3, z 1.2 to 0 and z
        // -2 to -3.
        if (transform.position.z != 0 && transform.position.z != 3 && transform.position.z != -3)
        {
            if (transform.position.z > 1.5)
            {
                z_coord = 3;
            }
            else if (transform.position.z < -1.5)
            {
                z_coord = -3;
            }

            transform.Translate(new Vector3(0, 0, z_coord - transform.position.z));
        }

        //Ensure coordinates are quantized to ground

        if (transform.position.y<0)
        {
            transform.Translate(new Vector3(0,-transform.position.y, 0));
        }

    }

    /// <summary>
    /// Height rises linearly from initialHeight to initialHeight + jumpHeight over jumpDuration
    /// while forward motion continues; with jumpDuration 0.5, 0.25 s in gives t 0.5 and half the
    /// jump height. There is no descent here: at the peak control passes to Falling.
    /// </summary>
    private void DoJumping()
    {
        if (currentJumpDuration >= jumpDuration)
        {
            //End of jump:
            MoveTowardGoal();
            // Set directly, so no event fires and the animator keeps its jump flags until landing
            // switches to Running.
            currentState_ = States.Falling;
            return;
        }


        float t = currentJumpDuration/jumpDuration;
        float y = Mathf.Lerp(initialHeight, initialHeight + jumpHeight, t);
        Vector3 planeVelocity = direction * runningSpeed;
        Vector3 pos = transform.position + planeVelocity * Time.deltaTime;
        pos.y = y;

        transform.position = pos;

        currentJumpDuration += Time.deltaTime;
    }

    /// <summary>
    /// Gravity is used as a fixed velocity, not accumulated, so the fall speed stays constant until
    /// the ground raycast hits.
    /// </summary>
    private void DoFalling()
    {
        if (isGrounded)
        {
            MoveTowardGoal();
            ChangeStateTo(States.Running);
            return;
        }

        Vector3 freeFallVelocity = gravity + direction * runningSpeed;
        transform.Translate(freeFallVelocity*Time.deltaTime);
    }

    private void DoCrouching()
    {
        MoveTowardGoal();
        Crouch();
    }

    private void DoRunning()
    {
        if (!isGrounded)
        {
            ChangeStateTo(States.Falling);
            return;
        }

        // A missing cooldown counts as over, so the speed is restored on every step.
        if (collisionCooldown == null || collisionCooldown.IsOver())
        {
            runningSpeed = defaultRunningSpeed;
            isSlowed = false;
        }

        MoveTowardGoal();
    }

    /// <summary>
    /// Lasts one physics step after a hit: it sets the reduced speed (defaultRunningSpeed 1 and
    /// slowingFactor 2 give 0.5), moves once and returns to Running, where the speed stays reduced
    /// until collisionCooldown ends.
    /// </summary>
    private void DoBlocked()
    {
        runningSpeed = defaultRunningSpeed/slowingFactor;
        transform.Translate(direction*runningSpeed*Time.deltaTime);
        isSlowed = true;
        currentState_ = States.Running;
    }

    /// <summary>
    /// Slides depth linearly from initialDepth to initialDepth + swipeDistance over swipeDuration
    /// while running forward; from z 0 with swipeDistance 3 and swipeDuration 0.4, 0.2 s in gives z
    /// 1.5. At the end MoveTowardGoal snaps z to the nearest lane.
    /// </summary>
    private void DoSwipeLeft()
    {
        if (currentSwipeDuration >= swipeDuration)
        {
            MoveTowardGoal();
            currentState_ = States.Running;
            return;
        }

        float t = currentSwipeDuration/swipeDuration;
        float depth = Mathf.Lerp(initialDepth, initialDepth + swipeDistance, t);
        Vector3 pos = transform.position + direction * runningSpeed * Time.deltaTime;
        pos.z = depth;
        transform.position = pos;

        currentSwipeDuration += Time.deltaTime;
    }

    /// <summary>
    /// Mirror of DoSwipeLeft, subtracting swipeDistance instead.
    /// </summary>
    private void DoSwipeRight()
    {
        if (currentSwipeDuration >= swipeDuration)
        {
            MoveTowardGoal();
            currentState_ = States.Running;
            return;
        }

        float t = currentSwipeDuration / swipeDuration;
        float depth = Mathf.Lerp(initialDepth, initialDepth - swipeDistance, t);
        Vector3 pos = transform.position + direction * runningSpeed * Time.deltaTime;
        pos.z = depth;
        transform.position = pos;

        currentSwipeDuration += Time.deltaTime;
    }

    private void UpdatePosition()
    {
        switch (currentState)
        {
            case States.Falling:
                DoFalling();
                break;
            case States.Jumping:
                DoJumping();
                break;
            case States.Crouching:
                DoCrouching();
                break;
            case States.Running:
                DoRunning();
                break;
            case States.Blocked:
                DoBlocked();
                break;
            case (States.SwippingLeft):
                DoSwipeLeft();
                break;
            case (States.SwippingRight):
                DoSwipeRight();
                break;    
        }
    }

    /// <summary>
    /// Acts on the other collider's tag. Obstacles are ignored while slowed, and an item is picked
    /// up only when no power is held; otherwise it stays in place.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Obstacle") == true
            && isSlowed == false)
        {
            HandleCollision();
            HitSound.Play();
            
        }
        else if(other.tag.Equals("Item"))
        {

            var item = other.GetComponent<Item>();
            
            if (powerBag.currentPower == null)
            {
                powerBag.CreatePower(item.GetPower());
                Destroy(other.gameObject);
            }
        }else if(other.tag.Equals("Power"))
        {
            // A power touched on the track applies its effect to this runner and also counts as a
            // hit.
            var malus = other.GetComponent<Power>();

            malus.ApplyPower(this.gameObject);
            HandleCollision();
            Destroy(other.gameObject);
            

        }
        else if(other.tag.Equals("Player"))
        {
            Debug.Log(currentState_);
            // Touching the other runner mid-swipe cancels the swipe and sends this runner back
            // toward the lane it left: swiping left past z 1.5 snaps to 0, swiping left from the
            // middle band snaps to -3, and swiping right mirrors this.
            if(currentState_ == States.SwippingLeft && transform.position.z>1.5)
            {
                ChangeStateTo(States.Running);
                                transform.Translate(0,0,-transform.position.z);
            }
            else if(currentState_ == States.SwippingLeft && transform.position.z<1.5 && transform.position.z>-1.5)
            {
                ChangeStateTo(States.Running);
                transform.Translate(0, 0, -3-transform.position.z);
            }
            // The left branches have already set Running, so at most one of these branches acts.
            if (currentState_ == States.SwippingRight && transform.position.z < -1.5)
            {
                ChangeStateTo(States.Running);
                                transform.Translate(0,0,-transform.position.z);
            }
            else if (currentState_ == States.SwippingRight && transform.position.z > -1.5 && transform.position.z<1.5)
            {
                ChangeStateTo(States.Running);
                transform.Translate(0, 0, 3-transform.position.z);
            }
        }
    }

    /// <summary>
    /// Ignored while collisionCooldown runs, which gives a grace period after each hit; otherwise
    /// it stops the slide particles, starts the cooldown and enters Blocked for the next physics
    /// step.
    /// </summary>
    private void HandleCollision()
    {
        if (collisionCooldown.IsOver())
        {
            // A hit ends a crouch, so the standing collider is restored.
            CrouchReleased();
            slide_1.GetComponent<ParticleSystem>().Stop();

            slide_2.GetComponent<ParticleSystem>().Stop();

            collisionCooldown.StartCooldown();
            ChangeStateTo(States.Blocked);
            animator.Play("Impact");
        }

    }

    #endregion

    public bool isRunning
    {
        get { return currentState == States.Running; }
    }

    public void StartRacing()
    {
        ChangeStateTo(States.Running);
    }

    /// <summary>
    /// Records the start height and resets the timer that DoJumping advances.
    /// </summary>
    public void Jump()
    {
        if (isRunning && isGrounded)
        {
            ChangeStateTo(States.Jumping);
            currentJumpDuration = 0;
            initialHeight = transform.position.y;
        }
    }

    /// <summary>
    /// Left is refused in the lane at z 3 and right at z -3, which keeps the runner within the
    /// three lanes; initialDepth is the position projected on leftDirection.
    /// </summary>
    public void SwipeLeft()
    {
        if (isRunning && isGrounded&& transform.position.z!=3)
        {
            ChangeStateTo(States.SwippingLeft);
            currentSwipeDuration = 0;
            initialDepth = Vector3.Dot(transform.position, leftDirection);
        }
    }

    public void SwipeRight()
    {
        if (isRunning && isGrounded && transform.position.z !=-3)
        {
            ChangeStateTo(States.SwippingRight);
            currentSwipeDuration = 0;
            initialDepth = Vector3.Dot(transform.position, leftDirection);
        }
    }

    private void Update()
    {
       
    }

    /// <summary>
    /// Movement runs in FixedUpdate, so Time.deltaTime in the Do methods is the fixed step.
    /// </summary>
    private void FixedUpdate()
    {
        CheckIfOnGround();

        if (!IsBlocked())
        {
            UpdatePosition();
        }
    }

    /// <summary>
    /// Swaps in the shorter crouched collider and starts the slide particles; from any state but
    /// Running the call does nothing.
    /// </summary>
    public void Crouch()
    {
        if (currentState == States.Running)
        {
            slide_1.GetComponent<ParticleSystem>().Play();
            slide_2.GetComponent<ParticleSystem>().Play();
            ChangeStateTo(States.Crouching);
            Collider.height = crouched_collider_height;
            Collider.center= crouched_collider_center;
        }
    }

    /// <summary>
    /// Does nothing unless Crouching, so HandleCollision can call it whatever the state.
    /// </summary>
    public void CrouchReleased()
    {
        if (currentState == States.Crouching)
        {
            slide_1.GetComponent<ParticleSystem>().Stop();

            slide_2.GetComponent<ParticleSystem>().Stop();
            ChangeStateTo(States.Running);
            Collider.height = collider_height;
            Collider.center = collider_center;
        }
    }

}
