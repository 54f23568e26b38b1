using System;
/// <summary>
///   Statistics on whether or not a level was won or lost and how stuff went.
/// </summary>
[Serializable]
public class LevelStatistic {
	/// <summary>
	/// Plain public fields so Unity can serialize them.
	/// </summary>
	public string AppVersion;
	public string LevelName;
	public long Score;

	/// <summary>
	/// True when the level was won.
	/// </summary>
	public bool Success;
	/// <summary>
	/// True when lives were lost.
	/// </summary>
	public bool Retry;

	/// <summary>
	///   Initializes a new instance of the <see cref="LevelStatistic"/> class.
	/// </summary>
	private LevelStatistic() {}

	/// <summary>
	///   Initializes a new instance of the <see cref="LevelStatistic"/> class.
	/// </summary>
	/// <param name="AppVersion">App version.</param>
	/// <param name="LevelName">Name of the level.</param>
	/// <param name="Score">Score.</param>
	/// <param name="Success">If set to <c>true</c>, the level was won.</param>
	/// <param name="Retry">If set to <c>true</c>, lives were lost.</param>
	public LevelStatistic(string AppVersion, string LevelName, long Score, bool Success, bool Retry) {
		this.AppVersion = AppVersion;
		this.LevelName = LevelName;
		this.Score = Score;
		this.Success = Success;
		this.Retry = Retry;
	}
}
