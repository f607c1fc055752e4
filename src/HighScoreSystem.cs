/*
 * Opens the leaderboard screen and submits the completed-level count as a score to one fixed
 * leaderboard, using the game service manager singleton.
 */
using UnityEngine;
using SA.Common.Pattern;

public class HighScoreSystem : MonoBehaviour
{
    public void ShowLeaderBoard()
    {
        Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardUI("com.squarecube.lvl.leaderboards.scores");
    }

    public void SendScore(int completedLevelCount)
    {
        Singleton<UM_GameServiceManager>.Instance.SubmitScore("com.squarecube.lvl.leaderboards.scores",completedLevelCount);
    }
}
