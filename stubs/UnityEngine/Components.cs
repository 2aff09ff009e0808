// Stand-in of the Unity engine for this project: the built-in components and assets as plain state holders
// (no rendering, no sound, no physics solver).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f, fieldOfView = 60f, farClipPlane = 1000f;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture;
        /// <summary>
        /// Does nothing in this stub. In Unity, Render draws the camera's view at once, into
        /// targetTexture when one is set.
        /// </summary>
        public void Render() { }
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.live)
                    if (g.tag == "MainCamera" && g.activeInHierarchy)
                        foreach (Camera c in g.GetComponents<Camera>()) if (c.enabled) return c;
                return null;
            }
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class Texture : Object { public int width, height; }
    public class Texture2D : Texture { }
    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }
    public class Shader : Object
    {
        public static void WarmupAllShaders() { }
        /// <summary>
        /// The value is dropped in this stub. Unity stores it as a global shader property that
        /// shaders read.
        /// </summary>
        public static void SetGlobalVector(string propertyName, Vector4 vec) { }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureScale = new Vector2(1f, 1f), mainTextureOffset;
        List<string> colorNames = new List<string>();
        List<Color> colors = new List<Color>();
        public Color GetColor(string propertyName)
        {
            int i = colorNames.IndexOf(propertyName);
            return propertyName == "_Color" ? color : i >= 0 ? colors[i] : Color.clear;
        }
        public void SetColor(string propertyName, Color value)
        {
            int i = colorNames.IndexOf(propertyName);
            if (propertyName == "_Color") color = value;
            else if (i >= 0) colors[i] = value;
            else { colorNames.Add(propertyName); colors.Add(value); }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] materials = { new Material() };
        [NonSerialized] Material own;
        // As in the engine, reading material makes this renderer its own copy of the shared material first.
        public Material material
        {
            get
            {
                if (materials.Length == 0 || materials[0] == null) return null;
                if (materials[0] != own) materials[0] = own = Engine.CopyAsset(materials[0], " (Instance)");
                return own;
            }
            set { sharedMaterial = value; }
        }
        public Material sharedMaterial
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set { if (materials.Length == 0) materials = new Material[1]; materials[0] = value; }
        }
        public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
        /// <summary>
        /// A zero-size box at the transform's position in this stub, whereas Unity returns the
        /// world box around the rendered mesh.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public class MeshRenderer : Renderer { }

    public class Font : Object { public Material material = new Material(); }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public float characterSize = 1f;
        public TextAnchor anchor;
        public TextAlignment alignment;
        public Font font;
    }

    public class AudioClip : Object { public float length; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute, playOnAwake = true;
        bool playing;
        float playedBefore, startedAt;
        // A clip that does not loop ends after its length (at its pitch), on the stand-in's frame clock.
        public float time { get { return playedBefore + (playing ? (Time.realtimeSinceStartup - startedAt) * Mathf.Abs(pitch) : 0f); } }
        public bool isPlaying { get { return playing && clip != null && (loop || time < clip.length); } }
        public void Play() { playing = true; playedBefore = 0f; startedAt = Time.realtimeSinceStartup; }
        public void Stop() { playing = false; playedBefore = 0f; }
        public void Pause() { playedBefore = time; playing = false; }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class ParticleSystem : Component
    {
        public float startSpeed = 5f, emissionRate = 10f, startLifetime = 5f;
        public bool loop = true, playOnAwake = true;
        public bool isPlaying { get; private set; }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            isPlaying = true;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = true;
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            isPlaying = false;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = false;
        }
    }

    public class ParticleEmitter : Component
    {
        public bool enabled = true, emit = true;
        public void Emit() { }
    }

    public class Animation : Behaviour
    {
        string playing;
        public bool isPlaying { get { return playing != null; } }
        public bool Play() { return Play(""); }
        /// <summary>
        /// Always returns true here, and the animation counts as playing until Stop. Unity returns
        /// false when the animation can't be played, and its isPlaying turns false once a
        /// non-looping clip ends.
        /// </summary>
        public bool Play(string animation) { playing = animation; return true; }
        public void Stop() { playing = null; }
    }

    // A collider's bounds are the world box around its own box (centre and size), turned and scaled with its
    // transform; the engine's contacts (Engine.Contacts) test these.
    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Vector3 center;
        internal virtual Vector3 Size { get { return Vector3.zero; } }
        public Bounds bounds
        {
            get
            {
                Vector3 half = Vector3.Scale(Size, transform.lossyScale) * 0.5f;
                Quaternion r = transform.rotation;
                Vector3 x = r * new Vector3(half.x, 0f, 0f), y = r * new Vector3(0f, half.y, 0f), z = r * new Vector3(0f, 0f, half.z);
                Vector3 extents = new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x), Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y),
                    Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
                return new Bounds(transform.TransformPoint(center), extents * 2f);
            }
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 Size { get { return size; } }
    }
    // Upright (along y): as wide as its diameter, as high as its height.
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        internal override Vector3 Size { get { return new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f); } }
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts = new ContactPoint[0];
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1f, angularDrag = 0.05f, maxAngularVelocity = 7f;
        public bool isKinematic, useGravity = true;
        // A force acts for one fixed step (the engine's ForceMode.Force); a kinematic body ignores it.
        public void AddForce(Vector3 force) { if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime; }
        /// <summary>
        /// Divides by mass in this stub. Unity turns torque into angular velocity through the
        /// body's inertia tensor, so the body's shape matters as well as its mass.
        /// </summary>
        public void AddTorque(Vector3 torque) { if (!isKinematic) angularVelocity += torque / mass * Time.fixedDeltaTime; }
        public void WakeUp() { }
        public bool IsSleeping() { return velocity.sqrMagnitude < 1E-4f && angularVelocity.sqrMagnitude < 1E-4f; }
        // The force falls off linearly with the distance from the explosion to the centre of mass.
        public void AddExplosionForce(float force, Vector3 position, float radius)
        {
            Vector3 d = transform.TransformPoint(centerOfMass) - position;
            float distance = d.magnitude;
            if (distance > radius) return;
            AddForce((distance > 0f ? d / distance : Vector3.up) * force * (1f - distance / radius));
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
