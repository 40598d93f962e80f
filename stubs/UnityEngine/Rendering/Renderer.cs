// Stand-in for the Unity engine (UnityEngine): Renderer, MeshRenderer and TrailRenderer as plain holders (material state, visibility); nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>
        /// Seen by a camera: the renderer is enabled, its GameObject active in the hierarchy and an
        /// enabled camera is in the scene (there is no view frustum in the stand-in).
        /// </summary>
        public bool isVisible
        {
            get
            {
                if (!m_Enabled || gameObject == null || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                return Camera.main != null;
            }
        }

        /// <summary>The material as assigned (an asset, possibly shared by many renderers).</summary>
        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        /// <summary>
        /// This renderer's own material: on first access (and whenever the assigned material is not one
        /// this renderer made) the shared material is copied into a new material of the same name, which
        /// is assigned and returned from then on. Setting it assigns the material as is.
        /// </summary>
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    return null;
                }
                if (!ReferenceEquals(m_Material.m_InstanceOwner, this))
                {
                    Material instance = new Material(m_Material);
                    instance.m_InstanceOwner = this;
                    m_Material = instance;
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>Removes every point of the trail (the stand-in draws none).</summary>
        public void Clear()
        {
        }
    }
}
