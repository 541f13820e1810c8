// Stand-in for the rest of the Unity engine (UnityEngine) that the game calls: time, input,
// random numbers, maths, logging, colours, vectors, the inspector attributes, sprites and sound
// clips (blank placeholders that carry a name), sound sources that print what they play, and
// animators that only follow their triggers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public enum KeyCode { A, D }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        /// <summary>
        /// Holds the key down for the next frame.
        /// </summary>
        public static void Press(KeyCode _key)
        {
            pressed.Add(_key);
        }

        public static bool GetKeyDown(KeyCode _key)
        {
            return pressed.Contains(_key);
        }
    }

    public static class Random
    {
        internal static System.Random generator = new System.Random();

        /// <summary>
        /// The upper bound is left out.
        /// </summary>
        public static int Range(int _min, int _max)
        {
            return generator.Next(_min, _max);
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float _value)
        {
            return Math.Clamp(_value, 0f, 1f);
        }

        public static int Clamp(int _value, int _min, int _max)
        {
            return Math.Clamp(_value, _min, _max);
        }
    }

    public static class Debug
    {
        public static void Log(object _message)
        {
            Console.WriteLine(_message);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Debug.Log("quit");
            Engine.QuitRequested = true;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float _r, float _g, float _b, float _a = 1)
        {
            r = _r;
            g = _g;
            b = _b;
            a = _a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);

        public static implicit operator Color(Color32 _color)
        {
            return new Color(_color.r / 255f, _color.g / 255f, _color.b / 255f, _color.a / 255f);
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte _r, byte _g, byte _b, byte _a)
        {
            r = _r;
            g = _g;
            b = _b;
            a = _a;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float _x, float _y, float _z = 0)
        {
            x = _x;
            y = _y;
            z = _z;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float _min, float _max) { }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float _seconds)
        {
            seconds = _seconds;
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public sealed class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public bool mute;

        public void Play()
        {
            Debug.Log("play " + clip.name + (mute ? " (muted)" : ""));
        }

        public void Stop()
        {
            Debug.Log("stop " + clip.name);
        }
    }

    /// <summary>
    /// Its state is the one that the last trigger led to: the state that the scene maps the trigger
    /// to, else the trigger's own name.
    /// </summary>
    public sealed class Animator : Component
    {
        public readonly Dictionary<string, string> transitions = new Dictionary<string, string>();
        private string state = string.Empty;

        public void SetTrigger(string _trigger)
        {
            state = transitions.TryGetValue(_trigger, out string next) ? next : _trigger;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int _layer)
        {
            return new AnimatorStateInfo(state);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string _state)
        {
            state = _state;
        }

        public bool IsName(string _name)
        {
            return state == _name;
        }
    }
}
