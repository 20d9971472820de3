/*
 * Sends Unity Analytics custom events behind one switch. Both Log overloads return without sending
 * when BuildConfig.DISABLE_ANALYTICS is set, and every other method goes through them.
 * GameStarted, GameWon and GameLost turn a BoardConfig into parameters only for games with a
 * single human. Games with more than one human send a separate event or nothing. The parameter
 * dictionaries are static and reused, so each call overwrites the earlier values before sending,
 * and GameWon and GameLost share one.
 */
using System.Collections.Generic;
using static Assets.Scripts.Game.BoardSettings;
using UnityEngine.Analytics;

public class AnalyticsManager
{
	#region Consts
	private const string playerCount = "player_count";
	private const string size = "level_type";
	private const string sizeCount = "size_and_count";
	private const string time = "game_duration";
	private const string difficulty = "difficulty";
	private const string position = "position";
	private const string round ="rounds";
	private const string humanCount = "human_count";
    #endregion

    #region Static
	/// <summary>
	/// Each dictionary is created with all its keys on first use, then refilled in place on every
	/// call instead of being reallocated.
	/// </summary>
	private static Dictionary<string, object> gStartDict;
	private static Dictionary<string, object> gEndDict;
    #endregion

    public static void Log(string eventName)
    {
		if (BuildConfig.DISABLE_ANALYTICS)
			return;
        Analytics.CustomEvent(eventName);
    }

    public static void Log(string eventName, Dictionary<string, object> dict)
    {
		if (BuildConfig.DISABLE_ANALYTICS)
			return;
        Analytics.CustomEvent(eventName, dict);
    }

    #region Analytics
		public static void GameStarted(BoardConfig config)
    {
        // Local multiplayer games send only the human count, under another event name, and never
        // touch gStartDict.
        if (config.HumanPlayersCount > 1)
        {
            Log("OfflineMultiplayerStart", new Dictionary<string, object> {{humanCount, config.HumanPlayersCount}});
        }
        else
        {
			if (gStartDict == null)
			{
                gStartDict = new Dictionary<string, object>
				{
					{playerCount, null},
					{size, null},
					{sizeCount, null},
					{position, null},
					{difficulty, null}
				};
			}

			// Position is the index of the first human in playerSettings, or 0 if there is none.
			// For example, AI, Human, AI gives 1.
			int posPlayer = 0;
			for (int i = 0; i < config.playerSettings.Count; ++i)
			{
				if (config.playerSettings[i].owner == PlayerType.Human)
				{
					posPlayer = i;
					break;
				}
			}

			gStartDict[playerCount] = config.PlayerCount;
			gStartDict[size] = config.fieldSize;
			// Difficulty is read from the first player entry, so playerSettings must not be empty.
			gStartDict[difficulty] = config.playerSettings[0].difficulty;
			gStartDict[position] = posPlayer;
			// Joins the field size text with the player count: a size whose text is Medium with 4
			// players gives Medium4.
			gStartDict[sizeCount] = (config.fieldSize.ToString() + config.PlayerCount);

			Log("GameStarted", gStartDict);
        }
    }

        internal static void GameWon(BoardConfig config, float currentTime, int turnCount)
        {
        // No end event is sent for games with more than one human.
        if (config.HumanPlayersCount > 1)
        {
            return;
        }

		if (gEndDict == null)
		{
			gEndDict = new Dictionary<string, object>
			{
				{playerCount, null},
				{size, null},
				{sizeCount, null},
				{position, null},
				{difficulty, null},
				{time, null},
				{round, null}
			};
		}

		int posPlayer = 0;
		for (int i = 0; i < config.playerSettings.Count; ++i)
		{
			if (config.playerSettings[i].owner == PlayerType.Human)
			{
				posPlayer = i;
				break;
			}
		}

		gEndDict[playerCount] = config.PlayerCount;
		gEndDict[size] = config.fieldSize;
		gEndDict[difficulty] = config.playerSettings[0].difficulty;
		gEndDict[position] = posPlayer;
		gEndDict[sizeCount] = (config.fieldSize.ToString() + config.PlayerCount);
		gEndDict[time] = currentTime;
		// Integer division: 23 turns among 4 players gives 5 rounds. Any partial round is dropped,
		// and PlayerCount must not be zero.
		gEndDict[round] = turnCount / config.PlayerCount;

		Log("GameWon", gEndDict);
    }

        internal static void GameLost(BoardConfig config, float currentTime, int turnCount)
    {
        if (config.HumanPlayersCount > 1)
        {
            return;
        }

		// Shares gEndDict with GameWon, so whichever method runs first creates it.
		if (gEndDict == null)
		{
            gEndDict = new Dictionary<string, object>
			{
				{playerCount, null},
				{size, null},
				{sizeCount, null},
				{position, null},
				{difficulty, null},
				{time, null},
				{round, null}
			};
		}

		int posPlayer = 0;
		for (int i = 0; i < config.playerSettings.Count; ++i)
		{
			if (config.playerSettings[i].owner == PlayerType.Human)
			{
				posPlayer = i;
				break;
			}
		}

		gEndDict[playerCount] = config.PlayerCount;
		gEndDict[size] = config.fieldSize;
		gEndDict[difficulty] = config.playerSettings[0].difficulty;
		gEndDict[position] = posPlayer;
		gEndDict[sizeCount] = (config.fieldSize.ToString() + config.PlayerCount);
		gEndDict[time] = currentTime;
		gEndDict[round] = turnCount / config.PlayerCount;
		Log("GameLost", gEndDict);
    }

    internal static void SaveLoad()
    {
        Log("SaveLoad"); // load or save single event
    }

    internal static void GameRestart()
    {
        Log("GbRestart");
    }

    internal static void MenuHelpClick()
    {
        Log("PauseHelpClick");
    }

    internal static void GameboardHelpClick()
    {
        Log("GbHelpClick");
    }

    internal static void ShareClick()
    {
        Log("GbShareClick");
    }

    internal static void GbRateClick()
    {
        Log("GbRateClick");
    }
    #endregion

    #region Ads
    /// <summary>
    /// The ad helpers below send fixed event names with no parameters.
    /// </summary>
    public static void FsShow()
    {
        Log("InterstitialShow");
    }

    public static void RewardStartShow()
    {
        Log("RewardedVideoStartShow");
    }

    public static void RewardComplete()
    {
        Log("RewardedVideoComplete");
    }
    #endregion

    #region Non Skip
    internal static void NonSkipVideoEnabled()
    {
        Log("NonSkipVideoEnabled");
    }

    public static void NonSkipVideoShow()
    {
        Log("NonSkipVideoShow");
    }
    #endregion
    
}
