using System.Collections;
using UnityEngine;

/// <summary>
/// This script count until the time defined, and then remove the object
/// </summary>
public class ObjectTimer : MonoBehaviour {

    private float _time;
    [SerializeField] private float _duration;
	
	void OnEnable()
    {
        // The timer restarts on every enable, so pooled objects get a full lifetime each reuse.
        _time = 0f;
        StartCoroutine(Begone());
	}

    IEnumerator Begone()
    {
        while(_time < _duration)
        {
            _time += Time.deltaTime;
            yield return null;
        }

        _time = 0f;
        // Deactivated rather than destroyed, so a pool can reuse the object.
        gameObject.SetActive(false);
    }
}
