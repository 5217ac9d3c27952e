// Stand-in for the Unity engine and its TextMeshPro and UI packages (not the engine): plain
// components that keep what is set on them; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Component
    {
        Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;

        public void SetTrigger(string name) => parameters[name] = true;

        public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;

        internal override void Fresh() => parameters = new Dictionary<string, bool>(parameters);
    }

    public class SpriteRenderer : Component
    {
        public int sortingOrder;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    /// <summary>
    /// Plays nothing: prints the clip that it would play.
    /// </summary>
    public class AudioSource : Component
    {
        float clipVolume = 1;

        public float pitch = 1;

        public float volume { get => clipVolume; set => clipVolume = Math.Clamp(value, 0, 1); }

        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"{name} plays {clip.name} (volume {volume:0.##}, pitch {pitch:0.00})");
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
        public UnityEngine.Color color;
    }
}
