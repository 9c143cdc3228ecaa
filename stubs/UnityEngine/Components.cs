// Stand-in for Unity's rendering, animation, particle and physics components: no drawing, no sound;
// each keeps the state its name says (emitting, playing, layer weights, enabled) so it can be read.
// Physics is plain geometry: sphere and box colliders, ray casts and sphere overlaps.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object { }
    public class Texture : Object { }
    public class Sprite : Object { }
    public class Mesh : Object { }

    public class Material : Object
    {
        [SerializeField] private Shader m_Shader;
        public string[] shaderKeywords = new string[0];
        public Color color = Color.white;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private Material() { }
        public Material(Shader shader) { m_Shader = shader; }
        /// <summary>
        /// Only shader, name and keywords are copied, so color and textures start fresh; Unity's
        /// copy constructor copies every property of the source.
        /// </summary>
        public Material(Material source) { m_Shader = source.m_Shader; name = source.name; shaderKeywords = source.shaderKeywords.ToArray(); }
        public Shader shader { get => m_Shader; set => m_Shader = value; }
        public void SetTexture(string property, Texture texture) => textures[property] = texture;
        public Texture GetTexture(string property) => textures.TryGetValue(property, out var t) ? t : null;
        public void EnableKeyword(string keyword) { if (!IsKeywordEnabled(keyword)) shaderKeywords = shaderKeywords.Append(keyword).ToArray(); }
        public bool IsKeywordEnabled(string keyword) => shaderKeywords.Contains(keyword);
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        public Material sharedMaterial { get => sharedMaterials.FirstOrDefault(); set => sharedMaterials = new[] { value }; }
        /// <summary>
        /// material and materials give the shared materials themselves, so edits reach every
        /// renderer using them; in Unity, reading them makes copies owned by this renderer.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public class TrailRenderer : Renderer { public bool emitting; }
    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public Vector3[] positions = new Vector3[0];
        public void SetPositions(Vector3[] points) => positions = points.ToArray();
    }

    public class Light : Behaviour { }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public bool playOnAwake;
        public bool isEmitting { get; private set; }
        public bool isPlaying { get; private set; }
        private void OnEnable() { if (playOnAwake) Play(false); }
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var p in Targets(withChildren)) { p.isEmitting = true; p.isPlaying = true; }
        }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        /// <summary>
        /// stopBehavior is ignored, so both behaviours stop emitting and playing at once; in Unity,
        /// StopEmitting leaves live particles to finish and only StopEmittingAndClear removes them.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var p in Targets(withChildren)) { p.isEmitting = false; p.isPlaying = false; }
        }
        IEnumerable<ParticleSystem> Targets(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public bool IsName(string name) => stateName == name;
    }

    public class Animator : Behaviour
    {
        public string[] layerNames = { "Base Layer" };
        float[] weights;
        readonly Dictionary<int, string> states = new Dictionary<int, string>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        float[] Weights => weights ??= layerNames.Select(_ => 1f).ToArray();
        public int GetLayerIndex(string layerName) => Array.IndexOf(layerNames, layerName);
        public float GetLayerWeight(int layerIndex) => layerIndex >= 0 && layerIndex < Weights.Length ? Weights[layerIndex] : 0f;
        public void SetLayerWeight(int layerIndex, float weight) { if (layerIndex >= 0 && layerIndex < Weights.Length) Weights[layerIndex] = Mathf.Clamp01(weight); }
        public void Play(string stateName, int layer = -1) => states[Math.Max(layer, 0)] = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => Play(stateName, layer);
        /// <summary>
        /// The state switches at once and duration is ignored, unlike Unity's timed cross-fade.
        /// </summary>
        public void CrossFadeInFixedTime(string stateName, float duration, int layer = -1) => Play(stateName, layer);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { stateName = states.TryGetValue(layer, out var s) ? s : null };
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    // ---------------- physics ----------------
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum ForceMode { Force, Impulse, VelocityChange, Acceleration }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider ? collider.transform : null;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal abstract bool Raycast(Ray ray, float maxDistance, out RaycastHit hit);
        public abstract Vector3 ClosestPoint(Vector3 point);
        internal bool Overlaps(Vector3 center, float radius) => (ClosestPoint(center) - center).sqrMagnitude <= radius * radius;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        Vector3 WorldCenter => transform.TransformPoint(center);
        float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        public override Vector3 ClosestPoint(Vector3 p)
        {
            var c = WorldCenter; var d = p - c;
            return d.magnitude <= WorldRadius ? p : c + d.normalized * WorldRadius;
        }
        internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            var c = WorldCenter; float r = WorldRadius;
            var oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
            if (q > 0 && b > 0) return false;
            float disc = b * b - q;
            if (disc < 0) return false;
            // A ray starting inside the sphere hits here at distance 0, because t clamps to 0,
            // whereas Unity ray casts do not detect a collider that contains the origin.
            float t = Math.Max(0f, -b - (float)Math.Sqrt(disc));
            if (t > maxDistance) return false;
            hit.point = ray.GetPoint(t); hit.distance = t; hit.normal = (hit.point - c).normalized; hit.collider = this;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        Vector3 Half => Vector3.Scale(size, transform.lossyScale) * 0.5f;
        Vector3 ToLocal(Vector3 p) => Quaternion.Inverse(transform.rotation) * (p - transform.TransformPoint(center));
        public override Vector3 ClosestPoint(Vector3 p)
        {
            var l = ToLocal(p); var h = Half;
            var c = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            return transform.TransformPoint(center) + transform.rotation * c;
        }
        internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            var o = ToLocal(ray.origin); var d = Quaternion.Inverse(transform.rotation) * ray.direction; var h = Half;
            // Because tmin starts at 0, a ray starting inside the box hits here at distance 0 with
            // normal -direction, whereas Unity ray casts miss a collider that contains the origin.
            float tmin = 0f, tmax = maxDistance; int axis = -1; float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
                if (Math.Abs(di) < 1e-8f) { if (oi < -hi || oi > hi) return false; continue; }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                float s = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            var n = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : axis == 2 ? new Vector3(0, 0, sign) : -d;
            hit.point = ray.GetPoint(tmin); hit.distance = tmin; hit.normal = transform.rotation * n; hit.collider = this;
            return true;
        }
    }

    /// <summary>No geometry without a real mesh: it is never hit.</summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public override Vector3 ClosestPoint(Vector3 point) => new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit) { hit = default; return false; }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // No time step is applied: Force acts like Impulse, Acceleration like VelocityChange,
            // and velocity changes at once; Unity scales Force and Acceleration by the physics
            // step.
            velocity += mode == ForceMode.Impulse || mode == ForceMode.Force ? force / Math.Max(mass, 0.0001f) : force;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~0;
        internal static IEnumerable<Collider> Colliders(int layerMask, QueryTriggerInteraction q) =>
            Engine.AllSceneComponents().OfType<Collider>().Where(c => c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore));

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Nearest(Colliders(layerMask, queryTriggerInteraction), ray, maxDistance, out hitInfo);

        /// <summary>The nearest hit of the ray among the colliders.</summary>
        internal static bool Nearest(IEnumerable<Collider> colliders, Ray ray, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = default;
            bool any = false;
            foreach (var c in colliders)
                if (c.Raycast(ray, maxDistance, out var h) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
            return any;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Colliders(layerMask, q).Where(c => c.Overlaps(position, radius)).ToArray();
    }
}
