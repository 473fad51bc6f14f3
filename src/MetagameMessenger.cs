/*
 * Forwards an event name and its starter to the most recently triggered checkpoint master. With no
 * triggered checkpoint, the event is dropped and only a warning is logged.
 */
using UnityEngine;

public static class MetagameMessenger {

	public static void RegisterEvent(string event_name, string event_starter){
		GenericCheckpointMasterScript last_checkpoint = CheckpointManagerScript.GetLastCheckpointMasterScript ();
		if (last_checkpoint != null) {
			last_checkpoint.RegisterMetaEvent (event_name, event_starter);
		} else {
			Debug.LogWarning("No last checkpoint triggered");
		}
	}
}
