// The base of every test: a fresh data folder and engine, the example's scenes, the game's log captured,
// and a failure when the game threw. The engine is one global loop, so the tests run one at a time.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A fresh folder per test, so data one test saves never reaches the next.
    /// </summary>
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "cj-test-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter output = new StringWriter(), errors = new StringWriter();
    /// <summary>
    /// Kept so Dispose can restore the console after the test.
    /// </summary>
    readonly TextWriter oldOut = Console.Out, oldError = Console.Error;

    protected GameTest()
    {
        Console.SetOut(output);
        Console.SetError(errors);
        Engine.Reset();
        Application.persistentDataPath = dataPath;
        Time.timeScale = 1;
        // A static count that would otherwise carry over from the last test.
        EnemyController.enemyCount = 0;
        Scenes.register();
    }

    /// <summary>
    /// The engine is reset while output is still captured, so anything logged on shutdown is still
    /// checked.
    /// </summary>
    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(oldOut);
        Console.SetError(oldError);
        Directory.Delete(dataPath, true);
        // Fails a test whose assertions passed if the game logged an exception anywhere during it.
        Assert.DoesNotContain("Exception", errors.ToString());
    }

    /// <summary>What the game has logged so far.</summary>
    protected string log { get { return output.ToString(); } }

    protected _GC gc { get { return _GC.instance; } }
    protected PlayerStats stats { get { return _GC.instance.playerStatsManager._currentStats; } }
    protected LevelController level { get { return UnityEngine.Object.FindObjectOfType<LevelController>(); } }
    /// <summary>
    /// Throws while no level is loaded. Use it only after startLevel.
    /// </summary>
    protected PlayerController player { get { return level.playerScript; } }

    /// <summary>Runs n frames holding those keys.</summary>
    protected void run(int n, params KeyCode[] keys)
    {
        for (int i = 0; i < n; i++) Engine.Frame(keys);
    }

    /// <summary>Presses a key for one frame, then lets it go for a few.</summary>
    protected void press(KeyCode key, int after = 10)
    {
        // The key is held for exactly one frame, and the following frames have no keys.
        Engine.Frame(key);
        run(after);
    }

    /// <summary>Runs frames until the condition holds; fails after max frames.</summary>
    protected void runUntil(Func<bool> condition, int max = 600, params KeyCode[] keys)
    {
        // The condition is checked before each frame, so one that already holds runs none. At most
        // max frames are run.
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < max, "condition not reached in " + max + " frames");
            Engine.Frame(keys);
        }
    }

    /// <summary>Loads Init and runs until the main menu takes keys and its fade-in is over.</summary>
    protected void boot()
    {
        SceneManager.LoadSceneAsync("Init", LoadSceneMode.Additive);
        runUntil(() => _GC.instance && _GC.instance.mainMenuActive);
        // Lets the menu's fade-in finish before a level is loaded.
        run(60);
    }

    /// <summary>Quits and starts the game again on the same data folder.</summary>
    protected void restart()
    {
        // The data folder is kept, so saves survive the restart. enemyCount and timeScale are not
        // reset here.
        Engine.Reset();
        Application.persistentDataPath = dataPath;
        Scenes.register();
    }

    /// <summary>Boots, then loads that level as the menu does, and runs until it is in play.</summary>
    protected void startLevel(int index)
    {
        boot();
        // Set as the menu does before loading a level.
        gc.levelFirstLoad = true;
        gc.loadLevel(index);
        runUntil(() => level && level.gameActive);
    }

    /// <summary>Adds objects to a level's plain layout; call before the level loads.</summary>
    protected void addToLevel(int index, Action extra)
    {
        // The plain layout is built first and the extras after it, when the scene loads. Calling
        // this after the load has no effect on that level.
        Engine.AddScene("L" + index, () => { Scenes.Level("L" + index); extra(); });
    }

    /// <summary>A prefab of a placeholder with those components.</summary>
    protected static GameObject prefab(string name, params Type[] types)
    {
        return Engine.Prefab(() => Scenes.Make(name, types));
    }

    /// <summary>The text on screen of the TextMesh of that name.</summary>
    protected string text(string name)
    {
        return GameObject.Find(name).GetComponent<TextMesh>().text;
    }
}
