// Plain stand-in for the Google Play games services plug-in (GooglePlayConnection,
// GooglePlayManager, GPConnectionState, Singletone<T>): no sign-in service is reached. connect signs
// in at once; submitScore keeps the best score per board and prints it; showLeaderBoardsUI prints the
// boards.
using System;
using System.Collections.Generic;

public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTED
}

public class Singletone<T> where T : new()
{
    private static T sInstance;

    public static T instance
    {
        get
        {
            if (sInstance == null)
                sInstance = new T();
            return sInstance;
        }
    }
}

public class GooglePlayConnection
{
    public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

    public void connect()
    {
        state = GPConnectionState.STATE_CONNECTED;
        Console.WriteLine("google play: connected");
    }
}

public class GooglePlayManager
{
    private SortedDictionary<string, int> mBest = new SortedDictionary<string, int>();

    public void submitScore(string __leaderboardId, int __score)
    {
        if (!mBest.ContainsKey(__leaderboardId) || mBest[__leaderboardId] < __score)
            mBest[__leaderboardId] = __score;
        Console.WriteLine("google play: submitted " + __score + " to " + __leaderboardId + " (best " + mBest[__leaderboardId] + ")");
    }

    public void showLeaderBoardsUI()
    {
        Console.WriteLine("google play: leaderboards" + (mBest.Count == 0 ? " (no scores)" : ""));
        foreach (KeyValuePair<string, int> lBoard in mBest)
            Console.WriteLine("  " + lBoard.Key + ": " + lBoard.Value);
    }
}
