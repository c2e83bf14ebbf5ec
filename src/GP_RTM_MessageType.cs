using UnityEngine;

/// <summary>
/// Real-time message delivery modes: Reliable is 0 and Unreliable is 1.
/// </summary>
public enum GP_RTM_MessageType  {
		Reliable = 0,
		Unreliable = 1	
}
