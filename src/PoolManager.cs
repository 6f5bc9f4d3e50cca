using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of a prefab and hands one out on each Pool call, making one more when
/// all are in use.
/// </summary>
public class PoolManager : MonoBehaviour
{
    [SerializeField] private GameObject _prefab;
    [SerializeField] private int _count;

    private List<GameObject> _pool = new List<GameObject>();

    void Awake()
    {
        for (int i = 0; i < _count; i++)
        {
            var temp = Instantiate(_prefab, Vector3.zero, Quaternion.identity);
            temp.SetActive(false);
            _pool.Add(temp);
        }
    }

    public void Pool(Vector3 pos, Quaternion rot)
    {
        foreach (var i in _pool)
        {
            if (i.activeInHierarchy == false)
            {
                i.transform.position = pos;
                i.transform.rotation = rot;
                i.SetActive(true);
                return;
            }
        }

        _pool.Add(Instantiate(_prefab, pos, rot));
    }
}
