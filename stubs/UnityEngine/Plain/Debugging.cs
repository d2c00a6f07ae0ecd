// Stand-in for the engine's editor drawing (UnityEngine.Gizmos, GUILayout): called from OnDrawGizmos/OnGUI, which never run here; draws nothing.
namespace UnityEngine
{
    /// <summary>Scene-view gizmo drawing: does nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    /// <summary>Immediate-mode GUI layout: draws nothing.</summary>
    public static class GUILayout
    {
        public static void Label(string text)
        {
        }
    }
}
