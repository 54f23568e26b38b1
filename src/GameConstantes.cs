/// <summary>
/// Holds shared gameplay tuning values, an interval for ads, a game identifier and the ordered list
/// of level scene names.
/// </summary>
public static class GameConstantes 
{
    public const float SQR_MINIMUM_VELOCITY = 0.1f;

    public const float MINIMUM_ROTATION_FOR_AWAKE = 2f;

    public const float MAXIMUM_VELOCITY = 30f;

    public const int MAXIMUM_DUST = 100;
    
    public const int SECONDS_BETWEEN_ADS = 360;

    public const string GAME_ID = "YOUR_GAME_ID";

    public const int MAX_FIRE_SOUNDS = 5;


    /// <summary>
    /// Runs S01 to S24 under W01, then S01 to S24 under W02, for 48 names in all. Each name is a
    /// fixed string, so renaming a scene means changing it here.
    /// </summary>
    public static readonly string[] Levels =
        {
            "Level_W01_S01",
            "Level_W01_S02",
            "Level_W01_S03",
            "Level_W01_S04",
            "Level_W01_S05",
            "Level_W01_S06",
            "Level_W01_S07",
            "Level_W01_S08",
            "Level_W01_S09",
            "Level_W01_S10",
            "Level_W01_S11",
            "Level_W01_S12",
            "Level_W01_S13",
            "Level_W01_S14",
            "Level_W01_S15",
            "Level_W01_S16",
            "Level_W01_S17",
            "Level_W01_S18",
            "Level_W01_S19",
            "Level_W01_S20",
            "Level_W01_S21",
            "Level_W01_S22",
            "Level_W01_S23",
            "Level_W01_S24",
            "Level_W02_S01",
            "Level_W02_S02",
            "Level_W02_S03",
            "Level_W02_S04",
            "Level_W02_S05",
            "Level_W02_S06",
            "Level_W02_S07",
            "Level_W02_S08",
            "Level_W02_S09",
            "Level_W02_S10",
            "Level_W02_S11",
            "Level_W02_S12",
            "Level_W02_S13",
            "Level_W02_S14",
            "Level_W02_S15",
            "Level_W02_S16",
            "Level_W02_S17",
            "Level_W02_S18",
            "Level_W02_S19",
            "Level_W02_S20",
            "Level_W02_S21",
            "Level_W02_S22",
            "Level_W02_S23",
            "Level_W02_S24"
        };
}
