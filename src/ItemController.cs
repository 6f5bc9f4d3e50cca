/*
 * When a Player-tagged collider enters, plays the item's sound and applies its effect by type,
 * then hides the item and counts it as collected. Shield effects are handled by PlayerController.
 */
using BeltezaGames;
using UnityEngine;

public enum ItemType { Coin, Protector, Booster }

public class ItemController : MonoBehaviour
{
    public ItemType itemType;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            if(this.itemType == ItemType.Coin)
            {
                SoundManager.Instance.PlaySound(SoundManager.Instance.coin, true);
                // Adds 10 to the coin total kept by CoinManager.
                CoinManager.Instance.AddCoins(10);
                CoinOnGameplay.instance.AddCoin();
            }
            else if (itemType == ItemType.Protector)
            {
                SoundManager.Instance.PlaySound(SoundManager.Instance.shield, true);
            }
            else if (itemType == ItemType.Booster)
            {
                SoundManager.Instance.PlaySound(SoundManager.Instance.speedUp, true);
                // PlayerController adds this to its speed and drains it by one per second.
                PlayerController.Instance._boost = 10;
            }

            this.gameObject.SetActive(false);
            BeltezaGames.ScoreManager.Instance.AddItemCollected(1);
        }
    }
}
