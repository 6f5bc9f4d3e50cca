/*
 * While enabled, this object's transform is registered as a booster with the shared offscreen
 * indicator; nothing happens when no indicator exists.
 */
using UnityEngine;

public class BoosterIndicator : MonoBehaviour
{
    private void OnEnable()
    {
        if (OffscreenIndicator.instance != null)
        {
            OffscreenIndicator.instance.AddBooster(transform);
        }
    }

    private void OnDisable()
    {
        if (OffscreenIndicator.instance != null)
        {
            OffscreenIndicator.instance.RemoveBooster(transform);
        }
    }
}
