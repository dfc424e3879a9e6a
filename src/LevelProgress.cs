using System.Globalization;
using RetroRatRace.GameWorld.Entities.ResultsIntermission;

/// <summary>
/// The player's progress per map (by storage location and map name): medal, best and first time,
/// and counters; kept in the loaded save profile's settings store, so each profile has its own.
/// </summary>
internal class LevelProgress
{
    private static LevelProgress instance = null;
    public static LevelProgress Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelProgress();
            }

            return instance;
        }
    }

    private LevelProgress() { }

    private static ImageSource Store
    {
        get { return SessionRunner.Instance.ProfileSettings; }
    }

    private static string Key(LevelMap.MapStorageLocations location, string mapName, string name)
    {
        return ((int)location).ToString() + "/" + mapName.ToUpperInvariant() + "/" + name;
    }

    private int Get(LevelMap.MapStorageLocations location, string mapName, string name)
    {
        return Store.GetInt(Key(location, mapName, name), 0);
    }

    private void Increment(LevelMap.MapStorageLocations location, string mapName, string name)
    {
        Store.SetValue(Key(location, mapName, name), Get(location, mapName, name) + 1, true);
    }

    private float GetTime(LevelMap.MapStorageLocations location, string mapName, string name)
    {
        return float.Parse(Store.GetString(Key(location, mapName, name), "0"), CultureInfo.InvariantCulture);
    }

    private void SetTime(LevelMap.MapStorageLocations location, string mapName, string name, float time)
    {
        Store.SetValue(Key(location, mapName, name), time.ToString("R", CultureInfo.InvariantCulture), true);
    }

    public Medal GetMedal(LevelMap.MapStorageLocations location, string mapName)
    {
        return (Medal)Get(location, mapName, "medal");
    }

    /// <summary>Keeps the better of the medal held and the one given.</summary>
    public void SetMedal(LevelMap.MapStorageLocations location, string mapName, Medal medal)
    {
        if (medal > GetMedal(location, mapName))
        {
            Store.SetValue(Key(location, mapName, "medal"), (int)medal, true);
        }
    }

    public float GetBestTime(LevelMap.MapStorageLocations location, string mapName)
    {
        return GetTime(location, mapName, "best");
    }

    public void SetBestTime(LevelMap.MapStorageLocations location, string mapName, float time)
    {
        SetTime(location, mapName, "best", time);
    }

    /// <summary>Keeps the time of the first finish of the map; any finish unlocks the steering hints' removal.</summary>
    public void RecordFirstTime(LevelMap.MapStorageLocations location, string mapName, float time)
    {
        if (GetTime(location, mapName, "first") == 0f)
        {
            SetTime(location, mapName, "first", time);
        }
        Store.SetValue("unlock", 1, true);
    }

    public void IncrementPlayCount(LevelMap.MapStorageLocations location, string mapName)
    {
        Increment(location, mapName, "plays");
    }

    public void IncrementRestartCount(LevelMap.MapStorageLocations location, string mapName)
    {
        Increment(location, mapName, "restarts");
    }

    public void IncrementCrashCount(LevelMap.MapStorageLocations location, string mapName)
    {
        Increment(location, mapName, "crashes");
    }

    public void IncrementGoldCount(LevelMap.MapStorageLocations location, string mapName)
    {
        Increment(location, mapName, "gold");
    }

    public void IncrementSilverCount(LevelMap.MapStorageLocations location, string mapName)
    {
        Increment(location, mapName, "silver");
    }

    public void IncrementBronzeCount(LevelMap.MapStorageLocations location, string mapName)
    {
        Increment(location, mapName, "bronze");
    }

    public void IncrementNoMedalCount(LevelMap.MapStorageLocations location, string mapName)
    {
        Increment(location, mapName, "nomedal");
    }

    /// <summary>The player has finished a map: the start hints are no longer shown.</summary>
    public bool HasFinishedMap
    {
        get { return Store.GetInt("unlock", 0) != 0; }
    }

    /// <summary>The player has restarted from the in-game menu: the restart hint is no longer shown.</summary>
    public bool HasRestarted
    {
        get { return Store.GetInt("bonus", 0) != 0; }
        set { Store.SetValue("bonus", value ? 1 : 0, true); }
    }

    /// <summary>Set at random by the results fireworks: the next ones have a wandering rocket.</summary>
    public bool NextFlyoverWanders
    {
        get { return Store.GetInt("extra", 0) != 0; }
        set { Store.SetValue("extra", value ? 1 : 0, true); }
    }
}
