// Plain stand-in for the Umeng analytics SDK (Umeng.Analytics, Umeng.GA): sends nothing, writes each
// event to the player log instead.
using System.Collections.Generic;

namespace Umeng
{
	public class Analytics
	{
		protected static void Log(string line) { UnityEngine.Debug.Log("umeng: " + line); }

		public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Log("start key=" + appKey + " channel=" + channelId); }

		public static void Event(string eventId) { Log("event " + eventId); }

		public static void Event(string eventId, Dictionary<string, string> attributes)
		{
			string line = "event " + eventId;
			foreach (var a in attributes) line += " " + a.Key + "=" + a.Value;
			Log(line);
		}

		public static void onPause() { Log("pause"); }
		public static void onResume() { Log("resume"); }
		public static void onKillProcess() { Log("kill process"); }
	}

	/// <summary>The game-analytics part: levels started, finished and failed.</summary>
	public class GA : Analytics
	{
		public static void StartLevel(string level) { Log("start level " + level); }
		public static void FinishLevel(string level) { Log("finish level " + level); }
		public static void FailLevel(string level) { Log("fail level " + level); }
	}
}
