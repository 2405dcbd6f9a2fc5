public class SocialHelper
{
	public static void submitLeaderboardScore(long score)
	{
		string leaderboardId = string.Empty;
		leaderboardId = "LEADERBOARD_ID_PLACEHOLDER";
		ElteLin.UnitySocialPlay.SocialPlay.instance.ReportScoreToLeaderboard(leaderboardId, score);
	}

	public static void showLeaderBoard()
	{
		string boardID = string.Empty;
		boardID = "LEADERBOARD_ID_PLACEHOLDER";
		ElteLin.UnitySocialPlay.SocialPlay.instance.ShowLeaderboards(boardID);
	}
}
