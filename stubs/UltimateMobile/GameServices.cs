// Stand-in for the Ultimate Mobile plug-in (a sign-in, leaderboard and share service): not rebuilt, a plain stand-in that logs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject holder = new GameObject(typeof(T).Name);
                    instance = holder.AddComponent<T>();
                    DontDestroyOnLoad(holder);
                }
                return instance;
            }
        }
    }
}

public class UM_GameServiceManager : SA.Common.Pattern.Singleton<UM_GameServiceManager>
{
    public static event Action OnPlayerConnected;
    public static event Action OnPlayerDisconnected;

    readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

    public bool IsConnected { get; private set; }

    /// <summary>
    /// Connect succeeds at once here and raises OnPlayerConnected before it returns, unlike the
    /// plug-in, which signs in with the platform service.
    /// </summary>
    public void Connect()
    {
        IsConnected = true;
        Debug.Log("game service connected");
        OnPlayerConnected?.Invoke();
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        bestScores[leaderboardId] = Math.Max(score, bestScores.TryGetValue(leaderboardId, out long best) ? best : 0);
        Debug.Log("score " + score + " submitted to " + leaderboardId);
    }

    public void ShowLeaderBoardUI(string leaderboardId)
    {
        Debug.Log("leaderboard " + leaderboardId + " best " + (bestScores.TryGetValue(leaderboardId, out long best) ? best : 0));
    }
}

public static class UM_ShareUtility
{
    public static void ShareMedia(string caption, string message) => Debug.Log("share " + message);
}
