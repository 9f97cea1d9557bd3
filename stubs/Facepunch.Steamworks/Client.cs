// A small working replacement for the Steam client library (Facepunch.Steamworks), not the real one.
// Cloud files and achievement states are plain files in <Application.persistentDataPath>/steam/remote/.
using System.IO;
using UnityEngine;

namespace Facepunch.Steamworks
{
    public static class Config
    {
        public static void ForUnity(string platform) { }
    }

    public class Client
    {
        public static Client Instance { get; private set; }

        public RemoteStorage RemoteStorage { get; } = new RemoteStorage();
        public Achievements Achievements { get; } = new Achievements();
        public Stats Stats { get; } = new Stats();

        public Client(uint appId) { Instance = this; }

        public void Update() { }

        public void Dispose()
        {
            if (Instance == this) Instance = null;
        }

        // Read each time: the host and tests may move persistentDataPath.
        internal static string Folder()
        {
            return Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "steam", "remote")).FullName;
        }

        internal static string PathOf(string name) { return Path.Combine(Folder(), name); }
    }

    public class Stats
    {
        public bool StoreStats() { return true; }
    }
}
