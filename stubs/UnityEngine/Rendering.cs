// Stand-in of the Unity engine (not the engine): renderers, meshes, shaders, cameras, animators,
// particles and 2D physics components hold the values the game sets; nothing is drawn or simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32, RGBA32 }
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Shader : Object
    {
        /// <summary>The game's shaders ship with its build; here each is a blank placeholder.</summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public Vector2[] uv { get; set; }
        public int[] triangles { get; set; }
        public void RecalculateNormals() { }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material material { get; set; }
        public bool receiveShadows { get; set; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D { }

    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get; set; } = 16f / 9f;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public void SetInteger(string name, int value) => _parameters[name] = value;
        public int GetInteger(string name) => _parameters.TryGetValue(name, out var v) ? (int)v : 0;
        public void SetBool(string name, bool value) => _parameters[name] = value;
        public bool GetBool(string name) => _parameters.TryGetValue(name, out var v) && (bool)v;
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constantMax = constant; }
            public float constant;
            public float constantMax;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public class MainModule
        {
            public float duration = 5f;
            public MinMaxCurve startLifetime = 5f;
            public MinMaxCurve startSize = 1f;
        }

        public class EmissionModule
        {
            public MinMaxCurve rateOverTime;
        }

        // A played system stops once its duration has passed on the game's clock.
        float _stopTime = float.NegativeInfinity;
        public bool isPlaying => Time.time < _stopTime;
        public void Play() => _stopTime = Time.time + main.duration;
        public MainModule main { get; } = new MainModule();
        public EmissionModule emission { get; } = new EmissionModule();
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public GameObject pointerPress;
        public RaycastResult pointerCurrentRaycast;
    }

    /// <summary>Where the tap hit the tapped object.</summary>
    public struct RaycastResult
    {
        public Vector3 worldPosition;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    /// <summary>Sends a tap to the handlers on the object that was tapped, as the engine's event system does.</summary>
    public static class EventSystem
    {
        public static void Click(GameObject target)
        {
            Click(target, target.transform.position);
        }

        /// <summary>A tap on the object at a point of the world.</summary>
        public static void Click(GameObject target, Vector3 worldPosition)
        {
            // As the engine does, the tap goes to the nearest object up the hierarchy that handles it.
            while (target.GetComponent<IPointerClickHandler>() == null && target.transform.parent != null)
                target = target.transform.parent.gameObject;
            var data = new PointerEventData { pointerPress = target, pointerCurrentRaycast = new RaycastResult { worldPosition = worldPosition } };
            foreach (var handler in target.GetComponents<IPointerClickHandler>())
                handler.OnPointerClick(data);
        }
    }
}
