using UnityEngine;

namespace BeltezaGames
{
    /// <summary>
    /// Holds the score of the running game and the missiles and items counted in it; the best
    /// score is kept in PlayerPrefs.
    /// </summary>
    public class ScoreManager : MonoBehaviour
    {
        public static ScoreManager Instance { get; private set; }

        public int Score { get; private set; }
        public int MissileExploded { get; private set; }
        public int ItemCollected { get; private set; }

        private const string BEST_SCORE_KEY = "ScoreManager_BestScore";

        public int BestScore
        {
            get { return PlayerPrefs.GetInt(BEST_SCORE_KEY, 0); }
            private set { PlayerPrefs.SetInt(BEST_SCORE_KEY, value); }
        }

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }

            DontDestroyOnLoad(gameObject);
        }

        public void Reset()
        {
            Score = 0;
            MissileExploded = 0;
            ItemCollected = 0;
        }

        /// <summary>
        /// Adds to the score and raises the best score when it is passed.
        /// </summary>
        public void AddScore(int amount)
        {
            Score += amount;

            if (Score > BestScore)
            {
                BestScore = Score;
            }
        }

        public void AddItemCollected(int amount)
        {
            ItemCollected += amount;
        }

        public void AddMissileExploded(int amount)
        {
            MissileExploded += amount;
        }
    }
}
