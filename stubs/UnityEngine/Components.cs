// Stand-in for UnityEngine's built-in components and assets (Camera, Canvas, CanvasGroup,
// renderers, Material, Shader, Rigidbody, BoxCollider2D, AudioSource, ParticleSystem) and the
// inspector attributes. Nothing is drawn or heard: they hold the state the scripts set and read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Orthographic only.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth, pixelHeight; // set by the host

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

        float halfWidth => orthographicSize * pixelWidth / pixelHeight;

        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + new Vector3(
            (position.x / pixelWidth * 2 - 1) * halfWidth, (position.y / pixelHeight * 2 - 1) * orthographicSize, position.z);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var offset = position - transform.position;
            return new Vector3(offset.x / halfWidth / 2 + 0.5f, offset.y / orthographicSize / 2 + 0.5f, offset.z);
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public bool flipX;
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public Material(Shader shader)
        {
        }

        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out var value) ? value : 0;
    }

    public class Shader : Object
    {
        static readonly string[] builtIn = { "Standard", "Sprites/Default" };
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>Null for any name but the built-in ones.</summary>
        public static Shader Find(string name) => builtIn.Contains(name) ? new Shader { name = name } : null;

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public enum HideFlags
    {
        None,
        DontSave
    }

    public enum ForceMode
    {
        Acceleration
    }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7;
        Vector3 torque;

        public void AddRelativeTorque(Vector3 torque, ForceMode mode) => this.torque += transform.rotation * torque;

        /// <summary>The physics step: the frame's torque is applied and the speed capped.</summary>
        internal void Simulate(float deltaTime)
        {
            var velocity = angularVelocity + torque * deltaTime;
            torque = Vector3.zero;
            angularVelocity = velocity.magnitude > maxAngularVelocity ? velocity * (maxAngularVelocity / velocity.magnitude) : velocity;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal bool Overlaps(BoxCollider2D other)
        {
            var a = transform.position;
            var b = other.transform.position;
            return Math.Abs(a.x + offset.x - b.x - other.offset.x) < (size.x + other.size.x) / 2
                && Math.Abs(a.y + offset.y - b.y - other.offset.y) < (size.y + other.size.y) / 2;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class ParticleSystem : Component
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    public sealed class TextAreaAttribute : Attribute
    {
    }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public sealed class HideInInspectorAttribute : Attribute
    {
    }
}
