// Stand-in for the Unity engine (UnityEngine): Camera, a holder of projection settings with a simple world-to-screen mapping; nothing is rendered.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_FieldOfView = 60f;

        /// <summary>The first enabled camera on an active GameObject of the scene, or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        /// <summary>
        /// Pixel position of a world point on Screen.width x Screen.height, origin bottom-left; z is the
        /// distance in front of the camera. The stand-in camera looks along +z from its position without
        /// rotation: orthographic maps m_OrthographicSize world units to half the screen height, perspective
        /// divides by the depth with m_FieldOfView as the vertical angle.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 origin = transform.position;
            float dx = position.x - origin.x;
            float dy = position.y - origin.y;
            float depth = position.z - origin.z;

            float halfHeight;
            if (m_Orthographic)
            {
                halfHeight = m_OrthographicSize;
            }
            else
            {
                float d = Math.Abs(depth) < 1E-06f ? 1E-06f : depth;
                halfHeight = d * (float)Math.Tan(m_FieldOfView * 0.5f * Math.PI / 180.0);
            }

            float pixelsPerUnit = Screen.height * 0.5f / halfHeight;
            return new Vector3(Screen.width * 0.5f + dx * pixelsPerUnit, Screen.height * 0.5f + dy * pixelsPerUnit, depth);
        }
    }
}
