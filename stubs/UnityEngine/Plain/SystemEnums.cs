// Stand-in for the engine's system enums (UnityEngine.SystemLanguage, NetworkReachability): the members the code names.
namespace UnityEngine
{
    /// <summary>Languages the code names.</summary>
    public enum SystemLanguage
    {
        English,
        Spanish
    }

    /// <summary>The kind of network connection available.</summary>
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }
}
