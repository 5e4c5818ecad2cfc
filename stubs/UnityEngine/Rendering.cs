// Stand-in for the Unity 4 engine: textures, shaders, materials and renderers. Nothing is drawn; each
// holds its data (material properties, line points, colours, widths) and renderers give world bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>A texture holds its size and pixels; missing art is a blank one.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Cubemap : Texture
    {
    }

    public sealed class Shader : Object
    {
    }

    /// <summary>Holds named colours/vectors, textures and texture offsets/scales as a shader would read them.</summary>
    public class Material : Object
    {
        private Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();

        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            _vectors = new Dictionary<string, Vector4>(source._vectors);
            _textures = new Dictionary<string, Texture>(source._textures);
            _offsets = new Dictionary<string, Vector2>(source._offsets);
            _scales = new Dictionary<string, Vector2>(source._scales);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            // An unset _Color reads as white in this stub. In Unity, the value comes from the
            // shader's defaults, and a shader with no _Color property makes Unity log an error
            // instead.
            get { Vector4 v; return _vectors.TryGetValue("_Color", out v) ? (Color)v : Color.white; }
            set { _vectors["_Color"] = value; }
        }

        public Texture mainTexture
        {
            get { Texture t; return _textures.TryGetValue("_MainTex", out t) ? t : null; }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { Vector2 s; return _scales.TryGetValue("_MainTex", out s) ? s : Vector2.one; }
            set { _scales["_MainTex"] = value; }
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
            _vectors[propertyName] = vector;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            _textures[propertyName] = texture;
        }

        public Vector4 GetVector(string propertyName)
        {
            Vector4 v;
            return _vectors.TryGetValue(propertyName, out v) ? v : new Vector4();
        }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return _textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            _offsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 o;
            return _offsets.TryGetValue(propertyName, out o) ? o : Vector2.zero;
        }
    }

    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];
        private bool _instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set
            {
                // As in Unity: sets the first slot and keeps the others.
                Material[] materials = _materials.Length > 0 ? sharedMaterials : new Material[1];
                materials[0] = value;
                sharedMaterials = materials;
            }
        }

        /// <summary>A copy of the array, as in Unity: writing its elements changes nothing.</summary>
        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set
            {
                _materials = (Material[])value.Clone();
                _instanced = false;
            }
        }

        /// <summary>The first read replaces the shared materials with this renderer's own copies.</summary>
        public Material material
        {
            get { return materials.Length > 0 ? _materials[0] : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                if (!_instanced)
                {
                    _materials = System.Array.ConvertAll(_materials, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
                    _instanced = true;
                }
                return (Material[])_materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        public Bounds bounds
        {
            get { return WorldBounds(); }
        }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds WorldBounds()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null)
                return base.WorldBounds();
            return Bounds.Transformed(filter.sharedMesh.bounds, transform);
        }
    }

    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[2];
        internal Color startColor = Color.white;
        internal Color endColor = Color.white;
        internal float startWidth = 1f;
        internal float endWidth = 1f;

        public void SetVertexCount(int count)
        {
            System.Array.Resize(ref positions, count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        internal override Bounds WorldBounds()
        {
            if (positions.Length == 0)
                return base.WorldBounds();
            Bounds b = new Bounds(positions[0], Vector3.zero);
            foreach (Vector3 p in positions)
                b.Encapsulate(p);
            return b;
        }
    }

    /// <summary>
    /// Unlike Unity's TrailRenderer, this stub has no time or width settings. It has only what the
    /// base Renderer gives, so its bounds are a zero-size box at the transform's position.
    /// </summary>
    public class TrailRenderer : Renderer
    {
    }
}
