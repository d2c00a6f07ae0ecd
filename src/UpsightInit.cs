/*
 * Keeps its object across scenes; Initialize starts Upsight with debug logging, then records and
 * prepares app_start only when a network is reachable.
 */
using UnityEngine;

public class UpsightInit : MonoBehaviour {
	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	public static void Initialize() {
		Upsight.init();

		Upsight.setLoggerLevel(UpsightLoggerLevel.Debug);

		if (Application.internetReachability != NetworkReachability.NotReachable) {
			Upsight.recordMilestoneEvent("app_start", null);
			Upsight.prepareBillboard("app_start");
		}
	}
}
