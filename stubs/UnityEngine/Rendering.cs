// Stand-in for the Unity engine's rendering types: renderers, materials, meshes, sprites, line
// renderers and the camera. They hold the state the game sets on them, except line positions and
// property block colours, which nothing reads; nothing is drawn.

namespace UnityEngine
{
    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv;

        public void RecalculateBounds()
        {
        }

        public void RecalculateNormals()
        {
        }

        public void RecalculateTangents()
        {
        }
    }

    /// <summary>Nothing reads its colours back, so none are kept.</summary>
    public class MaterialPropertyBlock
    {
        public void SetColor(string name, Color value)
        {
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
        }

        public void SetPropertyBlock(MaterialPropertyBlock source)
        {
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones;
        public Transform rootBone;

        /// <summary>Copies the current mesh into the given one (no skinning: the pose is the mesh).</summary>
        public void BakeMesh(Mesh mesh)
        {
            if (sharedMesh == null)
                return;
            mesh.vertices = sharedMesh.vertices;
            mesh.triangles = sharedMesh.triangles;
            mesh.uv = sharedMesh.uv;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    /// <summary>Nothing reads its positions back, so none are kept.</summary>
    public class LineRenderer : Renderer
    {
        public void SetPosition(int index, Vector3 position)
        {
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }

    public struct RaycastHit2D
    {
    }
}
