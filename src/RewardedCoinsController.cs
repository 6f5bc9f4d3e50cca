using UnityEngine;
using UnityEngine.UI;

namespace BeltezaGames
{
    /// <summary>
    /// On the rewarded-coins panel: shows the coins won, adds them and refreshes the menu's coin
    /// text.
    /// </summary>
    public class RewardedCoinsController : MonoBehaviour
    {
        [SerializeField] private Text rewardedCoinsTxt;

        public void StartReward(int coins)
        {
            rewardedCoinsTxt.text = "+" + coins;
            CoinManager.Instance.AddCoins(coins);
            StartCoroutine(UIManager.Instance.UpdateCoinText());
        }
    }
}
