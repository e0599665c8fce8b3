// Stand-in for the Unity engine's built-in components and yield instructions (colliders, Renderer,
// Animator, AudioSource, ParticleSystem, Camera, Sprite, WaitForSeconds, Coroutine): only what src/
// and the example use. Nothing is drawn or heard: a played sound is printed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        // Scaled by the object's localScale; overlapping boxes touch.
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public Collision2D(Collider2D other) { collider = other; }

        public Collider2D collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        /// <summary>The state last played, kept so the host can show it.</summary>
        public string state;

        public void Play(string stateName) { state = stateName; }
        public void SetInteger(string name, int value) { integers[name] = value; }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        public void Play()
        {
            if (!mute) Engine.Print("sound: " + name);
        }
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 5f;

        /// <summary>As the stop action Destroy: the object goes when startLifetime ends.</summary>
        public bool destroyOnStop;

        internal override void Wake()
        {
            if (destroyOnStop) Destroy(gameObject, startLifetime);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                var g = GameObject.FindGameObjectWithTag("MainCamera");
                return g == null ? null : g.GetComponent<Camera>();
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - 0.5f) * 2 * orthographicSize * aspect,
                               p.y + (position.y - 0.5f) * 2 * orthographicSize, position.z);
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }

        public override string ToString() { return name; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal Engine.Routine routine;
    }
}
