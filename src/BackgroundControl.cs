using UnityEngine;

/// <summary>
/// Holds no state; both lifecycle methods are empty.
/// </summary>
public class BackgroundControl : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
