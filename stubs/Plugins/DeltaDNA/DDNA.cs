// Stand-in for the DeltaDNA analytics SDK (DeltaDNA): starting the SDK and recording events, each
// written to the log. Nothing is sent anywhere.
using System.Linq;
using UnityEngine;

namespace DeltaDNA
{
    /// <summary>The SDK singleton.</summary>
    public class DDNA
    {
        private static readonly DDNA instance = new DDNA();

        private DDNA()
        {
        }

        public static DDNA Instance
        {
            get { return instance; }
        }

        /// <summary>Starts the SDK with the project's analytics settings (logged).</summary>
        public void StartSDK()
        {
            Debug.Log("[DeltaDNA] StartSDK");
        }

        /// <summary>Writes the event and its parameters to the log.</summary>
        public void RecordEvent(GameEvent gameEvent)
        {
            string parameters = string.Join(", ", gameEvent.Parameters.Select(p => p.Key + "=" + p.Value));
            Debug.Log("[DeltaDNA] RecordEvent " + gameEvent.Name + " {" + parameters + "}");
        }
    }
}
