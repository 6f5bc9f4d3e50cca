using UnityEngine;

/// <summary>
/// This script direct player to our store page to see and install more app from us
/// </summary>
public class GoToURL : MonoBehaviour {

    public static GoToURL instance;

    // Use this for initialization
    void Awake()
    {
        // Set in Awake so other scripts can call MoreApp during their Start.
        instance = this;
	}
	
	public void MoreApp()
    {//to see other app and games
        // Opens the store page in the system browser; the app keeps running.
        Application.OpenURL("http://moreapps.example/more-app/");
	}
}
