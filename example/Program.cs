// The engine host's loop: builds the scenes, loads Init, then runs the frames that standard input asks for.
//   N KEY...   runs N frames holding those keys (KeyCode names, e.g. "30 RightArrow Space"); N alone idles
//   show       prints every active TextMesh with a text as "name: text" ("show NAME..." only those names and their children)
//   # ...      a comment; blank lines are skipped
// Usage: dotnet run --project example -- [data folder [convention] [demo] [nosteam] [debug]] < example/play.txt
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        // The data folder is set before anything loads, since every save path is built from it on
        // use.
        if (args.Length > 0) Application.persistentDataPath = Path.GetFullPath(args[0]);
        Debug.isDebugBuild = args.Skip(1).Contains("debug");
        Scenes.register(args.Skip(1).ToArray());
        SceneManager.LoadSceneAsync("Init", LoadSceneMode.Additive);

        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            int comment = line.IndexOf('#');
            // Splitting on null separators splits on any whitespace and drops empty pieces, so "
            // 30   Space " becomes ["30", "Space"].
            string[] words = (comment < 0 ? line : line.Substring(0, comment)).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + string.Join(" ", words));
            if (words[0] == "show")
            {
                show(words.Skip(1).ToArray());
                continue;
            }
            KeyCode[] held = new KeyCode[words.Length - 1];
            bool ok = int.TryParse(words[0], out int frames);
            // Parsing stops at the first bad word; a key name must match a KeyCode member exactly,
            // case included.
            for (int i = 1; i < words.Length && ok; i++) ok = Enum.TryParse(words[i], out held[i - 1]);
            if (!ok)
            {
                Console.Error.WriteLine("Not understood (want 'N KEY...', 'show' or '# comment'): " + line);
                continue;
            }
            // A count of zero or less runs no frames, and a quit request stops the batch part way.
            for (int i = 0; i < frames && !Engine.quitRequested; i++) Engine.Frame(held);
        }
        if (Engine.quitRequested) Console.WriteLine("Quit at " + Time.time.ToString("F2") + " s");
        Console.WriteLine("Saves are in " + Application.persistentDataPath);
        return 0;
    }

    static void show(string[] names)
    {
        // An object with no parent matches only by its own name.
        foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
            if (!string.IsNullOrEmpty(text.text) && (names.Length == 0 || names.Contains(text.gameObject.name) || names.Contains(text.transform.parent?.gameObject.name)))
                Console.WriteLine("  " + text.gameObject.name + ": " + text.text.Replace("\n", " | "));
    }
}
