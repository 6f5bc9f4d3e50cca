/*
 * Keeps the coin balance in PlayerPrefs behind one static instance kept across scene loads,
 * reading and writing the stored value on every use.
 */
using UnityEngine;

namespace BeltezaGames
{
    /// <summary>
    /// The player's coins, kept in PlayerPrefs.
    /// </summary>
    public class CoinManager : MonoBehaviour
    {
        public static CoinManager Instance { get; private set; }

        private const string COINS_KEY = "CoinManager_Coins";

        public int Coins
        {
            get { return PlayerPrefs.GetInt(COINS_KEY, 0); }
            private set { PlayerPrefs.SetInt(COINS_KEY, value); }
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

        public void AddCoins(int amount)
        {
            // Reads the stored total and writes back the sum, so 40 plus 25 stores 65.
            Coins += amount;
        }

        public void RemoveCoins(int amount)
        {
            // CharacterInfo.Unlock compares Coins with the price before calling this.
            Coins -= amount;
        }
    }
}
