using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is static, as Unity's engine is, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does and plays it with the host's taps, clicks and waits.</summary>
static class Play
{
    public static readonly List<string> Log = new List<string>();

    public static void Load(string prefsPath = null)
    {
        Scene.Build(prefsPath);
        Log.Clear();
        Application.logMessageReceived += (message, stackTrace, type) => Log.Add(message);
        Engine.Frame();
    }

    /// <summary>Accepts the agreement and chooses a starter; before runs after the scene is built,
    /// ahead of every Start.</summary>
    public static GameObject NewPlayer(string pet = "Kitty", string prefsPath = null, System.Action before = null)
    {
        Scene.Build(prefsPath);
        Log.Clear();
        Application.logMessageReceived += (message, stackTrace, type) => Log.Add(message);
        before?.Invoke();
        Engine.Frame();
        Host.Tap(0, 0);
        Assert.True(Host.Click("Accept"));
        Host.Tap(0, 0);
        Assert.True(Host.Click("Choose" + pet));
        return Pet(pet);
    }

    public static bool Achieved(string key) => AchievementsManager.i.achievementList[AchievementsManager.i.findAchievementIndex(key)].isDone;

    public static GameObject Pet(string name) => GameObject.FindGameObjectsWithTag("Characters").First(p => p.name == name + "(Clone)");

    public static void TapOn(GameObject target) => Host.Tap(target.transform.position.x, target.transform.position.y);

    /// <summary>A new player taps the starter and starts jumping; returns the climbing pet once it
    /// stands on the ground.</summary>
    public static GameObject Climb()
    {
        TapOn(NewPlayer());
        Assert.True(Host.Click("StartJumping"));
        Host.Wait(1);
        return PlayAreaManager.i.curSquadLeader;
    }

    public static GameObject Spawn(GameObject prefab, float x, float y) => Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);

    public static GameObject Prefab(string name) => PlayAreaManager.i.floors.SelectMany(f => f.floorObject.GetComponent<FloorScript>().spawnPoints)
        .SelectMany(p => p.spawnPointContent).Select(c => c.objectToSpawn).First(o => o.name == name);

    public static string TempPrefs() => Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
}
