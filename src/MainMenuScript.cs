using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void GoToGameScene() => SceneManager.LoadScene("SampleScene", LoadSceneMode.Single);

    public void ExitGame() => Application.Quit();


    // Update is called once per frame
    void Update()
    {
        
    }
}
