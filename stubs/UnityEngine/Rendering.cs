// Stand-in for Unity's rendering side: renderers, materials, sprites, textures, gizmos, GUI labels,
// particle systems, animators and RectTransformUtility. Nothing is drawn; each part holds its state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared = new Material("Default-Material");
        [NonSerialized] bool ownsMaterial;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get { return shared; }
            set { shared = value; ownsMaterial = false; }
        }

        /// <summary>This renderer's own material: the shared one is copied on first use, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!ownsMaterial && shared != null)
                {
                    shared = new Material(shared);
                    shared.name += " (Instance)";
                    ownsMaterial = true;
                }
                return shared;
            }
            set { shared = value; ownsMaterial = false; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };
        Gradient gradient = new Gradient();

        public float widthMultiplier { get; set; } = 1f;

        public int positionCount
        {
            get { return points.Length; }
            set { Array.Resize(ref points, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            points[index] = position;
        }

        public Vector3 GetPosition(int index) { return points[index]; }

        public void SetPositions(Vector3[] positions) { Array.Copy(positions, points, Math.Min(positions.Length, points.Length)); }

        public int GetPositions(Vector3[] positions)
        {
            int count = Math.Min(positions.Length, points.Length);
            Array.Copy(points, positions, count);
            return count;
        }

        public Gradient colorGradient { get { return gradient; } set { gradient = value ?? new Gradient(); } }
        public Color startColor { get { return gradient.Evaluate(0f); } set { SetEnds(value, endColor); } }
        public Color endColor { get { return gradient.Evaluate(1f); } set { SetEnds(startColor, value); } }

        void SetEnds(Color start, Color end)
        {
            gradient = new Gradient
            {
                colorKeys = new[] { new GradientColorKey(start, 0f), new GradientColorKey(end, 1f) },
                alphaKeys = new[] { new GradientAlphaKey(start.a, 0f), new GradientAlphaKey(end.a, 1f) }
            };
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen point of a world point seen by cam; with no camera the point itself, as for overlay canvases.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }

    public class Material : Object
    {
        /// <summary>Host-facing (Unity builds materials from shaders): a blank material with a name.</summary>
        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
        }

        public Color color { get; set; } = Color.white;
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);
    }

    public class Sprite : Object
    {
        Sprite() { }

        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>Host-facing: a blank sprite of the given pixel rect (Unity cuts sprites from textures).</summary>
        public static Sprite Create(string name, Rect rect, float pixelsPerUnit = 100f)
        {
            return new Sprite { name = name, rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Texture2D : Object
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>Counts the Apply calls, each of which would upload the pixels to the graphics card.</summary>
        public uint updateCount { get; private set; }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length < pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, pixels, pixels.Length);
        }

        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }

        public void Apply() { updateCount++; }
    }

    /// <summary>Gizmos are drawn only in the editor's scene view; outside the editor these calls draw nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
    }

    public static class GUI
    {
        /// <summary>Host-facing: the texts of the latest labels drawn (at most 50, oldest first).</summary>
        public static readonly List<string> labels = new List<string>();

        public static void Label(Rect position, string text, GUIStyle style)
        {
            if (labels.Count == 50) labels.RemoveAt(0);
            labels.Add(text);
        }
    }

    /// <summary>
    /// A particle system that plays for `duration` seconds of game time (or until stopped when it loops)
    /// and reports particles while it plays and emits. A system with playOnAwake counts as playing from
    /// its creation, and from each activation when the engine reports one.
    /// </summary>
    public class ParticleSystem : Component
    {
        /// <summary>Host-facing settings (in Unity they live in the main module).</summary>
        public float duration = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float startLifetime = 1f;

        bool emissionEnabled = true;
        float emissionRate = 10f;
        Vector3 shapeScale = new Vector3(1f, 1f, 1f);

        [NonSerialized] float startTime = Time.time;
        [NonSerialized] bool played, stopped, wasActive;

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        float Elapsed { get { return Time.time - startTime; } }

        public bool isPlaying
        {
            get { return !stopped && (played || playOnAwake) && gameObject.activeInHierarchy && (loop || Elapsed < duration); }
        }

        public bool isStopped { get { return !isPlaying; } }

        public int particleCount
        {
            get
            {
                if (!isPlaying || !emissionEnabled || emissionRate <= 0f) return 0;
                return Math.Max(1, (int)Math.Ceiling(emissionRate * Math.Min(Elapsed, startLifetime)));
            }
        }

        public void Play()
        {
            if (isPlaying) return;
            startTime = Time.time;
            played = true;
            stopped = false;
        }

        public void Stop()
        {
            stopped = true;
            played = false;
        }

        /// <summary>Called by the engine when the object becomes active or inactive: playOnAwake restarts it.</summary>
        internal void LiveChanged(bool active)
        {
            if (active && !wasActive && playOnAwake)
            {
                startTime = Time.time;
                played = true;
                stopped = false;
            }
            if (!active && wasActive) Stop();
            wasActive = active;
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return new MinMaxCurve(system.emissionRate); } set { system.emissionRate = value.constant; } }
            public float rateOverTimeMultiplier { get { return system.emissionRate; } set { system.emissionRate = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }

            public Vector3 scale { get { return system.shapeScale; } set { system.shapeScale = value; } }
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string stateName;
        internal AnimatorStateInfo(string stateName) { this.stateName = stateName; }
        public bool IsName(string name) { return stateName == name; }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>Records its parameters and the state last played; entering a state calls its behaviours.</summary>
    public class Animator : Behaviour
    {
        /// <summary>Host-facing: the state machine behaviours entered with every state.</summary>
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>Host-facing: the name of the state last played, null before any.</summary>
        [NonSerialized] public string currentState;

        public void Play(string stateName)
        {
            currentState = stateName;
            foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateEnter(this, new AnimatorStateInfo(stateName), 0);
        }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool b && b; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) && v is int i ? i : 0; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float f ? f : 0f; }
    }
}
