/*
 * Handles the hero's pellet trigger and counts eaten pellets toward a total taken at Start from
 * the tagged pellets in the scene. Normal pellets add 10 points and ask for a chomp sound; super
 * pellets ask for a frighten. When the count is reached, every character freezes for 5 seconds and
 * GameManager's Victory coroutine starts.
 */
using UnityEngine;

public class PelletHitboxHandler : MonoBehaviour
{
    public AudioSource Wa;
    public AudioSource Ka;
    private bool WaKa;
    public PlayerController player;
    private int EatenPellets = 0;
    private int PelletsToReach;
    public bool ShouldPlayWaka;
    public bool ShouldFrightenGhosts;
    private GameManager gm;


    void Start()
    {
        // Only pellets present when Start runs are counted.
        PelletsToReach = GameObject.FindGameObjectsWithTag("Pellet").Length + GameObject.FindGameObjectsWithTag("SuperPellet").Length;
        print(PelletsToReach);
        gm = FindObjectOfType<GameManager>();
    }

    void OnTriggerEnter(Collider other) {

        if (other.CompareTag("Pellet")) {
            //Add Points
            GameManager.AddScore(10);
            Destroy(other.gameObject);
            ShouldPlayWaka = true;
            EatenPellets += 1 ;

        }

        if (other.CompareTag("SuperPellet")) {
            Destroy(other.gameObject);
            ShouldFrightenGhosts = true;
            EatenPellets += 1 ;
        }

        if (EatenPellets >= PelletsToReach) {
            player.CallStopEverything(5);
            gm.StartCoroutine(gm.Victory());
        }

    }

    public void PlayWaKa()
    {
        if (WaKa)
        {
            Wa.Play();
        }
        else
        {
            Ka.Play();
        }
        // WaKa starts false, so the sounds go Ka, Wa, Ka, and so on.
        WaKa = !WaKa;
    }

}
