// Stand-in for the engine's built-in components: box colliders and bodies (no real physics),
// camera, renderer, particles, audio (a played sound prints one line) and animation (clips with
// a length and events, no curves).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An axis-aligned box around the object's world position.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// These boxes ignore the transform's rotation and scale and have no centre offset, unlike
        /// Unity's box colliders, which follow both.
        /// </summary>
        internal bool Overlaps(Collider other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return System.Math.Abs(a.x - b.x) * 2f < size.x + other.size.x
                && System.Math.Abs(a.y - b.y) * 2f < size.y + other.size.y
                && System.Math.Abs(a.z - b.z) * 2f < size.z + other.size.z;
        }
    }

    public class Collision
    {
        public Collision(Collider collider) { this.collider = collider; }
        public Collider collider { get; }
    }

    public class Rigidbody : Component
    {
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        /// <summary>
        /// The body moves at once here, while Unity moves it in the next physics step.
        /// </summary>
        public void MovePosition(Vector3 target) { transform.position = target; }
    }

    public class Camera : Behaviour
    {
        /// <summary>The camera on the active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                // A disabled Camera component on such an object is still returned here, unlike
                // Unity, which returns only an enabled camera.
                return EngineHost.Objects.Where(go => go.activeInHierarchy && go.tag == "MainCamera")
                                         .Select(go => go.GetComponent<Camera>())
                                         .FirstOrDefault(c => c != null);
            }
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material();
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        /// <summary>Plays when its scene has loaded, as a scene's music source does.</summary>
        public bool playOnAwake;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop here, because no clip ever ends; in Unity it turns false
        /// once the clip finishes.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            if (volume > 0f) Debug.Log("sound: " + (clip != null ? clip.name : name));
        }

        public void Stop() { isPlaying = false; }
    }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public sealed class AnimationClip : Object
    {
        public float length;
        public readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class Animation : Behaviour
    {
        private readonly List<AnimationClip> clips = new List<AnimationClip>();
        private AnimationClip playing;
        private float playedTime;
        private int firedEvents;

        /// <summary>The clip that Play() with no name plays.</summary>
        public AnimationClip clip;

        public void AddClip(AnimationClip newClip)
        {
            clips.Add(newClip);
            if (clip == null) clip = newClip;
        }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string animation)
        {
            AnimationClip found = clips.FirstOrDefault(c => c.name == animation);
            if (found == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            playing = found;
            playedTime = 0f;
            firedEvents = 0;
            return true;
        }

        public bool IsPlaying(string animation)
        {
            return playing != null && playing.name == animation && playedTime < playing.length;
        }

        internal override Component CloneComponent()
        {
            Animation copy = (Animation)base.CloneComponent();
            copy.playing = null;
            return copy;
        }

        /// <summary>Advances each playing clip by the frame's time and sends its due events.</summary>
        internal static void AdvanceAll(Animation[] animations)
        {
            foreach (Animation a in animations)
            {
                if (a.destroyed || !a.isActiveAndEnabled || a.playing == null || a.playedTime >= a.playing.length) continue;
                AnimationClip current = a.playing;
                a.playedTime += Time.deltaTime;
                List<AnimationEvent> due = current.events.OrderBy(e => e.time).ToList();
                while (a.playing == current && a.firedEvents < due.Count && due[a.firedEvents].time <= a.playedTime)
                {
                    string method = due[a.firedEvents++].functionName;
                    a.gameObject.SendMessage(method);
                }
            }
        }
    }
}
