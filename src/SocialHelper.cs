/// <summary>
/// Static shortcuts that report a score to, or open, one fixed leaderboard through the shared
/// SocialPlay instance.
/// </summary>
public class SocialHelper
{
	public static void submitLeaderboardScore(long score)
	{
		string leaderboardId = "LEADERBOARD_ID_PLACEHOLDER";
		ElteLin.UnitySocialPlay.SocialPlay.instance.ReportScoreToLeaderboard(leaderboardId, score);
	}

	public static void showLeaderBoard()
	{
		string boardID = "LEADERBOARD_ID_PLACEHOLDER";
		ElteLin.UnitySocialPlay.SocialPlay.instance.ShowLeaderboards(boardID);
	}
}
