// Stand-in for the Unity engine, not the real one: camera, renderers, materials, meshes, UI, curves
// and the animator. Nothing is drawn: each part keeps the state that src sets and computes what src
// reads from it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The enabled camera whose object is tagged "MainCamera".</summary>
        public static Camera main => Engine.components.OfType<Camera>().FirstOrDefault(c => c && c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5;
        public float aspect { get; set; } = 16f / 9f;

        /// <summary>Orthographic projection: the camera's centre maps to (0.5, 0.5).</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = transform.InverseTransformPoint(position);
            return new Vector3(0.5f + local.x / (2 * orthographicSize * aspect), 0.5f + local.y / (2 * orthographicSize), local.z);
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public Color color { get; set; } = Color.white;

        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out var value) ? value : 0;
    }

    public class Renderer : Component
    {
        Material instance;

        /// <summary>This renderer's own material instance.</summary>
        public Material material { get => instance ??= new Material(); set => instance = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class Sprite : Object
    {
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Bounds bounds { get; private set; }

        public void RecalculateBounds()
        {
            bounds = vertices.Length == 0 ? new Bounds() : Bounds.Enclosing(vertices);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) : this(time, value, 0, 0) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys { get; set; }
        public int length => keys.Length;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }

        /// <summary>Cubic Hermite between the keys with their tangents, clamped to the end values.</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            if (time >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            int i = 1;
            while (keys[i].time < time) i++;
            Keyframe a = keys[i - 1], b = keys[i];
            float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
                + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly int hash;
        internal AnimatorStateInfo(int hash) { this.hash = hash; }

        public int shortNameHash => hash;
        public bool IsName(string name) => Animator.StringToHash(name) == hash;
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash => Animator.StringToHash(name);
    }

    /// <summary>
    /// No controller asset: the host declares each layer's states with AddState, and CrossFade makes a
    /// declared state current at once.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<int, HashSet<int>> states = new Dictionary<int, HashSet<int>>();
        readonly Dictionary<int, int> currentStates = new Dictionary<int, int>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        readonly HashSet<int> triggers = new HashSet<int>();

        public float speed { get; set; } = 1;

        /// <summary>Host side: declares a state of a layer, in place of the controller asset.</summary>
        public void AddState(int layerIndex, string stateName)
        {
            if (!states.TryGetValue(layerIndex, out var layer)) states[layerIndex] = layer = new HashSet<int>();
            layer.Add(StringToHash(stateName));
        }

        /// <summary>FNV-1a hash of the name.</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name) hash = (hash ^ c) * 16777619;
            return (int)hash;
        }

        public bool HasState(int layerIndex, int stateID) => states.TryGetValue(layerIndex, out var layer) && layer.Contains(stateID);

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1)
        {
            int hash = StringToHash(stateName);
            var target = states.Where(l => (layer < 0 || l.Key == layer) && l.Value.Contains(hash)).Select(l => (int?)l.Key).FirstOrDefault();
            if (target != null) currentStates[target.Value] = hash;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo(currentStates.TryGetValue(layerIndex, out var hash) ? hash : 0);

        public float GetLayerWeight(int layerIndex) => layerWeights.TryGetValue(layerIndex, out var w) ? w : layerIndex == 0 ? 1 : 0;
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;

        public void SetTrigger(string name) => triggers.Add(StringToHash(name));
        public void ResetTrigger(string name) => triggers.Remove(StringToHash(name));
        /// <summary>
        /// Only triggers are stored, so GetBool reports whether SetTrigger left that name set.
        /// Nothing ever consumes a trigger here, whereas Unity resets a trigger once a transition
        /// uses it.
        /// </summary>
        public bool GetBool(string name) => triggers.Contains(StringToHash(name));
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
    }
}
