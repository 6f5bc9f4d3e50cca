using UnityEngine;


/// <summary>
/// This script is attached the ghopst gameobject exlorer in gameplay
/// </summary>
public class GhostExplode : MonoBehaviour {

    [SerializeField] private PoolManager _ghostExplode;

    public static GhostExplode instance;

    // Use this for initialization
    void Start ()
    {
        // The latest enabled instance becomes the static reference used by callers.
        instance = this;
	}

    public void CloneExplosion(Vector3 pos, Quaternion rot)
    {
        // Explosions come from a pool instead of being instantiated each time.
        _ghostExplode.Pool(pos, rot);
        
        
    }

}
