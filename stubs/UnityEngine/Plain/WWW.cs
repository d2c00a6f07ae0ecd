// Stand-in for the engine's web request (UnityEngine.WWW): nothing is downloaded; a request completes at once with an error.
namespace UnityEngine
{
    /// <summary>A download that is not available on this platform: done at once, progress 1, with an error.</summary>
    public class WWW : CustomYieldInstruction
    {
        WWW()
        {
        }

        public float progress => 1f;

        public string error => "not available on this platform";

        /// <summary>Never waits: yielding the request resumes at once.</summary>
        public override bool keepWaiting => false;

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            Debug.Log("WWW.LoadFromCacheOrDownload(" + url + "): not available on this platform");
            return new WWW();
        }
    }
}
