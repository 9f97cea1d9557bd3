/*
 * Keeps one recording string per level key in memory and persists the whole set through a
 * DataManager named "ghostRecordings". Awake must be called before Start, because Start loads
 * through the DataManager that Awake creates. RemoveRecording changes only the dictionary until
 * UpdateRecordings writes it back, while clearRecordings also saves at once.
 */
using System.Collections.Generic;

public class GhostRecordingManager
{
    private DataManager _dataManager;
    public Dictionary<string, string> _ghostRecordings;

    public void Awake()
    {
        _dataManager = new DataManager("ghostRecordings");
        _ghostRecordings = new Dictionary<string, string>();
    }

    public void Start()
    {
        GhostRecordingList saved = _dataManager.Load<GhostRecordingList>();
        if (saved == null || saved.Levels == null || saved.Recordings == null)
        {
            return;
        }
        // The two lists are paired by index, and the loop stops at the shorter one, so an
        // unmatched extra level or recording is dropped. If a level name repeats, the later
        // recording wins.
        for (int i = 0; i < saved.Levels.Count && i < saved.Recordings.Count; i++)
        {
            _ghostRecordings[saved.Levels[i]] = saved.Recordings[i];
        }
    }

    public void UpdateRecordings()
    {
        GhostRecordingList toSave = new GhostRecordingList();
        foreach (KeyValuePair<string, string> entry in _ghostRecordings)
        {
            toSave.Levels.Add(entry.Key);
            toSave.Recordings.Add(entry.Value);
        }
        _dataManager.Save(toSave);
    }

    public void RemoveRecording(int level)
    {
        _ghostRecordings.Remove(level.ToString());
    }

    public void clearRecordings()
    {
        _ghostRecordings.Clear();
        UpdateRecordings();
    }

    //JsonUtility can't hold a Dictionary, so it is saved as two lists
    [System.Serializable]
    private class GhostRecordingList
    {
        public List<string> Levels = new List<string>();
        public List<string> Recordings = new List<string>();
    }
}
