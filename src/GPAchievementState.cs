using UnityEngine;

/// <summary>
/// Achievement visibility states: unlocked, revealed or hidden.
/// </summary>
public enum GPAchievementState  {

	STATE_UNLOCKED = 0, 
	STATE_REVEALED = 1, 
	STATE_HIDDEN = 2
	
}
