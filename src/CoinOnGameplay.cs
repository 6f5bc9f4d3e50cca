/*
 * Gameplay coin tally, exposed through a static instance set in Start; each AddCoin adds 10.
 */
using UnityEngine;

public class CoinOnGameplay : MonoBehaviour
{
    public int _coin;


    public static CoinOnGameplay instance;
    private void Start ()
    {
        instance  = this;
    }

    public void AddCoin()
    {
       _coin += 10;
    }

    public void ClearCoin()
    {
        _coin = 0;
    }
}
