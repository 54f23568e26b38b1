/// <summary>
///   Static class to communicate with the Firebase Analytics framework.
/// </summary>
public static class FBAnalyticsManager {

	const string LEVEL_PLAYED_EVENT = "level_played";

	public static void SendLevelPlayedAnalitics(LevelStatistic stats) {
		// A level with a score of zero sends no event.
		if (stats.Score == 0)
			return;

		// Success and Retry are sent as the bool.ToString strings "True" or "False", while score
		// stays a long.
		Firebase.Analytics.FirebaseAnalytics.LogEvent(LEVEL_PLAYED_EVENT,
		    new Firebase.Analytics.Parameter("app_version", stats.AppVersion),
			new Firebase.Analytics.Parameter("level", stats.LevelName),
			new Firebase.Analytics.Parameter("success", stats.Success.ToString()),
			new Firebase.Analytics.Parameter("retry", stats.Retry.ToString()),
			new Firebase.Analytics.Parameter("score", stats.Score)
		);
	
		// The log line appears only in development builds.
		if(UnityEngine.Debug.isDebugBuild ) {
			UnityEngine.Debug.Log ("FBAnalyticsManager - SendLevelPlayedAnalitics");        
		}
	}
}
