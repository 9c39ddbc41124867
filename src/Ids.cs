/*
 * Holds the leaderboard and achievement id strings in public, reassignable static fields. It maps
 * an achievement id back to a fixed index from 0 to 7 by comparing it against the current field
 * values.
 */
using UnityEngine;
public static class Ids
{
	public static string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	public static string achievement_10_stage_clear = "YOUR_ACHIEVEMENT_10_STAGE_CLEAR_ID";
	public static string achievement_50_stage_clear = "YOUR_ACHIEVEMENT_50_STAGE_CLEAR_ID";
	public static string achievement_100_stage_clear = "YOUR_ACHIEVEMENT_100_STAGE_CLEAR_ID";
	public static string achievement_1000_stage_clear = "YOUR_ACHIEVEMENT_1000_STAGE_CLEAR_ID";
	public static string achievement_mummy_zombie_100_kill = "YOUR_ACHIEVEMENT_MUMMY_ZOMBIE_100_KILL_ID";
	public static string achievement_skeleton_zombie_100_kill = "YOUR_ACHIEVEMENT_SKELETON_ZOMBIE_100_KILL_ID";
	public static string achievement_yellowcap_zombie_100_kill = "YOUR_ACHIEVEMENT_YELLOWCAP_ZOMBIE_100_KILL_ID";
	public static string achievement_redcap_zombie_100_kill = "YOUR_ACHIEVEMENT_REDCAP_ZOMBIE_100_KILL_ID";
	/// <summary>
	/// Checks the fields in declaration order and returns on the first match, so if two fields held
	/// equal strings the lower index wins. A null achId throws, since Equals is called on it.
	/// </summary>
	public static int achievement_Idx(string achId) {
		if(achId.Equals(achievement_10_stage_clear))
			return 0;
		else if(achId.Equals(achievement_50_stage_clear))
			return 1;
		else if(achId.Equals(achievement_100_stage_clear))
			return 2;
		else if(achId.Equals(achievement_1000_stage_clear))
			return 3;
		else if(achId.Equals(achievement_mummy_zombie_100_kill))
			return 4;
		else if(achId.Equals(achievement_skeleton_zombie_100_kill))
			return 5;
		else if(achId.Equals(achievement_yellowcap_zombie_100_kill))
			return 6;
		else if(achId.Equals(achievement_redcap_zombie_100_kill))
			return 7;
		// An unrecognized id also yields 0, the same as the 10-stage-clear achievement.
		return 0;
	}
}
