// Stands in for the Unity engine (written from src/'s calls, not Unity's code): sprites, animator,
// sound, camera and text. Art and sound are blank placeholders; the sound device writes what plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
        public string sortingLayerName = "Default";

        public Bounds bounds => new Bounds { size = Vector3.Scale(sprite ? sprite.size : Vector2.zero, transform.lossyScale) };
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    // A blank sprite: only a size.
    public class Sprite : Object
    {
        public Vector2 size;
    }

    public class Animator : Component
    {
        public Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;
    }

    // A blank clip: only a name.
    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;

        public void Play() => PlayOneShot(clip);

        public void PlayOneShot(AudioClip clip) => Console.WriteLine("[sound] " + name + ": " + clip?.name);
    }

    public class Camera : Component
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;

        public static Camera main => Object.FindObjectOfType<Camera>();
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}
