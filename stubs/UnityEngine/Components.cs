// Stands in for the Unity engine's camera, rendering, particles, audio and animation: no
// pictures and no sound, only the state the game sets and reads. The Animator plays its first
// clip's events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// Orthographic, centred on its position.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// The aspect is a fixed 9:16 here, while Unity derives it from the screen or target
        /// texture unless it is set.
        /// </summary>
        public float aspect = 1080f / 1920f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);

        /// The first enabled Camera on an active scene object.
        public static Camera main
        {
            get
            {
                // Unity's Camera.main returns the enabled camera tagged MainCamera; this stub
                // returns the first enabled camera found, whatever its tag.
                foreach (Camera camera in Engine.Find<Camera>())
                {
                    if (camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// (world - camera) / (2 size aspect, 2 size) + 0.5; z = world.z - camera.z.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) / (2 * orthographicSize * aspect) + 0.5f,
                (position.y - c.y) / (2 * orthographicSize) + 0.5f, position.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - 0.5f) * 2 * orthographicSize * aspect,
                c.y + (position.y - 0.5f) * 2 * orthographicSize, c.z + position.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// A named blank placeholder.
    public class Sprite : Object { }

    public class ParticleSystem : Component
    {
        public MainModule main = new MainModule { startLifetimeMultiplier = 5 };

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public struct MainModule
        {
            public float startLifetimeMultiplier;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// State only; PlayOneShot appends to oneShots.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public float volume = 1;
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// This stub only records the clip: it ignores volumeScale and leaves isPlaying unchanged,
        /// whereas Unity actually plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            oneShots.Add(clip);
        }
    }

    public class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public float length { get; set; }

        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set
            {
                m_Events.Clear();
                m_Events.AddRange(value);
            }
        }

        public void AddEvent(AnimationEvent evt)
        {
            m_Events.Add(evt);
        }
    }

    /// Loops through its first clip while enabled and active, sending each event it passes
    /// through SendMessage; Play only keeps the state name.
    public class Animator : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        string m_State;
        float m_Time;

        public string state
        {
            get { return m_State ?? (clips != null && clips.Count > 0 ? clips[0]?.name : null); }
        }

        public void Play(string stateName)
        {
            m_State = stateName;
        }

        internal void Advance(float deltaTime)
        {
            AnimationClip clip = clips != null && clips.Count > 0 ? clips[0] : null;
            if (clip is null || clip.length <= 0 || deltaTime <= 0)
            {
                return;
            }
            float end = m_Time + deltaTime;
            AnimationEvent[] events = clip.events;
            Array.Sort(events, (a, b) => a.time.CompareTo(b.time));
            for (float start = 0; start <= end && gameObject.activeInHierarchy; start += clip.length)
            {
                foreach (AnimationEvent e in events)
                {
                    float at = start + e.time;
                    if (at > m_Time && at <= end && !destroyed && gameObject.activeInHierarchy)
                    {
                        gameObject.SendMessage(e.functionName);
                    }
                }
            }
            m_Time = end % clip.length;
        }
    }
}
