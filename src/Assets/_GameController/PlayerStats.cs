/// <summary>
/// One serializable record of progress counters, a speedrun total and several text fields, where
/// the text fields start as empty strings rather than null in a fresh record.
/// </summary>
[System.Serializable]
public class PlayerStats
{
    public int MaxLevel;
    public int CurrentLevel;
    public int DeathTotal;
    public int RotationTotal;
    public string VersionNumber = string.Empty;
    public string Collectibles = string.Empty;
    public string LevelTimes = string.Empty;
    public string LevelRotations = string.Empty;
    public string LevelTimesMedal = string.Empty;
    public string LevelRotationsMedal = string.Empty;
    public string SpeedrunTimes = string.Empty;
    public float SpeedrunTotal;
}
