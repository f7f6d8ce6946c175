using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitOnEscape : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // GetKey is true on every frame the key is held, so Quit is requested again each frame
	    // until the app closes.
	    if (Input.GetKey ("escape")) 
	    {
	        Application.Quit();
	    }
	}
}
