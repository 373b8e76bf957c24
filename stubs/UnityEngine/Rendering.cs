// Stand-in for Unity's rendering types (UnityEngine): Texture, Texture2D, Material, Mesh, MeshFilter,
// Renderer, MeshRenderer, Collider, MeshCollider and Camera. Nothing is drawn; they hold their values.
// State a prefab or a clone must carry is in public or [SerializeField] fields.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>
    /// A prefab builds one from a nested object, e.g. {"color": [1,1,1,1], "mainTexture":
    /// {"width": 64, "height": 64}}. The game names only the main colour ("_Color") and texture
    /// ("_MainTex"), so those are all it keeps.
    /// </summary>
    public class Material : Object
    {
        public Color color = Color.white;
        /// <summary>Typed Texture2D (Unity: Texture) so a loaded texture casts back to Texture2D.</summary>
        public Texture2D mainTexture;
        public Vector2 mainTextureOffset = Vector2.zero;
        public Vector2 mainTextureScale = Vector2.one;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
        }

        public void SetColor(string propertyName, Color value) { color = value; }
        public Texture GetTexture(string propertyName) { return mainTexture; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { mainTextureOffset = offset; }
        public void SetTextureScale(string propertyName, Vector2 scale) { mainTextureScale = scale; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        private bool ownMesh;

        /// <summary>As in Unity, the first get makes this filter its own copy of the shared mesh
        /// (or a new empty mesh when there is none).</summary>
        public Mesh mesh
        {
            get
            {
                if (!ownMesh)
                {
                    Mesh copy = new Mesh();
                    if (sharedMesh != null)
                    {
                        copy.name = sharedMesh.name + " Instance";
                        copy.vertices = (Vector3[])sharedMesh.vertices.Clone();
                        copy.uv = (Vector2[])sharedMesh.uv.Clone();
                        copy.triangles = (int[])sharedMesh.triangles.Clone();
                    }
                    sharedMesh = copy;
                    ownMesh = true;
                }
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                ownMesh = true;
            }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        public Material sharedMaterial;
        private bool ownMaterial;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>As in Unity, the first get makes this renderer its own copy of the shared
        /// material (or a new blank one when there is none), which then is its sharedMaterial too.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    Material copy = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    copy.name = copy.name + " (Instance)";
                    sharedMaterial = copy;
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;
    }

    public class Camera : Behaviour
    {
        public float depth;
    }
}
