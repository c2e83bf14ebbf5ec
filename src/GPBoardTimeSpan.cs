/*
 * Leaderboard time spans, declared from ALL_TIME (2) down to TODAY (0).
 */
using UnityEngine;

public enum GPBoardTimeSpan  {
	
	ALL_TIME  = 2,
	WEEK = 1,
	TODAY = 0
	
}
