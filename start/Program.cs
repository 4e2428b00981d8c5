// The start: does the engine's part. It builds each scene's objects, runs frames of 0.02 s and
// reads commands from standard input, one a line: a button's name, escape, wait N, show.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

/// <summary>
/// Drives a console run: Main boots the engine and passes each input line to Do, which echoes it
/// and then presses a button, waits or prints the scene, running frames through Frame.
/// </summary>
public static class Game
{
    // A shared material asset: it keeps its colour across scene loads.
    static readonly Material carBody = new Material { name = "CarBody" };
    /// <summary>
    /// The last pressed button that has an onRelease; Frame calls its onClick every frame until
    /// another button is pressed, which calls onRelease first.
    /// </summary>
    static Button held;
    /// <summary>
    /// The popup line printed last, so Frame prints only when the popup opens, closes or changes
    /// its text.
    /// </summary>
    static string popup;

    public static void Main()
    {
        // The loop below ends when input runs out (ReadLine gives null) or once the game has
        // called Application.Quit.
        Boot();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null) Do(line);
    }

    /// <summary>
    /// Resets the static state so a second Boot starts clean. Engine.Boot destroys every root
    /// object, kept ones included, then loads scene 0 and wakes it. The Frame that follows runs
    /// Start and the first Update.
    /// </summary>
    public static void Boot()
    {
        // As the billing settings asset would: the one remove-ads product.
        NPSettings.Billing.Products = new[] { new BillingProduct("remove_ads") };
        held = null;
        // Matches the closed text, so a scene that opens with no popup prints nothing.
        popup = "Popup closed";
        Engine.Boot(Build);
        Frame();
    }

    public static void Do(string command)
    {
        Console.WriteLine("> " + command);
        // An empty line leaves words[0] empty, which matches no object and ends with the no-button
        // message.
        string[] words = command.Trim().Split(' ');
        if (words[0] == "show")
        {
            Show();
        }
        else if (words[0] == "escape")
        {
            // Set for one frame only, so Input.GetKeyDown(KeyCode.Escape) answers true once, as a
            // single key press.
            Engine.escape = true;
            Frame();
            Engine.escape = false;
        }
        else if (words[0] == "wait")
        {
            // Seconds are turned into frames of 0.02 s and parsed with a dot in any locale, so
            // wait 2.5 gives 125 frames. The loop stops early once the game asks to quit.
            int frames = (int)MathF.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Time.unscaledDeltaTime);
            for (int i = 0; i < frames && !Application.quitRequested; i++) Frame();
        }
        else
        {
            // Objects without a Button give null, which FirstOrDefault(b => b) skips. Vinyl names
            // both a task image under a level and a tool button, and only the tool is found. Of
            // several active buttons with one name, such as the popup's two Yes buttons, the one
            // created first wins.
            var button = Engine.objects.Where(o => o.activeInHierarchy && o.name == words[0]).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b);
            if (!button)
            {
                Console.WriteLine("No active button " + words[0]);
                return;
            }
            // A held button is released when another one is pressed.
            if (held) held.onRelease();
            // Only a button built with onRelease is held; pressing any other leaves nothing held.
            held = button.onRelease != null ? button : null;
            button.onClick();
            // One frame runs at once so the press's effects, such as a scene load or a popup, show
            // before the next command.
            Frame();
        }
    }

    static void Frame()
    {
        // Runs before the engine's frame, so a held ToolBoxButton calls ToolBoxShow once per frame
        // until it is released.
        if (held) held.onClick();
        Engine.Frame();
        // Find gives null when no active PopupCanvas exists, and the test on popups then yields
        // the closed text.
        var popups = GameObject.Find("PopupCanvas")?.GetComponent<PopUpManager>();
        string now = popups && popups.popUpCanvas.activeSelf ? $"Popup \"{popups.popUpHeadingText.text}\": {popups.popUpMessageText.text}" : "Popup closed";
        // The assignment inside the call records the new line as it is printed.
        if (now != popup) Console.WriteLine(popup = now);
    }

    static void Show()
    {
        // Alpha prints with at most two decimals: 1 as 1, 0.5 as 0.5 and 0.333 as 0.33.
        Console.WriteLine($"scene {Engine.scene}, canvas alpha {GameObject.Find("Canvas").GetComponent<CanvasGroup>().alpha:0.##}");
        foreach (var o in Engine.objects.Where(o => o.activeInHierarchy))
        {
            var text = o.GetComponent<Text>();
            var image = o.GetComponent<Image>();
            // Button wins over Text and Text over Image, so a level button, which carries all
            // three, prints as a button with its label. Objects with none of them are skipped.
            string kind = o.GetComponent<Button>() ? "button " : text ? "text " : image ? "image " : null;
            if (kind == null) continue;
            Console.WriteLine(kind + o.name + (text ? $" \"{text.text}\" {text.color}" : "") + (image?.material != null ? " " + image.material.color : "")
                + (o.transform.localPosition != default ? " at " + o.transform.localPosition : "")
                + (o.transform.eulerAngles != default ? " turned " + o.transform.eulerAngles : ""));
        }
        // GUI.drawn is cleared at the start of every engine frame, so this lists what OnGUI drew
        // in the last one.
        foreach (string drawn in GUI.drawn) Console.WriteLine("OnGUI " + drawn);
    }

    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        // The object is a child of parent, or a root when parent is null. When it is inactive,
        // everything under it is inactive too.
        var o = new GameObject(name);
        o.transform.parent = parent;
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// Makes a root object of that name carrying one new component, which takes the same name.
    /// </summary>
    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    static Text Txt(string name, Transform parent, string content = "")
    {
        var text = Obj(name, parent).AddComponent<Text>();
        text.text = content;
        return text;
    }

    static Image Img(string name, Transform parent, bool active = true, Material material = null)
    {
        var image = Obj(name, parent, active).AddComponent<Image>();
        // A material passed in is shared by reference, as the two cars share carBody.
        image.material = material;
        return image;
    }

    /// <summary>
    /// Returns the Image so callers can reach the object; giving an onRelease makes Do hold the
    /// button.
    /// </summary>
    static Image Btn(string name, Transform parent, Action onClick, Action onRelease = null)
    {
        var image = Img(name, parent);
        var button = image.gameObject.AddComponent<Button>();
        button.onClick = onClick;
        button.onRelease = onRelease;
        return image;
    }

    /// <summary>Builds the scene of that build index, with what every scene holds.</summary>
    static void Build(int index)
    {
        Add<FadeManager>("FadeManager");
        var sound = Add<AudioSource>("SoundManager").gameObject.AddComponent<SoundManager>();
        sound.ButtonClip = new AudioClip { name = "click", length = 0.3f };
        sound.StopWatch = new AudioClip { name = "stopwatch", length = 10f };
        // A fresh MusicManager is built in each scene, but once one is kept, its Awake destroys
        // later copies, so the music is not restarted.
        var music = Add<AudioSource>("MusicManager");
        music.clip = new AudioClip { name = "music", length = 120f };
        music.loop = true;
        music.gameObject.AddComponent<MusicManager>();
        var ads = Add<AdsInappManager>("AdsInAppManager");
        ads.RateUsURL = "https://example.com/rate-us";
        ads.MoreAppsURL = "https://example.com/more-games";
        ads.PrivacyPolicyURL = "https://example.com/privacy-policy";
        var promotion = Add<CrossPromotion>("CrossPromotion");
        promotion.CPIcon = Img("CrossPromotionIcon", promotion.transform, false).gameObject;

        var popups = Add<PopUpManager>("PopupCanvas");
        // The panel starts hidden, and every popup button is its child, so the buttons are active
        // only while it is open.
        var panel = Obj("Popup", popups.transform, false).transform;
        popups.popUpCanvas = panel.gameObject;
        popups.popUpHeadingText = Txt("Heading", panel);
        popups.popUpMessageText = Txt("Message", panel);
        popups.okButton = Btn("OK", panel, popups.OKPressed);
        popups.appQuitYesButton = Btn("Yes", panel, popups.quitGame);
        popups.appQuitNoButton = Btn("No", panel, popups.OKPressed);
        popups.rateYesButton = Btn("Yes", panel, popups.RatingYesPressed);
        popups.rateLaterButton = Btn("Later", panel, popups.OKPressed);
        popups.rateNeverButton = Btn("Never", panel, popups.RatingNeverPressed);

        // This CanvasGroup is the one Show reads and the one a FadeManager call can fade.
        var canvas = Add<CanvasGroup>("Canvas").transform;
        // Build indices: 0 is the main menu and 1 the level select, 2 and 3 are loading screens, 4
        // is the level, 5 is mission complete and any higher index is mission failed.
        if (index == 0)
        {
            var menu = Add<MainMenuUIManager>("MainMenuUIManager");
            menu.SettingIcon = Img("SettingIcon", canvas).gameObject;
            Btn("Play", canvas, menu.PlayButtonPressed);
            Btn("RateUs", canvas, menu.RateUsButtonPressed);
            Btn("MoreGames", canvas, menu.MoreGamesButtonPressed);
            Btn("PrivacyPolicy", canvas, menu.PrivacyPolicyButtonPressed);
            Btn("RemoveAds", canvas, menu.removeAdsClicked);
            Btn("RestorePurchases", canvas, menu.restorePurchaseClicked);
        }
        else if (index == 1)
        {
            var select = Add<LevelSelectManager>("LevelSelectManager");
            select.ButtonText = new Text[10];
            for (int i = 0; i < 10; i++)
            {
                // A copy is made on each pass. Capturing i itself would give every lambda the
                // final value 10, so each button would select level 11.
                int level = i + 1;
                select.ButtonText[i] = Btn("Level" + level, canvas, () => select.SelectButtonPressed(level)).gameObject.AddComponent<Text>();
                // ButtonText keeps the labels in level order, with index 0 for Level1.
                select.ButtonText[i].text = "Level " + level;
            }
            Btn("Back", canvas, select.BackButtonPressed);
        }
        else if (index == 2 || index == 3)
        {
            Add<Loading>("Loading");
            Txt("LoadingText", canvas, "Loading...");
        }
        else if (index == 4)
        {
            BuildLevel(canvas);
        }
        else
        {
            Txt("Result", canvas, index == 5 ? "Mission Complete" : "Mission Failed");
        }
    }

    /// <summary>
    /// Row i names the task images of level i + 1; for example, level 3 needs Tire, Vinyl and
    /// HeadLights. The names must match Tool.Task for a tool to find them.
    /// </summary>
    static readonly string[][] levelTasks =
    {
        new[] { "Recolor", "Vinyl" }, new[] { "HeadLights", "Vinyl" }, new[] { "Tire", "Vinyl", "HeadLights" },
        new[] { "Vinyl", "Tire" }, new[] { "Engine", "HeadLights" }, new[] { "Recolor", "HeadLights", "Vinyl" },
        new[] { "Engine", "Vinyl", "Tire" }, new[] { "Engine", "HeadLights" }, new[] { "Tire", "HeadLights", "Vinyl", "Engine" },
        new[] { "Engine", "HeadLights", "Recolor", "Vinyl", "Tire" },
    };

    static void BuildLevel(Transform canvas)
    {
        // Tool finds the managers through the ScriptManager name, so both sit on this one object.
        var scripts = new GameObject("ScriptManager");
        var ui = scripts.AddComponent<MainGameUIManager>();
        var level = scripts.AddComponent<LevelManager>();
        var levels = new GameObject("Levels").transform;
        for (int i = 0; i < 10; i++)
        {
            // Levels start inactive while each task image inside is active itself, which is the
            // flag Tool.ToolPressed checks before hiding a task.
            var levelObject = Obj("Level" + (i + 1), levels, false).transform;
            foreach (string task in levelTasks[i]) Img(task, levelObject);
        }

        // Both cars share carBody, so a colour put on ui.CarBody shows on each.
        level.Car = new[] { Img("Car1", canvas, true, carBody).gameObject, Img("Car2", canvas, true, carBody).gameObject };
        level.EngineImg = Img("EngineImg", canvas, false).gameObject;
        level.Arrow = Img("Arrow", canvas).gameObject;
        ui.CarBody = carBody;
        ui.TimerText = Txt("Timer", canvas);
        ui.InstructionalContainer = Btn("InstructionPanel", canvas, ui.InstructionPanelClicked).gameObject;
        ui.InstructionText = Txt("InstructionText", ui.InstructionalContainer.transform);
        ui.WorkingButton = Obj("WorkingButton", canvas);
        ui.WrongButton = Obj("WrongButton", canvas);
        ui.ProgressBarContainer = Obj("ProgressBarContainer", canvas);
        ui.Fader = Obj("Fader", canvas);
        ui.TargetIn = Obj("TargetIn", canvas).transform;
        // TargetIn and the ToolBox share a y, so they differ only in x: 458 against 708.
        ui.TargetIn.position = new Vector2(458f, -3.840027f);
        ui.ToolBox = Img("ToolBox", canvas).gameObject;
        ui.ToolBox.transform.localPosition = new Vector2(708f, -3.840027f);
        foreach (string task in new[] { "Recolor", "Vinyl", "HeadLights", "Tire", "Engine" })
        {
            // Each tool's object name and Task are the same string, so Do presses a tool by its
            // task's name.
            var tool = Img(task, ui.ToolBox.transform).gameObject.AddComponent<Tool>();
            tool.Task = task;
            tool.gameObject.AddComponent<Button>().onClick = tool.ToolPressed;
        }

        // The pause panel starts hidden, with its three buttons inside.
        ui.PauseContainer = Obj("PauseContainer", canvas, false);
        Btn("Resume", ui.PauseContainer.transform, ui.ResumeButonPressed);
        Btn("MainMenu", ui.PauseContainer.transform, ui.MainMenuButtonPressed);
        Btn("Replay", ui.PauseContainer.transform, ui.ReplayButtonPressed);
        // The ToolBoxButton is built with ToolBoxHide as its onRelease, so Do holds it until
        // another button is pressed.
        ui.screenObjects = new[]
        {
            ui.ToolBox, Btn("ToolBoxButton", canvas, ui.ToolBoxShow, ui.ToolBoxHide).gameObject,
            Btn("Pause", canvas, ui.PauseButtonPressed).gameObject, Btn("Instructions", canvas, ui.InstructionButtonPressed).gameObject,
        };
    }
}
