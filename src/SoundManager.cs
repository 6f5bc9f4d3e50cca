/*
 * A scene-persistent singleton that sends effects to the first AudioSource on its object and music
 * to the second. Both sources are picked up in Awake, so the play and toggle methods rely on Awake
 * having run to the end on this instance; a duplicate returns early and never gets its sources.
 * The mute and music-off flags are stored as 0/1 ints in PlayerPrefs and copied onto the matching
 * source at startup and after each toggle, so the saved flag and the source's mute stay in step.
 */
using UnityEngine;

namespace BeltezaGames
{
    /// <summary>
    /// Plays effects on the first AudioSource of its object and music on the second. The mute and
    /// music settings are kept in PlayerPrefs.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// A Sound only wraps a clip for the inspector; a Sound whose clip is unset is skipped
        /// without error by PlaySound and PlayMusic.
        /// </summary>
        [System.Serializable]
        public class Sound
        {
            public AudioClip clip;
        }

        public static SoundManager Instance { get; private set; }

        public Sound background;
        public Sound gameOver;
        public Sound button;
        public Sound coin;
        public Sound shield;
        public Sound speedUp;
        public Sound death;
        public Sound enemyHit;
        public Sound turn;
        public Sound tick;
        public Sound error;
        public Sound unlock;

        private const string MUTE_KEY = "SoundManager_Muted";
        private const string MUSIC_OFF_KEY = "SoundManager_MusicOff";

        private AudioSource sfxSource;
        private AudioSource musicSource;

        void Awake()
        {
            // The first SoundManager persists across scenes; later copies destroy themselves.
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);

            // The object needs at least two AudioSource components, and the order GetComponents
            // returns them in decides which one plays effects and which plays music.
            AudioSource[] sources = GetComponents<AudioSource>();
            sfxSource = sources[0];
            musicSource = sources[1];
            // A key that was never saved reads as 0, so sound and music start unmuted.
            sfxSource.mute = IsMuted();
            musicSource.mute = IsMusicOff();
        }

        /// <summary>
        /// Plays an effect; a one-shot overlaps the effects already playing, otherwise it replaces
        /// them.
        /// </summary>
        public void PlaySound(Sound sound, bool isOneShot, float volume = 1f)
        {
            if (sound == null || sound.clip == null)
            {
                return;
            }

            // A one-shot leaves sfxSource.clip and sfxSource.volume as they were; its volume acts
            // as a scale on the source's own volume.
            if (isOneShot)
            {
                sfxSource.PlayOneShot(sound.clip, volume);
            }
            else
            {
                // Setting the source volume here also scales every later one-shot until another
                // non-one-shot effect sets it again.
                sfxSource.clip = sound.clip;
                sfxSource.volume = volume;
                sfxSource.Play();
            }
        }

        public void PlayMusic(Sound sound, bool loop)
        {
            if (sound == null || sound.clip == null)
            {
                return;
            }

            // Play restarts from the start of the clip, even when the same clip is already
            // playing.
            musicSource.clip = sound.clip;
            musicSource.loop = loop;
            musicSource.Play();
        }

        public void StopMusic()
        {
            musicSource.Stop();
        }

        public bool IsMuted()
        {
            return PlayerPrefs.GetInt(MUTE_KEY, 0) == 1;
        }

        public void ToggleMute()
        {
            // Reads the stored flag, saves its opposite, then reads again so the source follows
            // the saved value; for example, a stored 0 becomes 1 and sfxSource.mute becomes true.
            PlayerPrefs.SetInt(MUTE_KEY, IsMuted() ? 0 : 1);
            sfxSource.mute = IsMuted();
        }

        public bool IsMusicOff()
        {
            return PlayerPrefs.GetInt(MUSIC_OFF_KEY, 0) == 1;
        }

        public void ToggleMusic()
        {
            PlayerPrefs.SetInt(MUSIC_OFF_KEY, IsMusicOff() ? 0 : 1);
            musicSource.mute = IsMusicOff();
        }
    }
}
