// Stand-in for the Unity engine (not Unity itself): the built-in components the scripts use. There
// is no renderer, audio device or animation data; each keeps the state a player would see or hear.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary> Width and height from a PNG header; anything else gives Unity's 8x8 error texture. </summary>
        internal static Texture2D FromImage(byte[] data)
        {
            bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            return png ? new Texture2D(BigEndian(data, 16), BigEndian(data, 20)) : new Texture2D(8, 8);
        }

        static int BigEndian(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary> World size of the sprite: its pixels over pixelsPerUnit. </summary>
        public Bounds bounds => new Bounds(new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
            => new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name) => state == name;
    }

    /// <summary> No animation data: the animator remembers the state or trigger it was last told. </summary>
    public class Animator : Behaviour
    {
        internal string state = "";

        public void Play(string stateName, int layer = -1, float normalizedTime = 0) => state = stateName;
        public void SetTrigger(string name) => state = name;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }

    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying => playing && gameObject.activeInHierarchy;
        public int particleCount { get; private set; }

        public void Play() { if (gameObject.activeInHierarchy) playing = true; }
        public void Stop() => playing = false;
        public void Emit(int count) { if (gameObject.activeInHierarchy) particleCount += count; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary> No audio device: the source keeps what it plays and until when. </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        double clipEnd = -1;
        readonly List<(AudioClip clip, double end)> oneShots = new List<(AudioClip, double)>();

        /// <summary> The clips sounding now. </summary>
        internal IEnumerable<AudioClip> Playing
            => oneShots.Where(s => s.end > Time.timeD).Select(s => s.clip)
                .Concat(clip != null && (loop ? clipEnd >= 0 : clipEnd > Time.timeD) ? new[] { clip } : new AudioClip[0]);

        public bool isPlaying => Playing.Any();

        public void Play() { if (clip != null) clipEnd = Time.timeD + clip.length; }
        public void PlayOneShot(AudioClip shot) => oneShots.Add((shot, Time.timeD + shot.length));

        public void Stop()
        {
            clipEnd = -1;
            oneShots.Clear();
        }
    }

    /// <summary> While simulated, the body falls under gravity. </summary>
    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        float fallSpeed;

        internal void Fall(float dt)
        {
            if (!simulated) return;
            fallSpeed += 9.81f * dt;
            transform.position -= new Vector3(0, fallSpeed * dt, 0);
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    /// <summary> Holds a UI graphic's alpha and runs its cross-fade over time. </summary>
    public class CanvasRenderer : Component
    {
        float alpha = 1, fadeFrom, fadeTo;
        double fadeStart, fadeEnd = -1;

        public void SetAlpha(float value)
        {
            alpha = value;
            fadeEnd = -1;
        }

        public float GetAlpha()
        {
            if (fadeEnd < 0) return alpha;
            if (Time.timeD >= fadeEnd) return SetAlphaAndReturn(fadeTo);
            return fadeFrom + (fadeTo - fadeFrom) * (float)((Time.timeD - fadeStart) / (fadeEnd - fadeStart));
        }

        float SetAlphaAndReturn(float value)
        {
            SetAlpha(value);
            return value;
        }

        internal void Fade(float to, float duration)
        {
            fadeFrom = GetAlpha();
            fadeTo = to;
            fadeStart = Time.timeD;
            fadeEnd = Time.timeD + Math.Max(duration, 1e-6);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.Fade(alpha, duration);
    }

    public class Image : Graphic
    {
        float fill = 1;

        public Sprite sprite;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Scrollbar : Behaviour
    {
        public float value;
    }
}
