// Stand-in for Unity's renderer, camera, legacy animation and audio (UnityEngine). Nothing is drawn
// and no sound is made: they keep the values the scripts set and read, and the frame loop moves
// animation and audio time and sends OnBecameInvisible.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Component
    {
        internal const float ScreenWidth = 1080, ScreenHeight = 1920;
        public float orthographicSize = 5;
        internal static Camera cached;
        static int cachedFrame;
        /// <summary>The scene's camera, looked up once a frame.</summary>
        public static Camera main
        {
            get
            {
                if (cached == null || cachedFrame != Engine.frame) { cached = Object.FindObjectOfType<Camera>(); cachedFrame = Engine.frame; }
                return cached;
            }
        }

        /// <summary>Screen pixels to world: orthographicSize over the screen's half height, centred on the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var k = 2 * orthographicSize / ScreenHeight;
            var c = transform.position;
            return new Vector3(c.x + (p.x - ScreenWidth / 2) * k, c.y + (p.y - ScreenHeight / 2) * k, c.z + p.z);
        }

        internal bool Sees(Vector3 p)
        {
            var c = transform.position;
            return Mathf.Abs(p.y - c.y) <= orthographicSize && Mathf.Abs(p.x - c.x) <= orthographicSize * ScreenWidth / ScreenHeight;
        }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        internal bool seen;
        public bool isVisible => !destroyed && gameObject.activeInHierarchy && !gameObject.asset && Camera.main is Camera c && c.Sees(transform.position);

        internal void Check()
        {
            var visible = isVisible;
            if (seen && !visible) gameObject.SendMessage("OnBecameInvisible");
            seen = visible;
        }

        /// <summary>Renderers under an object that goes inactive or is destroyed stop being visible.</summary>
        internal static void Hide(GameObject root)
        {
            if (!root.activeInHierarchy) return;
            foreach (var r in root.GetComponentsInChildren<Renderer>()) if (r.seen) { r.seen = false; r.gameObject.SendMessage("OnBecameInvisible"); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
    }

    /// <summary>Legacy animation: every clip is 1 s long; clip names the default clip.</summary>
    public class Animation : Component
    {
        public string clip;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState();
        public bool isPlaying => states.Values.Any(s => s.playing);

        public void Play()
        {
            if (clip != null) Play(clip);
        }

        public void Play(string animation)
        {
            foreach (var s in states.Values) s.playing = false;
            this[animation].playing = true;
        }

        internal override void Tick(float deltaTime)
        {
            foreach (var s in states.Values.Where(s => s.playing))
            {
                s.time += deltaTime * s.speed;
                if (s.time > s.length || s.time < 0) { s.playing = false; s.time = 0; }
            }
        }
    }

    public class AnimationState
    {
        public float time;
        public float speed = 1;
        public float length => 1;
        internal bool playing;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing;
        public float time { get; set; }
        public bool isPlaying => playing;

        public void Play() => playing = true;
        public void Pause() => playing = false;
        public void Stop() { playing = false; time = 0; }

        internal override void Tick(float deltaTime)
        {
            if (!playing || clip == null) return;
            time += deltaTime;
            if (time < clip.length) return;
            if (loop) time -= clip.length;
            else Stop();
        }
    }
}
