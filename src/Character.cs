/*
 * Shared movement for the hero and the ghosts. Each physics step sets velocity from the current
 * heading and Speed, then casts three wall rays along the requested direction. Only when all three
 * rays are clear does a rotation coroutine adopt that direction as the new heading and turn the
 * body to match. A static event lets any character freeze every character for a number of seconds,
 * after which each restores its own speed. Subclasses override Start and FixedUpdate and call the
 * base versions to get components and movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

///<summary>Parent of All Pacman Characters</summary>
public class Character : MonoBehaviour
{
    ///<summary>Linked Rigidbody</summary>
    public Rigidbody rb;
    ///<summary>Linked Animator</summary>
    public Animator animator;
    
    ///<summary>Where the character Should Be Going In Rotation</summary>
    private float RotationToGo;
    /// <summary>
    /// Heading actually used for velocity; it changes only when a requested direction is found
    /// open.
    /// </summary>
    private Vector3 DirectionToGo = Vector3.forward;
    ///<summary>Speed Should Not Be 0</summary>    
    public int Speed = 5;
    /// <summary>
    /// Length of each wall ray; a wall closer than this blocks a turn.
    /// </summary>
    private float RayDistance = 2f;
    ///<summary>Rotation Speed</summary>
    public float rotationrate = 50.0f;
    public SphereCollider collider;
    /// <summary>
    /// Speed saved by Stop and restored by UnStop.
    /// </summary>
    private int PrevSpeed = 4;  

    public GameManager gm;

    ///<summary>Straighter Variable if you Want to Check it anywhere</summary>
    public SwipeDetection.Directions LastRotationDirection;
    ///<summary>Straighter Variable if you Want to Check it anywhere</summary>
    public SwipeDetection.Directions CurrentDirection;
    /// <summary>
    /// True during a freeze; it skips wall checks and ends any running rotation loop.
    /// </summary>
    private bool Stopped;



    public virtual void Start()
    {
        // Components are fetched here, so subclasses that override Start call this first, as both
        // subclasses do.
        gm = FindObjectOfType<GameManager>();

        rb = GetComponent<Rigidbody>();
        animator = GetComponentInChildren<Animator>();
        collider = GetComponentInChildren<SphereCollider>();

        // Subscribing to the static event ties this character into every global freeze.
        OnStopEverything += Stop;
    }

    private void OnDisable()
    {
        OnStopEverything -= Stop;
    }

    private void OnDestroy()
    {
        OnStopEverything -= Stop;
    }

    public delegate void StopEverything(float seconds);
    public static event StopEverything OnStopEverything;

    public void CallStopEverything(float seconds)
    {
        // Invokes the static event directly, so at least one character must have subscribed, or
        // the call throws a NullReferenceException.
        OnStopEverything(seconds);
    }

    //Called By Pellet Hitbox Handler And PlayerController When Eating Ghosts
    private void Stop(float seconds)
    {
        // Animator speed 0 freezes the current pose; UnStop sets it back to 1.
        animator.speed = 0;
        // A freeze during a freeze keeps the speed held before the first one.
        if (!Stopped) PrevSpeed = Speed;
        StopCoroutine(RotateCharacter());
        Speed = 0;
        Stopped = true;
        // Each freeze schedules its own countdown, which calls UnStop after the given seconds.
        StartCoroutine(CountDownToUnStop(seconds));
    }

    private IEnumerator CountDownToUnStop(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        UnStop();
        StopCoroutine(CountDownToUnStop(seconds));
    }

    public delegate void UnStopEverything(float seconds);
    public static event UnStopEverything OnUnStopEverything;

    private void UnStop() {
        Speed = 4;
        animator.speed = 1;
        // PrevSpeed replaces the 4 written just above, so the speed held before the freeze comes
        // back.
        Speed = PrevSpeed;
        Stopped = false;
    }


    //Called Every Physics 
    public virtual void FixedUpdate()
    {
        // Velocity uses the old heading on this step; a heading adopted during the wall check
        // below applies from the next step.
        rb.velocity = DirectionToGo * Speed;
        if (!Stopped)
        {
            CheckWallAround(CurrentDirection);
        }
    }



    //Checks if Theres A Wall In Front Of Character
    public virtual void CheckWallAround(SwipeDetection.Directions CheckDirection)
    {

        // The requested direction is tested, not the current heading.
        Vector3 TempDirectionToGo = DirectionToVector(CheckDirection);
        RaycastHit hit;
        int layerMask = LayerMask.GetMask("Wall");
        int NoHitForwards = 0;
        float offset = 0.8f;

        for (int i = 0; i < 3; i++)
        {

            Vector3 rayPosition = transform.position;
            // Sideways axis for the ray offsets: x when checking forward or back, z otherwise.
            Vector3 right = TempDirectionToGo == Vector3.forward || 
                TempDirectionToGo == Vector3.back ? Vector3.right : Vector3.forward;

            // Ray 0 starts 0.8 units to one side, ray 1 starts 0.8 to the other, and ray 2 starts
            // from the centre. A turn therefore waits until an opening spanning all three lies
            // ahead.
            if (i == 0)
            {
                rayPosition = rayPosition + (right * offset);
            }
            if (i== 1)
            {
                rayPosition = rayPosition + (right * offset * -1);                
            }

            if (Physics.Raycast(rayPosition, TempDirectionToGo, out hit, RayDistance, layerMask))
            {
                Debug.DrawRay(rayPosition, TempDirectionToGo * hit.distance, Color.yellow);
            }
            else
            {
                Debug.DrawRay(rayPosition, TempDirectionToGo * RayDistance, Color.white);
                NoHitForwards++;   
            }
        }

        // All three rays clear means the requested direction is open. Since this runs every
        // physics step, a new rotation coroutine starts on each step the path stays open, and all
        // of them turn toward the same angle.
        if (NoHitForwards >= 3)
        {
            StartCoroutine(RotateCharacter());
            LastRotationDirection = CheckDirection;
        }

        
    }
    //Translate A SwipeDetection.Direction To Vector3;
    private Vector3 DirectionToVector(SwipeDetection.Directions context)
    {
        Vector3 TempDirection;

        switch (context) 
        {
            //Forward
            case SwipeDetection.Directions.UP:
                TempDirection = Vector3.forward;
                break;
            
            //Backwards
            case SwipeDetection.Directions.DOWN:
                TempDirection = Vector3.back;
                break;
            
            //Left
            case SwipeDetection.Directions.LEFT:
                TempDirection = Vector3.left;
                break;
            
            //Right
            case SwipeDetection.Directions.RIGHT:
                TempDirection = Vector3.right;
                break;
            
            //Error
            default:
                // Any value other than the four directions throws.
                throw new System.ArgumentOutOfRangeException(nameof(context));

        }
    return TempDirection;

    }

    private IEnumerator RotateCharacter()
    {

        // Heading and target yaw come from CurrentDirection as it is when the coroutine starts.
        DirectionToGo = DirectionToVector(CurrentDirection);
        RotationToGo = DirectionToRotation(CurrentDirection);

        int CurrentRotation = CalculateAngle();

        // The loop compares whole degrees, so a yaw of 89.6 truncates to 89 and turning continues
        // until it reads 90. At the default rate of 50 degrees per second, a quarter turn takes
        // about 1.8 seconds.
        while (CurrentRotation != (int) RotationToGo && !Stopped) 
        {

        CurrentRotation = CalculateAngle();

        // RotateTowards moves at most rotationrate times the frame time in degrees and never
        // overshoots the target.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(0,RotationToGo,0), rotationrate * Time.deltaTime);


            yield return null;
        }



        StopCoroutine(RotateCharacter());
        yield return null;
    }

    //Calculates Angle For Some Reason
    private int CalculateAngle()
    {
        // Maps the yaw from the 0 to 360 range into -180 to 180 so it matches DirectionToRotation's
        // targets: 270 becomes -90, and 180 stays 180.
        int Angle = (int) transform.localEulerAngles.y;
        Angle = Angle > 180 ? Angle - 360 : Angle;
        if (Angle == -180)
        {
            Angle = 180;
        }

        return Angle;
    }

    //Directions to Rotation;
    private float DirectionToRotation(SwipeDetection.Directions context)
    {
        float TempDirection;

        // Yaw targets in degrees match CalculateAngle's range: UP 0, DOWN 180, LEFT -90, RIGHT 90.
        switch (context) 
        {
            //Forward
            case SwipeDetection.Directions.UP:
                TempDirection = 0;
                break;
            
            //Backwards
            case SwipeDetection.Directions.DOWN:
                TempDirection = 180;
            
                break;
            
            //Left
            case SwipeDetection.Directions.LEFT:
                TempDirection = -90;
                break;
            
            //Right
            case SwipeDetection.Directions.RIGHT:
                TempDirection = 90;
                break;
            
            //Error
            default:
                throw new System.ArgumentOutOfRangeException(nameof(context));

        }
        return TempDirection;
    }

  
}
