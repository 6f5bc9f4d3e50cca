/*
 * Runs as a persistent singleton that starts the Facebook SDK once a Debugger instance exists,
 * then tracks login state. The init and login callbacks fetch the user's name and refresh which
 * settings button, login or logout, is visible. Name and id are joined into _dreamloName, and
 * GetUserName cuts that string back to the part before its marker. While the SDK hides the game,
 * time is paused through timeScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook;
using Facebook.Unity;

public class FacebookManager : MonoBehaviour
{
    public static FacebookManager instance;
    public string _name = string.Empty;
    public string _id = string.Empty;
    public string _dreamloName = string.Empty;
    /// <summary>
    /// The first instance is kept in the static field and survives scene loads; a later copy
    /// destroys its own object.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);

        StartCoroutine(Initialize());
    }

    IEnumerator Initialize()
    {
        // Polls once per frame, since the callbacks below log through Debugger.instance.
        while (Debugger.instance == null)
        {
            yield return null;
        }
        // InitCallback runs when setup finishes; OnHideUnity is the SDK's hook for hiding and
        // showing the game.
        FB.Init(InitCallback, OnHideUnity);
        Debugger.instance.Print("\nFacebookManager=Initialize");
    }

    void InitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            Debugger.instance.Print("\nFailed to Initialize the Facebook SDK");
        }

        // A logged-out player sees the login popup; in either case GetStat then syncs the settings
        // buttons.
        if (FB.IsLoggedIn.Equals(false))
        {
            UIManager.Instance._LoginPopup.SetActive(true);
            GetStat();
        }
        if (FB.IsLoggedIn.Equals(true))
        {
            GetUserDetails();
            GetStat();
        }

        Debugger.instance.Print("\nFacebookManager=InitCallback");
    }

    public void Logout()
    {
        FB.LogOut();
        GetStat();
    }

    public void LoginFB()
    {
        var perms = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(perms, result =>
        {
            if (result.Cancelled)
            {
                Debugger.instance.Print("\nCancelled by user");
            }
            if (result == null)
            {
                Debugger.instance.Print("\nNo result");
            }
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debugger.instance.Print("\nError " + result.Error);
            }
            // A non-empty raw result counts as success, and only then are the user's name loaded
            // and the buttons refreshed.
            if (!string.IsNullOrEmpty(result.RawResult))
            {
                Debugger.instance.Print("\nSuccess " + result.RawResult);

                GetUserDetails();
                GetStat();
            }
        });
    }

    /// <summary>
    /// Shows the login button when logged out and the logout button when logged in, so exactly one
    /// is visible after each check.
    /// </summary>
    void GetStat()
    {
        if (FB.IsLoggedIn.Equals(false))
        {
            UIManager.Instance._settingsLogin.SetActive(true);
            UIManager.Instance._settingsLogout.SetActive(false);
        }
        if (FB.IsLoggedIn.Equals(true))
        {
            UIManager.Instance._settingsLogin.SetActive(false);
            UIManager.Instance._settingsLogout.SetActive(true);
        }
    }

    void GetUserDetails()
    {
        FB.API("/me?fields=first_name,last_name", HttpMethod.GET, result2 =>
        {
            if (result2.ResultDictionary != null)
            {
                Debugger.instance.ClearText();

                foreach (string key in result2.ResultDictionary.Keys)
                {
                    if (key == "first_name")
                    {
                        _name = result2.ResultDictionary[key].ToString();
                    }
                    if (key == "last_name")                      
                    {                        
                        _name = _name + " " + result2.ResultDictionary[key].ToString();                        
                    }
                    if (key =="id")
                    {
                        _id = result2.ResultDictionary[key].ToString();
                    }
                }
                _dreamloName = _name + "_userID_" + _id;
                Debugger.instance.Print("\nmy name " + _name);
                Debugger.instance.Print("\nmy id " + _id);
                Debugger.instance.Print("\nmy gameloID " + _dreamloName);

                Debugger.instance.Print("\nTrim ID " + GetUserName(_dreamloName));
            }
        });
    }
    /// <summary>
    /// Returns the characters before the first "_userID_" by replacing that marker with one
    /// character and copying while both strings still match; for "ab_userID_5" the replaced text is
    /// "abx5", index 2 differs, and "ab" comes back.
    /// </summary>
    string GetUserName(string name)
    {
        string strname = name;
        string result = strname;
        string retorno = string.Empty;
        result = strname.Replace("_userID_", "x");
        for (int i = 0; i < strname.Length; i++)
        {
            if (strname[i] == result[i])
            {
                retorno += (strname[i]);
            }
            else
            {
                // Setting i past the end stops the loop at the first mismatch.
                i = strname.Length;
            }
        }
        return retorno;
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            //Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            //Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }
}
