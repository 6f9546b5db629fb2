// Stand-in for the Unity engine: the built-in components and assets the game uses.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public string text;
        public TextAsset(string text) { this.text = text; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material() { }
        public Material(Material source) { name = source.name; foreach (var kv in source.floats) floats[kv.Key] = kv.Value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material own;
        // Like Unity, reading material gives this renderer its own copy of the shared material.
        public Material material
        {
            get { return own ?? (own = sharedMaterial == null ? new Material() : new Material(sharedMaterial)); }
            set { own = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        public string CurrentState;
        [SerializeField] internal List<string> eventStates = new List<string>(), eventMethods = new List<string>();

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            CurrentState = stateName;
            for (int i = 0; i < eventStates.Count; i++)
                if (eventStates[i] == stateName) EngineHost.animationEvents.Add(new KeyValuePair<Animator, string>(this, eventMethods[i]));
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        /// <summary>
        /// Unlike Unity, which applies the force during the next physics step scaled by the fixed
        /// timestep, this stub changes velocity at once by force times a fixed 0.02 divided by
        /// mass.
        /// </summary>
        public void AddForce(Vector2 force) { velocity += force * 0.02f / mass; }
        public void AddTorque(float torque) { angularVelocity += torque; }
    }

    public class Collider2D : Behaviour { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>()) if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public int playCount;
        /// <summary>
        /// Play only counts calls here and makes no sound, unlike Unity's AudioSource, which plays
        /// its clip.
        /// </summary>
        public void Play() { playCount++; }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }
}
