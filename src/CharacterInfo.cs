using BeltezaGames;
using UnityEngine;

/// <summary>
/// Sits on each character prefab: its price, bonuses and sprites. Bought characters are kept as
/// unlocked in PlayerPrefs under their sequence number.
/// </summary>
public class CharacterInfo : MonoBehaviour
{
    public int characterSequenceNumber;
    public bool isFree;
    public int characterPrice;
    public float speed;
    public float turn;
    public Sprite[] _sprites;
    public Sprite _dead;

    private string UnlockKey
    {
        get { return "CharacterInfo_Unlocked_" + characterSequenceNumber; }
    }

    public bool IsUnlocked
    {
        get { return isFree || PlayerPrefs.GetInt(UnlockKey, 0) == 1; }
    }

    /// <summary>
    /// Pays the price from the coins; false, and nothing paid, when the coins are short.
    /// </summary>
    public bool Unlock()
    {
        if (CoinManager.Instance.Coins < characterPrice)
        {
            return false;
        }

        CoinManager.Instance.RemoveCoins(characterPrice);
        ForceUnlock();
        return true;
    }

    /// <summary>
    /// Unlocks without paying, as a restore does.
    /// </summary>
    public void ForceUnlock()
    {
        PlayerPrefs.SetInt(UnlockKey, 1);
    }
}
