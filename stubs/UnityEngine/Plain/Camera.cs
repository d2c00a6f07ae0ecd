// Stand-in for the engine's camera (UnityEngine.Camera): holds size and aspect; WorldToViewportPoint does the orthographic arithmetic.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A camera. Renders nothing; converts world points to viewport (0..1) space for an orthographic view
    /// centred on the camera's position (rotation ignored).
    /// </summary>
    public class Camera : Behaviour
    {
        [SerializeField] private bool m_Orthographic = true;
        [SerializeField] private float m_OrthographicSize = 5f;

        [NonSerialized] float aspectOverride = -1f;

        /// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera (active objects only).</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (!camera.enabled)
                    {
                        continue;
                    }
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                    if (first == null)
                    {
                        first = camera;
                    }
                }
                return first;
            }
        }

        /// <summary>Half the view height in world units.</summary>
        public float orthographicSize
        {
            get => m_OrthographicSize;
            set => m_OrthographicSize = value;
        }

        /// <summary>Width over height: the screen's, unless set.</summary>
        public float aspect
        {
            get => aspectOverride > 0f ? aspectOverride : (float)Screen.width / Screen.height;
            set => aspectOverride = value;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float height = 2f * m_OrthographicSize;
            float width = height * aspect;
            return new Vector3((position.x - eye.x) / width + 0.5f, (position.y - eye.y) / height + 0.5f, position.z - eye.z);
        }
    }
}
