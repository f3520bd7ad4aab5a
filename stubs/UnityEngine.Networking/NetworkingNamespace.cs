// Stand-in for UnityEngine.Networking: the scripts only import the namespace, so it holds this one marker type.
namespace UnityEngine.Networking
{
    /// <summary>Lets <c>using UnityEngine.Networking;</c> resolve; nothing in the namespace is called.</summary>
    public static class NetworkingNamespace
    {
    }
}
