/*
 * While enabled, this object's transform is registered as an enemy with the shared offscreen
 * indicator; nothing happens when no indicator exists.
 */
using UnityEngine;

public class EnemyIndicator : MonoBehaviour
{
    private void OnEnable()
    {
        if (OffscreenIndicator.instance != null)
        {
            OffscreenIndicator.instance.AddEnemy(transform);
        }
    }

    private void OnDisable()
    {
        if (OffscreenIndicator.instance != null)
        {
            OffscreenIndicator.instance.RemoveEnemy(transform);
        }
    }
}
