/*
 * Registers this object with OffscreenIndicator while enabled and removes it when disabled,
 * skipping both while no OffscreenIndicator instance exists.
 */
using UnityEngine;

public class PowerIndicator : MonoBehaviour
{
    private void OnEnable()
    {
        if (OffscreenIndicator.instance != null)
        {
            OffscreenIndicator.instance.AddPower(this.transform);
        }
    }

    private void OnDisable()
    {
        if (OffscreenIndicator.instance != null)
        {
            OffscreenIndicator.instance.RemovePower(this.transform);
        }
    }
}
