/*
 * Where a leaderboard listing starts; TopScores is 1, PlayerCentered 2.
 */
namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardStart
	{
		TopScores = 1,
		PlayerCentered
	}
}
