// Stand-in for Unity's audio, animator, assets, events and UI widgets (not the engine): placeholders that keep
// what they are given, with no sound and no drawing, so a host can see what the scripts asked for.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        [NonSerialized] public readonly List<AudioClip> oneShots = new List<AudioClip>();
        [NonSerialized] bool playing;
        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void Pause() => playing = false;
        public void UnPause() => playing = true;
        /// <summary>
        /// volumeScale is ignored in this stub and the clip is only added to oneShots, whereas
        /// Unity plays the clip scaled by that factor.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => oneShots.Add(clip);
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class RuntimeAnimatorController : Object { }
    public class Sprite : Object { }

    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string name, Vector2 offset) => offsets[name] = offset;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        /// <summary>
        /// Any name is stored and read back in this stub, whereas Unity keeps only parameters that
        /// its controller defines and warns about others.
        /// </summary>
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        /// <summary>Estimated: about 0.6 of the font size a character, 1.2 a line.</summary>
        public float preferredWidth
        {
            get { int longest = 0; foreach (string line in text.Split('\n')) longest = Math.Max(longest, line.Length); return longest * fontSize * 0.6f; }
        }
        public float preferredHeight => text.Split('\n').Length * fontSize * 1.2f;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [NonSerialized] Material own;
        /// <summary>An instance of its own, made on first use.</summary>
        public Material material { get => own ?? (own = new Material()); set => own = value; }
    }

    public class RawImage : Graphic
    {
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        [NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>Host: a tap, handled as inside a frame; it reaches onClick only while the button is enabled and its
        /// object active.</summary>
        public bool Click()
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            Engine.InFrame(onClick.Invoke);
            return true;
        }
    }

    public class Slider : Behaviour
    {
        public class SliderEvent : UnityEvent<float> { }
        [NonSerialized] public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f, maxValue = 1f;
        [SerializeField] float m_Value;

        /// <summary>Setting a new value fires onValueChanged.</summary>
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                try { onValueChanged.Invoke(v); }
                catch (Exception e) { Engine.LogException(e); }
            }
        }
    }
}
