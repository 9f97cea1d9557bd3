// A small working replacement for the Steam client library (Facepunch.Steamworks), not the real one.
// Each known achievement is a file "<id>.achievement" holding "1" (unlocked) or "0".
using System.IO;
using System.Linq;

namespace Facepunch.Steamworks
{
    public class Achievements
    {
        const string Ext = ".achievement";

        public bool Trigger(string id) { return Set(id, "1"); }

        public bool Reset(string id) { return Set(id, "0"); }

        public Achievement[] All
        {
            get
            {
                return Directory.GetFiles(Client.Folder(), "*" + Ext)
                    .OrderBy(f => f, System.StringComparer.Ordinal)
                    .Select(f => new Achievement(Path.GetFileNameWithoutExtension(f), File.ReadAllText(f) == "1"))
                    .ToArray();
            }
        }

        static bool Set(string id, string state)
        {
            // Steam rejects an undefined id; this stub writes it and returns true.
            File.WriteAllText(Client.PathOf(id + Ext), state);
            return true;
        }
    }

    public class Achievement
    {
        public string Id { get; }
        public bool State { get; }

        public Achievement(string id, bool state) { Id = id; State = state; }
    }
}
