using System.IO;
using UnityEngine;

/// <summary>
/// Keeps one encrypted JSON file, "&lt;name&gt;.dat", in the data folder.
/// </summary>
public class DataManager
{
    private string _name;

    public DataManager(string name)
    {
        _name = name;
    }

    //Computed on every use, the data folder may change
    private string filePath()
    {
        return Path.Combine(Application.persistentDataPath, _name + ".dat");
    }

    public void Save(object data)
    {
        File.WriteAllText(filePath(), SteamIntegration.Encrypt(JsonUtility.ToJson(data)));
    }

    //Returns null when the file is missing, corrupted or tampered with
    public T Load<T>()
    {
        try
        {
            return JsonUtility.FromJson<T>(SteamIntegration.Decrypt(File.ReadAllText(filePath())));
        }
        catch
        {
            // Any read, decrypt or parse failure gives default(T), which is null for classes.
            return default(T);
        }
    }
}
