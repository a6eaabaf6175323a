// Stand-in of small UnityEngine classes (Debug, Input, Screen, Camera, colliders, renderers, attributes) for running the game's scripts outside Unity (not Unity's code).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Log drops the message here, unlike Unity, which writes it to the console; only warnings,
        /// errors and exceptions reach standard error.
        /// </summary>
        public static void Log(object message) { }
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public enum KeyCode { None, Escape }
    public enum TouchPhase { Began, Ended }
    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    // No touches: the host clicks through NGUI's UICamera, or presses the mouse through Host.
    public static class Input
    {
        public static Vector3 acceleration => Host.Acceleration;
        public static Vector3 mousePosition => Host.MousePosition;
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => default;
        public static bool GetKeyDown(KeyCode key) => Host.KeysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => Host.MouseDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => Host.MouseUp.Contains(button);
    }

    public enum ScreenOrientation { Portrait, LandscapeLeft, LandscapeRight, Landscape }

    public static class Screen
    {
        public static int width => 768;
        public static int height => 1024;
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static ScreenOrientation orientation => ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; }
    }

    public sealed class SleepTimeout { public const int NeverSleep = 1; }
    public static class Handheld { public static void Vibrate() { } }
    public static class AudioListener { public static float volume { get; set; } = 1f; }
    public class AudioSource : Behaviour { public void PlayOneShot(AudioClip clip, float volume) { } }

    // Orthographic, size 1 (as NGUI's UI camera): one world unit is half the screen height.
    public class Camera : Behaviour
    {
        /// <summary>
        /// main returns the first enabled Camera met while walking the roots, whatever its tag,
        /// unlike Unity, which looks only at cameras tagged MainCamera.
        /// </summary>
        public static Camera main =>
            Engine.Roots.SelectMany(r => r.Walk(true)).Select(g => g.GetExisting(typeof(Camera)) as Camera).FirstOrDefault(c => c != null && c.enabled);
        public float farClipPlane { get; set; } = 100f;
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.worldToLocalMatrix.MultiplyPoint3x4(position);
            return new Vector3(p.x * Screen.height / 2f + Screen.width / 2f, p.y * Screen.height / 2f + Screen.height / 2f, p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            transform.localToWorld.MultiplyPoint3x4(new Vector3((position.x - Screen.width / 2f) * 2f / Screen.height, (position.y - Screen.height / 2f) * 2f / Screen.height, position.z));
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>
        /// bounds ignores center and rotation, and every collider but a box gets zero size, unlike
        /// Unity, which bounds the collider's real shape in world space.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, this is BoxCollider b ? Vector3.Scale(b.size, transform.lossyScale) : Vector3.zero);
    }
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
    }
    public class MeshCollider : Collider { public Mesh sharedMesh { get; set; } }
    public class Collision { }

    public enum ForceMode { Impulse, Acceleration }
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; }
        public void AddForce(Vector3 force, ForceMode mode) { }
    }

    public class Renderer : Component
    {
        [SerializeField] Material _material;
        public Material material { get => _material ??= new Material(); set => _material = value; }
    }
    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component { public Mesh mesh { get; set; } }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float duration { get; set; } = 1f;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AnimationState { public float speed { get; set; } = 1f; }
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        /// <summary>
        /// An unknown name adds a new state here, unlike Unity, which returns null.
        /// </summary>
        public AnimationState this[string name] => _states.TryGetValue(name, out var s) ? s : _states[name] = new AnimationState();
        public bool Play(string animation) => true;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string path) { } }
    // AddComponent adds the required component first, if the object lacks it.
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type Required;
        public RequireComponent(Type type) { Required = type; }
    }
}
