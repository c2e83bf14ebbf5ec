using UnityEngine;

/// <summary>
/// Achievement kinds: standard, or incremental for progress built up in steps.
/// </summary>
public enum GPAchievementType  {

	TYPE_STANDARD = 0,
	TYPE_INCREMENTAL = 1
}
