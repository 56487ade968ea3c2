// Stand-in for UnityEngine (the Unity engine, not available here): Renderer and the renderers built on it; values are kept, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private Material[] m_Materials = new Material[0];
        // Materials this renderer copied for itself through material or materials; a clone shares them as assets.
        private readonly List<Material> m_OwnMaterials = new List<Material>();
        private ShaderProperties m_PropertyBlock;

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public bool receiveShadows { get; set; } = true;

        public int lightmapIndex { get; set; } = -1;

        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);

        public int realtimeLightmapIndex { get; set; } = -1;

        public Vector4 realtimeLightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // The first read gives this renderer its own copy of the shared material, as in Unity.
        public Material material
        {
            get { return m_Materials.Length > 0 ? OwnMaterial(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    OwnMaterial(i);
                }
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        public Bounds bounds
        {
            get
            {
                if (!GetLocalBounds(out Bounds local, out Matrix4x4 toWorld))
                {
                    // This branch covers renderers with no override here, such as TrailRenderer,
                    // LineRenderer and ParticleSystemRenderer, and gives a zero-size box at the
                    // transform position, whereas Unity measures what they draw.
                    return new Bounds(transform.position, Vector3.zero);
                }
                return GeometryUtility.TransformBounds(local, toWorld);
            }
        }

        // Seen by some enabled camera whose culling mask holds this renderer's layer.
        public bool isVisible
        {
            get
            {
                // Unity sets isVisible from what was rendered in the last frame, shadows included,
                // whereas this stub tests the current bounds against each camera's frustum when
                // read.
                if (!enabled || gameObject == null || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                Bounds b = bounds;
                foreach (Camera camera in Camera.allCameras)
                {
                    if ((camera.cullingMask & (1 << gameObject.layer)) != 0 && GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(camera), b))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void GetMaterials(List<Material> m)
        {
            m.Clear();
            m.AddRange(materials);
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null)
            {
                m_PropertyBlock = null;
                return;
            }
            m_PropertyBlock = new ShaderProperties();
            m_PropertyBlock.CopyFrom(properties.m_Properties);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.m_Properties.Clear();
            if (m_PropertyBlock != null)
            {
                dest.m_Properties.CopyFrom(m_PropertyBlock);
            }
        }

        // Bounds in the space of toWorld; false when the renderer has nothing to measure.
        internal virtual bool GetLocalBounds(out Bounds local, out Matrix4x4 toWorld)
        {
            local = default(Bounds);
            toWorld = Matrix4x4.identity;
            return false;
        }

        private Material OwnMaterial(int index)
        {
            Material m = m_Materials[index];
            if (m == null || m_OwnMaterials.Contains(m))
            {
                return m;
            }
            Material copy = new Material(m);
            copy.name = m.name + " (Instance)";
            m_Materials[index] = copy;
            m_OwnMaterials.Add(copy);
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override bool GetLocalBounds(out Bounds local, out Matrix4x4 toWorld)
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            Mesh mesh = filter != null ? filter.sharedMesh : null;
            local = mesh != null ? mesh.bounds : default(Bounds);
            toWorld = transform.localToWorldMatrix;
            return mesh != null;
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField]
        private Transform[] m_Bones = new Transform[0];

        public Mesh sharedMesh { get; set; }

        public Transform rootBone { get; set; }

        public Bounds localBounds { get; set; }

        public Transform[] bones
        {
            get { return (Transform[])m_Bones.Clone(); }
            set { m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone(); }
        }

        internal override bool GetLocalBounds(out Bounds local, out Matrix4x4 toWorld)
        {
            local = localBounds;
            toWorld = (rootBone != null ? rootBone : transform).localToWorldMatrix;
            return true;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public bool flipY { get; set; }

        public Color color { get; set; } = Color.white;

        internal override bool GetLocalBounds(out Bounds local, out Matrix4x4 toWorld)
        {
            local = sprite != null ? sprite.bounds : default(Bounds);
            toWorld = transform.localToWorldMatrix;
            return sprite != null;
        }
    }

    public class SpriteMask : Renderer
    {
        public bool isCustomRangeActive { get; set; }

        public int frontSortingOrder { get; set; }

        public int backSortingOrder { get; set; }
    }

    public class TrailRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField]
        private Vector3[] m_Positions = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;

        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        public LineTextureMode textureMode { get; set; }

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        // The gradient from startColor to endColor, as a copy.
        public Gradient colorGradient
        {
            get
            {
                // Only the alpha of startColor and endColor reaches this gradient, and its colour
                // keys stay at Gradient's defaults, whereas in Unity the gradient also carries the
                // start and end colours.
                Gradient gradient = new Gradient();
                gradient.alphaKeys = new[] { new GradientAlphaKey(startColor.a, 0f), new GradientAlphaKey(endColor.a, 1f) };
                return gradient;
            }
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        // Sets as many positions as positionCount holds.
        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        }
    }
}
