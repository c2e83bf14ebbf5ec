/*
 * Leaderboard collection scope: the global board or friends only.
 */
using UnityEngine;

public enum GPCollectionType  {      

	GLOBAL = 0, 
	FRIENDS = 1
}
