/*
 * Opens and closes the pellet hitbox in pulses and settles what was eaten while it was open. It
 * plays one Wa or Ka sound if any normal pellet was eaten and makes a single frighten call if a
 * super pellet was.
 */
using UnityEngine;

public class EatScript : MonoBehaviour
{

    private GameManager gm;
    private SphereCollider PelletCol;
    private PelletHitboxHandler PelletHitBox;

    // Start is called before the first frame update
    void Start()
    {
        PelletCol = GetComponentInChildren<SphereCollider>();
        PelletHitBox = GetComponentInChildren<PelletHitboxHandler>();
        PelletHitBox.ShouldFrightenGhosts = false;
        gm = FindObjectOfType<GameManager>();
    }

    public void EnablePelletHitbox() {
        PelletCol.enabled = true;
        // Clearing the sound flag here means only pellets eaten during this opening count toward
        // the next sound.
        PelletHitBox.ShouldPlayWaka = false;
    }

    public void DisablePelletHitbox() {
        PelletCol.enabled = false;
        if (PelletHitBox.ShouldPlayWaka)
        {
            PelletHitBox.PlayWaKa();
        }

        if (PelletHitBox.ShouldFrightenGhosts)
        {
            PelletHitBox.ShouldFrightenGhosts = false;
            gm.EnableFrighten();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
