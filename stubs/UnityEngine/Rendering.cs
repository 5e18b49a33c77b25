// A stand-in for the Unity engine, not the engine: materials, meshes and renderers, without rendering.
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        internal Renderer owner;

        public Color color { get; set; } = new Color(1, 1, 1, 1);

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public int[] triangles { get; set; }
        public Vector2[] uv { get; set; }
        public Vector2[] uv2 { get; set; }
        public Vector3[] normals { get; set; }

        // Each vertex's normal is the normalized sum of the normals of the triangles it is in.
        public void RecalculateNormals()
        {
            var sums = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = vertices[triangles[i]], e1 = vertices[triangles[i + 1]] - a, e2 = vertices[triangles[i + 2]] - a;
                var normal = new Vector3(e1.y * e2.z - e1.z * e2.y, e1.z * e2.x - e1.x * e2.z, e1.x * e2.y - e1.y * e2.x);
                for (int j = i; j < i + 3; j++) sums[triangles[j]] = sums[triangles[j]] + normal;
            }
            normals = sums.Select(n =>
            {
                float length = System.MathF.Sqrt(n.x * n.x + n.y * n.y + n.z * n.z);
                return length > 1e-5f ? n / length : Vector3.zero;
            }).ToArray();
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class MeshCollider : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Renderer : Component
    {
        Material assigned;

        public bool enabled { get; set; } = true;

        // The first get gives this renderer its own copy, so changing it leaves other renderers alone.
        public Material material
        {
            get
            {
                if (assigned != null && assigned.owner != this)
                {
                    assigned = new Material(assigned) { owner = this, name = assigned.name + " (Instance)" };
                }
                return assigned;
            }
            set => assigned = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
