// Stand-in for the Unity engine's audio and drawing (UnityEngine): a device and a renderer are not rebuilt; these hold their values and log each play.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null || !enabled) return;
            // In this stub isPlaying stays true until the source is disabled, whatever the clip's
            // length or loop. In Unity it turns false once a clip that does not loop ends.
            isPlaying = true;
            Host.Log("music " + clip.name + " volume " + volume.ToString("0.##"));
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot != null) Host.Log("sound " + oneShot.name + " volume " + (volume * volumeScale).ToString("0.##"));
        }

        public static void PlayClipAtPoint(AudioClip oneShot, Vector3 position, float playVolume = 1f)
        {
            if (oneShot != null) Host.Log("sound " + oneShot.name + " volume " + playVolume.ToString("0.##"));
        }

        /// As in Unity, disabling stops it; a source that AddComponent makes has playOnAwake on, so enabling plays its clip.
        internal override void OnEnabledChanged()
        {
            if (enabled) Play(); else isPlaying = false;
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string property, Color value) => colors[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : new Color(0, 0, 0, 0);

        public override string ToString() => name + string.Concat(colors.Select(c => " " + c.Key + " " + c.Value));
    }

    public class Renderer : Component
    {
        Material shared;
        bool instanced;

        public Material sharedMaterial { get => shared; set { shared = value; instanced = false; } }

        /// As in Unity, reading it gives this renderer its own copy.
        public Material material
        {
            get
            {
                // The copy keeps the source's name unchanged, unlike Unity, which appends "
                // (Instance)" to it.
                if (!instanced && shared != null) { shared = new Material(shared); instanced = true; }
                return shared;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Sprite : Object { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }
}
