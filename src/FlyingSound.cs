using UnityEngine;

public class FlyingSound : MonoBehaviour
{
    /// <summary>
    /// Start reads the SoundManager instance, so it must exist before this component starts.
    /// </summary>
    private AudioSource _sm;
    private AudioSource _audio;
    // Start is called before the first frame update
    void Start()
    {
        _sm = BeltezaGames.SoundManager.Instance.GetComponent<AudioSource>();
        _audio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // While playing, the flying sound follows the SoundManager mute setting; in every other
        // state it is silenced.
        if(GameManager.Instance.GameState == GameState.Playing)
        {
            _audio.mute = _sm.mute;
            Debug.Log("GameState " + GameManager.Instance.GameState);
        }
        else
        {
            _audio.mute = true;
        }
    }
}
