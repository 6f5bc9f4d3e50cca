/*
 * Spawns a dead-ghost clone at a position and rotation from the PoolManager chosen by type index.
 */
using UnityEngine;

public class PoolDeadGhosts : MonoBehaviour
{
    [SerializeField]
    private PoolManager[] _poolDeadClone;

    public static PoolDeadGhosts instance;

    void Start()
    {
        instance = this;
    }

    public void PoolClone(int index, Vector3 pos, Quaternion rot)
    {
        _poolDeadClone[index].Pool(pos, rot);
    }
}
