/*
 * Three seconds after the scene starts, loads build index 1.
 */
using UnityEngine;

public class InitializeMaster : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Invoke("LoadGame", 3f);
	
	}
	

	void LoadGame()
    {
        Application.LoadLevel(1);

    }

}
