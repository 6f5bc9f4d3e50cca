/*
 * While enabled, this object's transform is registered as a coin with the shared offscreen
 * indicator; nothing happens when no indicator exists.
 */
using UnityEngine;

public class CoinIndicator : MonoBehaviour
{
    private void OnEnable()
    {
        if (OffscreenIndicator.instance != null)
        {
            OffscreenIndicator.instance.AddCoin(transform);
        }
    }

    private void OnDisable()
    {
        if (OffscreenIndicator.instance != null)
        {
            OffscreenIndicator.instance.RemoveCoin(transform);
        }
    }
}
