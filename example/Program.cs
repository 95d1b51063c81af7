// The host's part, and no more: it puts the launch scenes' objects in the build list, runs the
// frame loop with a fixed step for a bounded game time, and prints the log and each scene loaded.
// Engine scenes are not written: a scene the game loads that is not listed here loads empty.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    const float Step = 1f / 60f;
    const float GameTime = 12f;

    public static void Main()
    {
        Application.logMessageReceived += (message, stackTrace, type) =>
        {
            Console.WriteLine(string.Format("[{0:0.00}s] {1}: {2}", Time.time, type, message));
        };
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine(string.Format("[{0:0.00}s] scene loaded: {1} (build index {2})", Time.time, scene.name, scene.buildIndex));
        };
        Engine.Reset();
        SceneManager.AddToBuild("0_0_Launch", () => new GameObject("LaunchManager").AddComponent<LaunchManager>());
        SceneManager.AddToBuild("0_0_LaunchScene", () => new GameObject("LaunchScene").AddComponent<LaunchScene>());
        SceneManager.LoadScene(0);
        Engine.Run(GameTime, Step);
        Console.WriteLine(string.Format("[{0:0.00}s] active scene: {1}", Time.time, SceneManager.GetActiveScene().name));
    }
}
