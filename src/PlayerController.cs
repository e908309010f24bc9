/*
 * Steers the hero from swipes and settles what happens when it touches a ghost. A frightened ghost
 * is eaten: it is sent back to its zone to respawn, every character freezes briefly, and a rising
 * score chain pays out. A normal ghost kills the hero, and after the death animation GameManager
 * restarts the round, which returns the hero to its start point. GameManager's frightened events
 * start and end the chain and the rising pitch of the eat sound.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : Character
{
    public AudioSource HitSound;
    public AudioSource DeathSound;
    public AudioSource EatSound;

    private CinemachineImpulseSource impulse;
    public CinemachineVirtualCamera Camera;

    public ParticleSystem EatGhostParticle;
    /// <summary>
    /// Position recorded at Start and restored by ResetPacman.
    /// </summary>
    private Vector3 SpawnLocation;
    private bool lastIsIdle;
    /// <summary>
    /// Ghosts eaten during the current fright; reset to 0 when the fright ends.
    /// </summary>
    private int GhostsEaten = 0;
    public ParticleSystem Score100;
    public ParticleSystem Score400;
    public ParticleSystem Score800;
    public ParticleSystem Score1200;
    public ParticleSystem Score1600;

    public override void Start () {
        base.Start();
        SpawnLocation = transform.position;
        impulse = gameObject.GetComponent<CinemachineImpulseSource>();
    }

    private void OnEnable()
    {
        SwipeDetection.OnSwiped += OnSwiped;
        GameManager.OnGhostsFrightened += SuperPelletEaten;
        GameManager.OnGhostsDisabledFrightened += SetEatSoundPitchTo1;
        GameManager.OnRestartGame += ResetPacman;

    }


    private void OnDestroy()
    {
        SwipeDetection.OnSwiped -= OnSwiped;
        GameManager.OnGhostsFrightened -= SuperPelletEaten;
        GameManager.OnGhostsDisabledFrightened -= SetEatSoundPitchTo1;
        GameManager.OnRestartGame -= ResetPacman;
    }

    private void OnSwiped(SwipeDetection.Directions ctx) {
        // A swipe only requests a direction; Character turns once its wall rays find it open.
        CurrentDirection = ctx;
    }

    private void SetEatSoundPitchTo1() {
        EatSound.pitch = 1f;
        GhostsEaten = 0;
    }

    private void ResetPacman() {
        animator.SetBool("IsDead", false);
        transform.position = SpawnLocation;
        collider.enabled = true;
        animator.Play("Stopped");

    }

    public override void FixedUpdate()
    {
        // Near-zero speed on both axes counts as standing still.
        if (rb.velocity.x < 0.1 && rb.velocity.x > -0.1 &&
            rb.velocity.z < 0.1 && rb.velocity.z > -0.1)
        {
            SetIdleAnim(true);
        }
        else
        {
            SetIdleAnim(false);
        }
        
        base.FixedUpdate();

    }

    private void SuperPelletEaten() {
        // Chain index 0 is the 100-point entry used for the super pellet itself.
        ParticleSystem particles = ScoreParticles(0);
        particles.transform.position = transform.position + Vector3.up;
        GameManager.AddScore(100);
        particles.Play();
    }
    //Sets Idle Animation If Not Moving
    private void SetIdleAnim(bool isIdle) {
        // The animator is touched only when the state changes. isIdle is true when the hero
        // stands still, which sets IsMoving to false.
        if (lastIsIdle != isIdle) {

            lastIsIdle =  isIdle;
        
            if (!isIdle) {
                animator.SetBool("IsMoving", true);
            }
            else {
                animator.SetBool("IsMoving", false);
            }
        }
    }

    /// <summary>
    /// Blocks a second eat during the 0.3-second window after each eaten ghost.
    /// </summary>
    private bool CanEatYet = true;



    private void OnCollisionEnter(Collision collision) {

        if(collision.gameObject.tag == "Ghost") {

            //Shake Camera when colliding with ghosts
            impulse.GenerateImpulse();

            // Ghost-tagged objects must carry GhostController on the object the collision reports.
            GhostController script = collision.gameObject.GetComponent<GhostController>();
            if (script.IsFrightened) {
                
                //Saves Information And Updates Current Values
                if (CanEatYet) {
                        Vector3 GhostPos = script.transform.position;
                        // Adds one to GameManager.SecondsRemaining for each ghost eaten.
                        GameManager.SecondsRemaining++;

                        //Turns Pacman In Correct Direction And Teleports Ghost 
                        Vector3 RelativePos = GhostPos - transform.position;
                        // Flattening y keeps the hero turning only around the vertical axis.
                        RelativePos.y = 0;
                        transform.rotation = Quaternion.LookRotation(RelativePos);

                        script.TeleportToSpawnZone();
                        script.OnDisabledFrightened();
                        // The ghost waits 3 seconds, then plays its spawn sequence.
                        script.StartCoroutine(script.SpawnGhost(3f));
                        //Eat Ghost
                        StartCoroutine(EnableAndDisableCollision(0.3f));
                        
                        
                        //Teleports Pacman backwards so Hes Not Glitching
                        CallStopEverything(0.3f);
                        // The move onto the ghost's former spot happens while the hero's collider
                        // is off.
                        transform.position = GhostPos;
                        
                        //Plays Eat Sound And Play EatGhostParticle
                        EatSound.Play();
                        EatGhostParticle.Play();
                        
                        //Plays Merged Particle On Ghost Death
                        GhostsEaten += 1;
                        // GhostsEaten rises before the lookup, so the first ghost pays 400, then
                        // 800 and 1200, and 1600 for the fourth and every later one.
                        ParticleSystem particles = ScoreParticles(GhostsEaten);
                        particles.transform.position = transform.position + Vector3.up;
                        GameManager.AddScore(ScoreIntToActualScore(GhostsEaten));
                        particles.Play();


                        // Pitch rises 0.1 per ghost and returns to 1 when the fright ends.
                        EatSound.pitch += 0.1f;
                        animator.Play("Stopped");
                    }
                    
                    
            }
            else {
                //Stop Loop And Disable Collion When Dying
                collider.enabled = false;
                // The 5-second freeze outlasts the 4.5 seconds Die waits before the restart.
                CallStopEverything(5);

                HitSound.Play();
                StartCoroutine(Die());
            }
        }
        
    }

    private ParticleSystem ScoreParticles(int Score)
    {
        switch (Score)
        {
            case 0:
                return Score100;
            case 1:
                return Score400;
            case 2:
                return Score800;
            case 3:
                return Score1200;
            default:
                return Score1600;
        }
    }
     //Change Int To Actual Score
    private int ScoreIntToActualScore(int Score) {
        switch (Score)
        {
            case 0:
                return 100;
            case 1:
                return 400;
            case 2:
                return 800;
            case 3:
                return 1200;
            default:
                return 1600;
        }
    }

    //Enables And Disables Collision (Necessary After Eating Ghost To Avoid Glitching Thru Walls)
    private IEnumerator EnableAndDisableCollision(float Seconds) {
        CanEatYet = false;
        collider.enabled = false;
        // The Cinemachine camera is switched off together with the collider for the same span.
        Camera.enabled = false;
        yield return new WaitForSeconds(Seconds);
        Camera.enabled = true;
        collider.enabled = true;
        CanEatYet = true;
    }
    //Necessary For Plane Dying,
    private IEnumerator Die() {
        gm.CallPacmanDeath();
        yield return new WaitForSeconds(0.5f);
        // Animator speed goes back to 1 so the death animation plays while the freeze still holds.
        animator.speed = 1;
        animator.SetBool("IsDead", true);
        DeathSound.Play();
        yield return new WaitForSeconds(4);
        // The restart event resets this hero through ResetPacman and sends the ghosts back to
        // their zones.
        gm.CallRestartGame();
    }
    
}
