// Stand-in for the Unity engine's built-in components and assets: animation, sound, particles, rendering, colliders and GUI elements.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    // A blank placeholder: no pixels.
    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored, unlike Unity, where the new texture has that size.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        public float length;
        internal List<AnimationEvent> events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent evt)
        {
            events.Add(evt);
        }
    }

    // Clips play on scaled time; each event is sent as a message when its time passes.
    public class Animation : Behaviour, IPlaying
    {
        public AnimationClip clip;
        public AnimationClip[] clips;
        AnimationClip playing;
        float time;

        public bool isPlaying { get { return playing != null; } }
        public bool Play() { return Play(clip); }
        public bool Play(string name) { return Play(Array.Find(clips, c => c.name == name)); }

        bool Play(AnimationClip c)
        {
            playing = c;
            time = 0f;
            return c != null;
        }

        void IPlaying.Advance()
        {
            AnimationClip c = playing;
            if(c == null)
            {
                return;
            }
            float from = time;
            time += Time.deltaTime;
            bool end = time >= c.length;
            if(end)
            {
                playing = null;
            }
            foreach(AnimationEvent e in c.events.ToArray())
            {
                if(e.time >= from && (e.time < time || end))
                {
                    gameObject.SendMessage(e.functionName);
                }
            }
        }
    }

    // Parameters are kept; no state machine runs.
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        /// <summary>
        /// The trigger stays true once set, while Unity's Animator clears a trigger when a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
    }

    // A blank placeholder: silence of the given length.
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = lengthSamples / (float)frequency;
            return clip;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    // Time runs on real time while playing; the host hears the clip's name through the listener.
    public class AudioSource : Behaviour, IPlaying
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool ignoreListenerVolume;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            time = 0f;
            if(isPlaying)
            {
                Hear(clip);
            }
        }

        // Through the listener, silent at volume 0, unless this source ignores its volume.
        void Hear(AudioClip heard)
        {
            if(AudioListener.volume > 0f || ignoreListenerVolume)
            {
                Host.sounds.Add(heard.name);
            }
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Hear(oneShot);
        }

        // Blank clips hold only silence.
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            Array.Clear(samples, 0, samples.Length);
        }

        void IPlaying.Advance()
        {
            if(!isPlaying)
            {
                return;
            }
            time += Time.unscaledDeltaTime;
            if(time >= clip.length)
            {
                time = loop ? time % clip.length : 0f;
                isPlaying = loop;
            }
        }
    }

    public class ParticleSystem : Component, IPlaying
    {
        public Color startColor = Color.white;
        public float startSize = 1f;
        public float startSpeed = 5f;
        public bool enableEmission = true;
        public bool loop = true;
        public float duration = 5f;
        public bool playOnAwake = true;
        float time;
        public bool isPlaying { get; private set; }

        void Awake()
        {
            if(playOnAwake)
            {
                Play();
            }
        }

        public void Play()
        {
            isPlaying = true;
            time = 0f;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        void IPlaying.Advance()
        {
            time += Time.deltaTime;
            isPlaying &= loop || time < duration;
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials;
        Material[] instances;

        // The renderer's own copies, made on first use.
        public Material[] materials
        {
            // materials has no setter here, unlike Unity's Renderer.
            get { return instances ?? (instances = Array.ConvertAll(sharedMaterials, m => new Material(m))); }
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return (Camera)Engine.components.Find(c => c is Camera && ((Camera)c).isActiveAndEnabled && c.tag == "MainCamera"); }
        }
    }

    // No physics: the host sends OnTriggerEnter and OnTriggerExit.
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public abstract class GUIElement : Behaviour
    {
        internal abstract void Show(List<string> lines);
    }

    public class GUIText : GUIElement
    {
        public string text;
        public Color color = Color.white;
        public int fontSize;

        // Anchored at its upper edge: the text hangs below its position.
        public Rect GetScreenRect()
        {
            // The width is always 0 and the height counts lines at fontSize or 16 pixels, where
            // Unity measures the rendered text.
            float height = text.Split('\n').Length * (fontSize > 0 ? fontSize : 16);
            return new Rect(transform.position.x * Screen.width, transform.position.y * Screen.height - height, 0f, height);
        }

        internal override void Show(List<string> lines)
        {
            Rect r = GetScreenRect();
            if(text != "" && r.y < Screen.height && r.y + r.height > 0f)
            {
                lines.Add("text   " + GUI.Clean(text) + (color.a < 1f ? " (alpha " + color.a.ToString("F2") + ")" : ""));
            }
        }
    }

    public class GUITexture : GUIElement
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;

        public Rect GetScreenRect()
        {
            return new Rect(transform.position.x * Screen.width + pixelInset.x, transform.position.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
        }

        internal override void Show(List<string> lines)
        {
            if(texture != null)
            {
                lines.Add("image  [" + texture.name + "]" + (pixelInset.width != 0f ? " width " + pixelInset.width.ToString("F0") : "") + (color.Equals(new Color(0.5f, 0.5f, 0.5f, 0.5f)) ? "" : " (color " + color.r.ToString("F2") + ", " + color.g.ToString("F2") + ", " + color.b.ToString("F2") + ", " + color.a.ToString("F2") + ")"));
            }
        }
    }
}
