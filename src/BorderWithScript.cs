using UnityEngine;

public class BorderWithScript : MonoBehaviour
{
    public float SizeX;
    public float SizeY;

    // Start is called before the first frame update
    void Start()
    {
        float worldScreenHeight = Camera.main.orthographicSize * 2;
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
        transform.localScale = new Vector3(worldScreenWidth * SizeX, worldScreenHeight * SizeY);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
