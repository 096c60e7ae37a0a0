// The Unity player's part, as a console host: builds the game with GameScene, then runs frames and
// reads commands from standard input, one a line, until the input ends.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // With the invariant culture, float.Parse and the numbers PrintScreen formats always use a
        // dot as the decimal separator, whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The bound i + 1 < args.Length ignores a trailing "--seed" that has no value after it. If
        // the flag appears more than once, the last one wins.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--seed")
            {
                UnityEngine.Random.InitState(int.Parse(args[i + 1]));
            }
        }

        GameScene.Build();
        // One frame runs before any input is read, so the built scene has already updated once
        // when the first command arrives.
        Engine.Step();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Dropping empty entries lets words be separated by several spaces. Blank lines and
            // lines starting with "#" are skipped without being echoed.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "frames":
                    Engine.Run(int.Parse(words[1]));
                    break;
                case "tap":
                    // A tap is a touch held for exactly one frame, followed by one more frame so
                    // the release is processed.
                    int tap = Input.AddTouch(new Vector2(float.Parse(words[1]), float.Parse(words[2])));
                    Engine.Step();
                    Input.EndTouch(tap);
                    Engine.Step();
                    break;
                case "hold":
                    // "left" holds at a quarter of the screen width and any other word at three
                    // quarters, at half the height. On an 800-wide screen, that is x 200 or x 600.
                    float x = words[1] == "left" ? Screen.width * 0.25f : Screen.width * 0.75f;
                    int hold = Input.AddTouch(new Vector2(x, Screen.height * 0.5f));
                    Engine.Run(int.Parse(words[2]));
                    Input.EndTouch(hold);
                    Engine.Step();
                    break;
                case "click":
                    Click(words[1]);
                    Engine.Step();
                    break;
                case "screen":
                    PrintScreen();
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        Engine.Quit();
    }

    private static void Click(string name)
    {
        // Only the first interactable match, in the order FindObjectsOfType returns, is clicked.
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            // A name, or the end of a path ("Monkey/CharacterButton") where names repeat.
            if ((button.gameObject.name == name || Path(button.transform).EndsWith("/" + name)) && button.interactable)
            {
                // Invoking onClick calls the listeners directly, without any pointer event.
                button.onClick.Invoke();
                return;
            }
        }
        Console.WriteLine("no active button called " + name);
    }

    private static void PrintScreen()
    {
        // FindObjectsOfType returns only active objects by default, so menus hidden by Close are
        // not listed as popups.
        MenuManager menus = UnityEngine.Object.FindObjectOfType<MenuManager>();
        Console.WriteLine("menu: " + (menus.CurrentMenu != null ? menus.CurrentMenu.name : "none"));
        foreach (BaseMenu menu in UnityEngine.Object.FindObjectsOfType<BaseMenu>())
        {
            if (menu != menus.CurrentMenu)
            {
                Console.WriteLine("popup: " + menu.name);
            }
        }
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (!string.IsNullOrEmpty(text.text) && !OffScreen(text.transform))
            {
                // Newlines become " | " so that each text stays on one output line.
                Console.WriteLine(Path(text.transform) + ": " + text.text.Replace("\n", " | "));
            }
        }
        PlayerController player = UnityEngine.Object.FindObjectOfType<PlayerController>();
        Vector3 pos = player.transform.position;
        Console.WriteLine(string.Format("player: ({0:0.00}, {1:0.00})  score: {2}  coins: {3}  gems: {4}  distance: {5:0}",
            pos.x, pos.y, ScoreManager.Score, GamePrefs.Coins, GamePrefs.Gems, GameController.DistanceInCurrentGame));
        foreach (PowerupTimer timer in UnityEngine.Object.FindObjectsOfType<PowerupTimer>())
        {
            Console.WriteLine("power-up timer: " + timer.Type);
        }
        foreach (CarouselDisplay carousel in UnityEngine.Object.FindObjectsOfType<CarouselDisplay>())
        {
            Console.Write("carousel:");
            // Only active items are listed, the same ones the carousel counts when it scrolls.
            for (int i = 0; i < carousel.itemContainerRectTransform.childCount; i++)
            {
                Transform item = carousel.itemContainerRectTransform.GetChild(i);
                if (item.gameObject.activeSelf)
                {
                    Console.Write(" " + item.name);
                }
            }
            Console.WriteLine(string.Format("  (at {0:0.00})", carousel.scrollRect.horizontalNormalizedPosition));
        }
        if (GamePrefs.tutorialActive)
        {
            Console.WriteLine("tutorial: " + player.currentTutorialstate);
        }
    }

    /// <summary>
    /// The notification panel is on screen only while its animation runs.
    /// </summary>
    private static bool OffScreen(Transform t)
    {
        // The walk starts at the transform itself and goes up to the root. The nearest
        // Notification decides through its Animator's IsRunning flag, and a text with no
        // Notification above it counts as on screen.
        for (; t != null; t = t.parent)
        {
            if (t.GetComponent<Notification>() != null)
            {
                return !t.GetComponent<Animator>().GetBool("IsRunning");
            }
        }
        return false;
    }

    private static string Path(Transform t)
    {
        // The path is built from the root down, for example "Canvas/Monkey/CharacterButton".
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
