/*
 * Drives one ghost through its life cycle and steers it using the shared Character movement code.
 * The ghost waits in its spawn zone, appears after a delay, and then picks a new direction from
 * where TrackingPoint lies. GameManager events control the cycle: a restart sends the ghost back
 * to the zone and starts the spawn timer again. The frightened events switch the ghost's colours,
 * speed and animator flag. Movement runs only between the end of a spawn and the next teleport,
 * which is what the CanMove flag records.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GhostController : Character
{
    [SerializeField]
    private float SpawnDelay;
    /// <summary>
    /// False from a teleport until a spawn finishes; while it is false, FixedUpdate holds the body
    /// still.
    /// </summary>
    private bool CanMove = false;
    public Transform TrackingPoint;
    public Renderer GhostRenderer;
    public Renderer GhostHaloRenderer;
    public bool IsFrightened;
    public Color GhostColor;
    public Color GhostHaloColor;
    /// <summary>
    /// Physics steps since the last periodic direction pick; counted only while CanMove is true.
    /// </summary>
    private int DelayFrames = 0;
    public Transform SpawnZone;
    public bool vertical;

    public override void Start()
    {
        base.Start();
        SetDefaultColors();
        TeleportToSpawnZone();
    }

    public void TeleportToSpawnZone()
    {
        // Disabling the collider as well as movement keeps a waiting ghost from touching the hero
        // or other ghosts.
        CanMove = false;
        collider.enabled = false;
        transform.position = SpawnZone.position;
        transform.rotation = Quaternion.identity;
        CurrentDirection = SwipeDetection.Directions.UP;
        // Both directions are reset so every spawn starts facing and checking the same way.
        LastRotationDirection = SwipeDetection.Directions.UP;
    }


    public IEnumerator SpawnGhost(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The ghost appears at this fixed point rather than at SpawnZone; the zone only holds it
        // while it waits.
        transform.position = new Vector3(0,1.2f,4);
        animator.Play("Spawning");
        // Collision and movement stay off for these 0.9 seconds while the Spawning animation
        // plays.
        yield return new WaitForSeconds(0.9f);
        collider.enabled = true;
        CanMove = true;
    }

    private void SetDefaultColors()
    {
        // Reading .material gives this renderer its own material instance, so the colour change
        // affects only this ghost; the shader must expose these property names.
        GhostRenderer.material.SetColor("_GhostColor", GhostColor);       
        GhostHaloRenderer.material.SetColor("_GhostHaloColor", GhostHaloColor);       
    }

    private void OnEnable()
    {
        // Restart handlers run in subscription order: teleport first, then the spawn timer. They
        // stay subscribed while the object is disabled, since removal happens only on destroy.
        GameManager.OnRestartGame += TeleportToSpawnZone;
        GameManager.OnRestartGame += StartSpawnGhostCoroutine;
        GameManager.OnSpawnGhosts += StartSpawnGhostCoroutine;
        GameManager.OnGhostsFrightened += OnFrightened;
        GameManager.OnGhostsDisabledFrightened += OnDisabledFrightened;
    }

    private void OnDestroy()
    {
        GameManager.OnRestartGame -= TeleportToSpawnZone;
        GameManager.OnRestartGame -= StartSpawnGhostCoroutine;
        GameManager.OnSpawnGhosts -= StartSpawnGhostCoroutine;
        GameManager.OnGhostsFrightened -= OnFrightened;
        GameManager.OnGhostsDisabledFrightened -= OnDisabledFrightened;
    }

    private void StartSpawnGhostCoroutine()
    {
        StartCoroutine(SpawnGhost(SpawnDelay));
    }

    private void OnCollisionEnter(Collision collision)
    {
        // After the first contact with another ghost, physics ignores that pair for good, so
        // ghosts pass through one another.
        if(collision.gameObject.tag == "Ghost") {
                Physics.IgnoreCollision(collision.collider, GetComponentInChildren<Collider>());        

            }
    }


    
    private void OnFrightened()
    {
        IsFrightened = true;
        GhostRenderer.material.SetColor("_GhostColor", Color.white); 
        GhostHaloRenderer.material.SetColor("_GhostHaloColor", Color.blue);
        // Frightened ghosts move at 2; OnDisabledFrightened later sets 4, not the value Speed had
        // before.
        Speed = 2;
        animator.SetBool("Frightened", true);
        // The blink loop ends by itself once IsFrightened turns false.
        StartCoroutine(GhostBlink());
    }

    private IEnumerator GhostBlink()
    {
        bool shouldBlink = false;

        while (IsFrightened)
        {
            // Blinking starts when fewer than 4 seconds of fright remain: the halo toggles between
            // white and blue every 0.2 seconds. Before that, the loop only polls every 0.5
            // seconds.
            if (GameManager.SecondsRemaining < 4)
            {
                shouldBlink = !shouldBlink;

            if (shouldBlink)
            {
                GhostRenderer.material.SetColor("_GhostColor", Color.white);
                GhostHaloRenderer.material.SetColor("_GhostHaloColor", Color.white);
            }
            else
            {
                GhostRenderer.material.SetColor("_GhostColor", Color.white);       
                GhostHaloRenderer.material.SetColor("_GhostHaloColor", Color.blue);        
            }

                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }
            
        }
        StopCoroutine(GhostBlink());
    }

    public void OnDisabledFrightened()
    {
        IsFrightened = false;
        SetDefaultColors();
        Speed = 4;
        animator.SetBool("Frightened", false);
    }

    public override void FixedUpdate()
    {
        if (CanMove)
        {
        DelayFrames++;
        // Vertical means the last turn that went through was UP or DOWN, so the next pick is a
        // sideways one, and the other way round.
        vertical = LastRotationDirection == SwipeDetection.Directions.UP ||
            LastRotationDirection == SwipeDetection.Directions.DOWN;
        
        //When In Front Of A Wall 
        if (rb.velocity.x < 0.1 && rb.velocity.x > -0.1 &&
            rb.velocity.z < 0.1 && rb.velocity.z > -0.1)
        {
                // Near-zero velocity on both axes means the ghost is blocked. For example, after
                // an UP turn with TrackingPoint at x 3 and the ghost at x 1, it picks RIGHT. After
                // a sideways turn with TrackingPoint at z 2 and the ghost at z 5, it picks DOWN.
                if (vertical)
                {
                    CurrentDirection = TrackingPoint.position.x > transform.position.x ?  SwipeDetection.Directions.RIGHT : SwipeDetection.Directions.LEFT;
                }
                else
                {
                    CurrentDirection = TrackingPoint.position.z > transform.position.z ? SwipeDetection.Directions.UP : SwipeDetection.Directions.DOWN;
                }
                base.FixedUpdate();
        }
        //Every 20 Frames Check Again
        if (DelayFrames > 20)
        {
            DelayFrames = 0;

            // About every 21 steps the same pick is redone, so a ghost that is not blocked also
            // turns toward TrackingPoint.
            if (vertical)
            {
                CurrentDirection = TrackingPoint.position.x > transform.position.x ?  SwipeDetection.Directions.RIGHT : SwipeDetection.Directions.LEFT;
            }
            else
            {
                CurrentDirection = TrackingPoint.position.z > transform.position.z ? SwipeDetection.Directions.UP : SwipeDetection.Directions.DOWN;
            }
        
        }

        // The chosen direction only takes effect once Character's wall rays find it open.
        base.FixedUpdate();
        }
        else
        {
            // Zeroing velocity here keeps a waiting ghost from drifting, since
            // Character.FixedUpdate is skipped.
            rb.velocity = Vector3.zero;
        }
    }
}
