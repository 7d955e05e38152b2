using UnityEngine;
using UnityEngine.SceneManagement;

public class StartScreen : MonoBehaviour {
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// The scene name has to match a scene included in the build.
    /// </summary>
    public void StartGame() {
        SceneManager.LoadScene("Level1");
    }
}
