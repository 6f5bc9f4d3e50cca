using System;
using UnityEngine;

namespace BeltezaGames
{
    /// <summary>
    /// Lets a reward be taken once every 24 hours; the time of the next reward is kept in
    /// PlayerPrefs.
    /// </summary>
    public class DailyRewardManager : MonoBehaviour
    {
        public static DailyRewardManager Instance { get; private set; }

        private const string NEXT_REWARD_KEY = "DailyRewardManager_NextRewardTime";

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

        /// <summary>
        /// No stored time means the first reward is due now.
        /// </summary>
        private DateTime NextRewardTime
        {
            get
            {
                string stored = PlayerPrefs.GetString(NEXT_REWARD_KEY, string.Empty);
                return string.IsNullOrEmpty(stored) ? DateTime.Now : new DateTime(long.Parse(stored));
            }
        }

        public TimeSpan TimeUntilNextReward
        {
            get
            {
                TimeSpan left = NextRewardTime - DateTime.Now;
                return left > TimeSpan.Zero ? left : TimeSpan.Zero;
            }
        }

        public bool CanRewardNow()
        {
            return TimeUntilNextReward <= TimeSpan.Zero;
        }

        public void ResetNextRewardTime()
        {
            DateTime next = DateTime.Now.AddHours(24);
            PlayerPrefs.SetString(NEXT_REWARD_KEY, next.Ticks.ToString());
        }
    }
}
