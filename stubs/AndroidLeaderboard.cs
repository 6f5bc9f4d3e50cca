// Stand-in for the online leaderboard service, which can't be had here: it keeps each name's best
// score for the life of the process.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AndroidLeaderboard : MonoBehaviour
{
    public static AndroidLeaderboard instance;
    [SerializeField] private Text _highscoresText;

    static readonly Dictionary<string, int> bestScores = new Dictionary<string, int>();

    void Awake()
    {
        instance = this;
    }

    public void AddNewHighscore(string username, int score)
    {
        int best;
        if (!bestScores.TryGetValue(username, out best) || score > best)
        {
            bestScores[username] = score;
        }
    }

    /// <summary>
    /// Writes the list, highest first, one "rank. name score" line each.
    /// </summary>
    public void DownloadHighscores()
    {
        var lines = bestScores.OrderByDescending(entry => entry.Value)
            .Select((entry, i) => (i + 1) + ". " + entry.Key + " " + entry.Value);
        _highscoresText.text = string.Join("\n", lines);
    }
}
