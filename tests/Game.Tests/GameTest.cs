/*
 * Base for the game tests, with helpers that feed input or press buttons and then step the engine
 * so their effects can be read. The assembly attribute turns off parallel runs because the engine,
 * the prefs and the data-directory variable are shared process-wide.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean world: no objects, empty PlayerPrefs in a temporary data folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        // A new GUID per test keeps saved data apart between tests. The seed of 1 makes random
        // choices repeat from run to run.
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Engine.Exceptions.Clear();
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        Engine.Reset();
    }

    /// <summary>
    /// Builds the game as the host does and runs its first frames.
    /// </summary>
    protected static void StartGame()
    {
        GameScene.Build();
        Engine.Run(5);
    }

    protected static void Tap(float x = 320f, float y = 300f)
    {
        // The touch is down for one frame and released on the next, so input handling sees both a
        // press and a release.
        int id = Input.AddTouch(new Vector2(x, y));
        Engine.Step();
        Input.EndTouch(id);
        Engine.Step();
    }

    protected static void Click(string name)
    {
        // Only an interactable button with that name is pressed, followed by one frame. Throwing
        // when none is found makes a hidden or disabled button fail the test.
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (button.gameObject.name == name && button.interactable)
            {
                button.onClick.Invoke();
                Engine.Step();
                return;
            }
        }
        throw new InvalidOperationException("no active button " + name);
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    protected static BaseMenu OpenMenu
    {
        get { return Find<MenuManager>().CurrentMenu; }
    }

    protected static void NoErrors()
    {
        Assert.Empty(Engine.Exceptions);
    }
}
