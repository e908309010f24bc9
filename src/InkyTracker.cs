/*
 * Places this object each frame at the difference of the PacManTransform and BlinkyTransform
 * positions; for example, (4,0,6) minus (1,0,2) gives (3,0,4).
 */
using UnityEngine;

public class InkyTracker : MonoBehaviour
{
    public Transform PacManTransform;
    public Transform BlinkyTransform;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = PacManTransform.position - BlinkyTransform.position;
    }
}
