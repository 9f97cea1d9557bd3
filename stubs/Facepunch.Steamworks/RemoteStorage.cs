// A small working replacement for the Steam client library (Facepunch.Steamworks), not the real one.
using System.IO;

namespace Facepunch.Steamworks
{
    public class RemoteStorage
    {
        public bool FileExists(string name) { return File.Exists(Client.PathOf(name)); }

        public string ReadString(string name)
        {
            string path = Client.PathOf(name);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public bool WriteString(string name, string text)
        {
            File.WriteAllText(Client.PathOf(name), text);
            return true;
        }

        public RemoteFile CreateFile(string name)
        {
            WriteString(name, string.Empty);
            return new RemoteFile(name);
        }
    }

    public class RemoteFile
    {
        public string FileName { get; }

        public RemoteFile(string name) { FileName = name; }
    }
}
