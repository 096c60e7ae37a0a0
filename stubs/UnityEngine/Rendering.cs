// Stand-in for the Unity engine's rendering types (Renderer, SpriteRenderer, MeshRenderer, LineRenderer,
// TrailRenderer, Material, Shader, MaterialPropertyBlock, Texture2D, Sprite, ParticleSystem, Gizmos).
// Nothing is drawn: the types keep what the scripts set and read back. A renderer's bounds are centred on its
// transform and sized from its content (the sprite's size, or a MeshRenderer's `size` set by the scene) times
// the absolute lossy scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool _enabled = true;
        [SerializeField] private Material _sharedMaterial;
        [SerializeField] private int _sortingLayerID;
        [SerializeField] private int _sortingOrder;

        [NonSerialized] private bool _materialInstanced;
        [NonSerialized] private bool _hasBoundsOverride;
        [NonSerialized] private Bounds _boundsOverride;
        [NonSerialized] private Dictionary<string, float> _blockFloats = new Dictionary<string, float>();
        [NonSerialized] private Dictionary<string, Color> _blockColors = new Dictionary<string, Color>();

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public int sortingLayerID
        {
            get { return _sortingLayerID; }
            set { _sortingLayerID = value; }
        }

        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = value; }
        }

        public Material sharedMaterial
        {
            get { return _sharedMaterial; }
            set
            {
                _sharedMaterial = value;
                _materialInstanced = false;
            }
        }

        /// <summary>As in the engine, the first read makes this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!_materialInstanced && _sharedMaterial != null)
                {
                    _sharedMaterial = new Material(_sharedMaterial);
                    _materialInstanced = true;
                }
                return _sharedMaterial;
            }
            set
            {
                _sharedMaterial = value;
                _materialInstanced = true;
            }
        }

        /// <summary>World-space box: centred on the transform, content size times |lossyScale|; a set value overrides it.</summary>
        public Bounds bounds
        {
            get
            {
                if (_hasBoundsOverride)
                {
                    return _boundsOverride;
                }
                return ComputeBounds();
            }
            set
            {
                _boundsOverride = value;
                _hasBoundsOverride = true;
            }
        }

        public void ResetBounds()
        {
            _hasBoundsOverride = false;
        }

        /// <summary>The unscaled size of what this renderer draws.</summary>
        protected virtual Vector3 ContentSize
        {
            get { return Vector3.zero; }
        }

        protected virtual Bounds ComputeBounds()
        {
            Vector3 scale = transform.lossyScale;
            Vector3 content = ContentSize;
            Vector3 size = new Vector3(content.x * Mathf.Abs(scale.x), content.y * Mathf.Abs(scale.y), content.z * Mathf.Abs(scale.z));
            return new Bounds(transform.position, size);
        }

        /// <summary>Fills the block with the values last set on this renderer (clearing what it held).</summary>
        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.Clear();
            foreach (KeyValuePair<string, float> pair in _blockFloats)
            {
                properties.SetFloat(pair.Key, pair.Value);
            }
            foreach (KeyValuePair<string, Color> pair in _blockColors)
            {
                properties.SetColor(pair.Key, pair.Value);
            }
        }

        /// <summary>Takes the block's values as this renderer's per-renderer properties.</summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            _blockFloats = new Dictionary<string, float>(properties._floats);
            _blockColors = new Dictionary<string, Color>(properties._colors);
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private Color _color = Color.white;
        [SerializeField] private bool _flipX;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public bool flipX
        {
            get { return _flipX; }
            set { _flipX = value; }
        }

        protected override Vector3 ContentSize
        {
            get { return _sprite != null ? _sprite.bounds.size : Vector3.zero; }
        }
    }

    public class MeshRenderer : Renderer
    {
        /// <summary>Not in the engine: the mesh's size in units (there is no mesh here), set by the scene.</summary>
        public Vector3 size;

        protected override Vector3 ContentSize
        {
            get { return size; }
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] _positions = new Vector3[2];
        [SerializeField] private float _startWidth = 1f;
        [SerializeField] private float _endWidth = 1f;
        public bool useWorldSpace = true;

        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, Mathf.Max(0, value)); }
        }

        public float startWidth
        {
            get { return _startWidth; }
            set { _startWidth = value; }
        }

        public float endWidth
        {
            get { return _endWidth; }
            set { _endWidth = value; }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= _positions.Length)
            {
                throw new ArgumentOutOfRangeException("index", "LineRenderer.SetPosition index " + index + " out of bounds (positionCount " + _positions.Length + ")");
            }
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= _positions.Length)
            {
                throw new ArgumentOutOfRangeException("index", "LineRenderer.GetPosition index " + index + " out of bounds (positionCount " + _positions.Length + ")");
            }
            return _positions[index];
        }

        /// <summary>The box round its points, widened by the line width.</summary>
        protected override Bounds ComputeBounds()
        {
            if (_positions.Length == 0)
            {
                return new Bounds(transform.position, Vector3.zero);
            }
            Vector3 offset = useWorldSpace ? Vector3.zero : transform.position;
            Bounds b = new Bounds(_positions[0] + offset, Vector3.zero);
            for (int i = 1; i < _positions.Length; i++)
            {
                b.Encapsulate(_positions[i] + offset);
            }
            float width = Mathf.Max(_startWidth, _endWidth);
            b.size = b.size + new Vector3(width, width, 0f);
            return b;
        }
    }

    public class TrailRenderer : Renderer
    {
    }

    /// <summary>Per-renderer shader values; read and written through Renderer.Get/SetPropertyBlock.</summary>
    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        internal readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public bool isEmpty { get { return _floats.Count == 0 && _colors.Count == 0; } }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        /// <summary>0 when the block holds no such value, as in the engine.</summary>
        public float GetFloat(string name)
        {
            float value;
            return _floats.TryGetValue(name, out value) ? value : 0f;
        }

        public Color GetColor(string name)
        {
            Color value;
            return _colors.TryGetValue(name, out value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        public void Clear()
        {
            _floats.Clear();
            _colors.Clear();
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();

        /// <summary>The shader of that name (one object per name; there is no shader code here).</summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!_found.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                _found[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            name = source.name;
        }
    }

    public class Texture : Object
    {
        protected int _width;
        protected int _height;

        public virtual int width { get { return _width; } set { _width = value; } }
        public virtual int height { get { return _height; } set { _height = value; } }
    }

    /// <summary>A blank texture of a given size (no pixels are kept).</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            _width = width;
            _height = height;
        }
    }

    public class Sprite : Object
    {
        private Texture2D _texture;
        private Rect _rect;
        private Vector2 _pivot;
        private float _pixelsPerUnit;

        /// <summary>pivot is normalised (0..1) over the rect, as the engine's Sprite.Create takes it.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite sprite = new Sprite();
            sprite._texture = texture;
            sprite._rect = rect;
            sprite._pivot = pivot;
            sprite._pixelsPerUnit = pixelsPerUnit;
            sprite.name = texture != null ? texture.name : "";
            return sprite;
        }

        public Texture2D texture { get { return _texture; } }
        public Rect rect { get { return _rect; } }
        public float pixelsPerUnit { get { return _pixelsPerUnit; } }

        /// <summary>In pixels from the rect's bottom-left, as the engine reports it.</summary>
        public Vector2 pivot { get { return new Vector2(_pivot.x * _rect.width, _pivot.y * _rect.height); } }

        /// <summary>Local bounds in units: the rect's size over pixelsPerUnit, offset by the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(_rect.width / _pixelsPerUnit, _rect.height / _pixelsPerUnit, 0f);
                Vector3 center = new Vector3((0.5f - _pivot.x) * size.x, (0.5f - _pivot.y) * size.y, 0f);
                return new Bounds(center, size);
            }
        }
    }

    /// <summary>No particles are simulated; Play/Stop keep whether it is playing.</summary>
    public class ParticleSystem : Component
    {
        [NonSerialized] private bool _playing;

        public bool isPlaying { get { return _playing && gameObject.activeInHierarchy; } }

        public void Play()
        {
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }
    }

    /// <summary>Editor drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
