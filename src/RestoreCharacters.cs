/*
 * Reports, resets and reads Game Center achievements through Unity's Social API, and appends
 * results to an optional on-screen log. FetchAchievements stores in _unlocked the _achievements
 * position of each completed achievement, and RestorChars force-unlocks the _chars entry at each
 * of those positions. The two arrays must therefore line up by index, and the fetch callback must
 * run before restoring.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class RestoreCharacters : MonoBehaviour {

	[SerializeField] CharacterInfo[] _chars;

    [SerializeField] Text _text;
    [SerializeField] string[] _achievements;
	/// <summary>
	/// Positions into _achievements of completed achievements, filled by FetchAchievements and read
	/// by RestorChars.
	/// </summary>
	public List<int> _unlocked = new List<int>();

    public static RestoreCharacters instance;

    // Use this for initialization
    void Awake ()
    {
        DontDestroyOnLoad (this.gameObject);
		// The first instance becomes the shared one; any later copy destroys its own object.
		if (instance == null)
			instance = this;

		else
			Destroy(this.gameObject);

		DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
    }

    public void Test()
    {
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
        Social.localUser.Authenticate((bool success) => {

            if (success)
            {
                // Reports the achievement at position 3, so _achievements needs at least four
                // entries.
                ProcessAchievement(3);
            }
            else
            {
                Logit("Failed to authenticate");
            }
        });
    }

    public void ProcessAchievement(int id)
    {
        // Reporting 100 marks the achievement as fully complete; id is a position in
        // _achievements, not the achievement's string id.
        Social.ReportProgress(_achievements[id], 100f, (bool result) => {
            Logit(result ? "Reported achievement1" : "Failed to report achievement1");
        });
    }
    public void Reset()
    {
        GameCenterPlatform.ResetAllAchievements((bool resetResult) => {
            Logit(resetResult ? "Reset done." : "Reset failed.");
            // Player preferences are wiped inside the callback whether or not the reset succeeded.
            PlayerPrefs.DeleteAll();
        });
    }

    void Logit (string text)
    {
        if (_text == null)
        {
            return;
        }
        _text.text = _text.text + "\n" + text;
    }

    public void ShowAchievements()
    {
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
        Social.localUser.Authenticate((bool success) => {
            if (success)
            {
                Social.ShowAchievementsUI();
            }
            else
            {
                Logit("Failed to authenticate");
            }
        });
    }

    public void FetchAchievements()
    {
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);


       

        // The list is filled only inside this callback, which runs later, so RestorChars sees
        // results only after it fires.
        Social.LoadAchievements((IAchievement[] achievements) => {
            if (achievements.Length > 0)
            {
                Logit("Got " + achievements.Length + " achievement instances");
                string myAchievements = "My achievements:\n";
                foreach (IAchievement achievement in achievements)
                {
                    myAchievements +=
                        "\t" + achievement.id +
                        " " + achievement.percentCompleted +
                        " " + achievement.completed +
                        " " + achievement.lastReportedDate + "\n";

                    if (achievement.completed.Equals(true))
                    {
                        AddUnlockedToList(achievement.id);
                    }

                }
                Logit(myAchievements);

                for (int i = 0; i < _unlocked.Count; i++)
                {
                    Logit("Unlocked ID: " + _unlocked[i] + "\n");
                }

            }
            else
            {
                Logit("No achievements returned");
            }
        });
    }

    void AddUnlockedToList(string id)
    {
        int index = 0;

        // Scans every entry and keeps the last match, so with duplicate ids the higher position
        // wins.
        for (int i = 0; i < _achievements.Length; i ++)
        {
            if(id == _achievements[i])
            {
                index = i;
            }
        }

       _unlocked.Add(index);
    }

    public void RestorChars()
    {
        for(int i = 0; i < _unlocked.Count; i++)
        {
            // Each stored position picks a character in _chars; for example, an unlocked value of
            // 2 unlocks _chars[2].
            _chars[_unlocked[i]].ForceUnlock();
        }
    }

}
