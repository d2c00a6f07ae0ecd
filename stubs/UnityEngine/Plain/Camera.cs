// Stand-in for the engine's camera (UnityEngine.Camera): holds size and aspect; point conversions do the orthographic arithmetic.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A camera. Renders nothing; converts points between world, viewport (0..1) and screen (pixels of
    /// <see cref="Screen"/>) space for an orthographic view centred on the camera's position (rotation ignored).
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

        public bool orthographic
        {
            get => m_Orthographic;
            set => m_Orthographic = value;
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

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float height = 2f * m_OrthographicSize;
            float width = height * aspect;
            return new Vector3(eye.x + (position.x - 0.5f) * width, eye.y + (position.y - 0.5f) * height, eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }
    }
}
