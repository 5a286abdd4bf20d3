// The start: plays Unity's part. It builds the splash and menu scenes as their scene files would, runs the frames,
// and turns each typed line into the event that Unity would deliver (see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Lanredor;
using Lanredor.MenuScene;
using Lanredor.Network;
using Lanredor.WorldData;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Every object made through Make, keyed by its name; a second object with the same name
    /// replaces the entry. Splash clears the table but BuildMenu does not, so the splash scene's
    /// entries stay next to the menu's, and Screen lists them in the order they were added.
    /// </summary>
    public static readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
    /// <summary>
    /// The root that parentless objects hang under. Each scene root starts inactive, so the
    /// components added to it are not woken until all their fields are set.
    /// </summary>
    static GameObject scene;

    /// <summary>
    /// The static constructor runs once per process, so repeated Start calls never subscribe twice.
    /// The menu is built when a load of build index 1 completes.
    /// </summary>
    static Game() => SceneManager.sceneLoaded += (loaded, mode) => { if (loaded.buildIndex == 1) BuildMenu(); };

    static void Main(string[] args)
    {
        Start(args.Length > 0 ? args : new[] { "127.0.0.1" });
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()?.Trim()) != null && line != "quit")
        {
            // Methods reached through SendMessage run by reflection, which wraps their exceptions,
            // so the inner exception's message is the one printed.
            try { Command(line); }
            catch (Exception e) { Console.WriteLine((e.InnerException ?? e).Message); }
            // Lets the coroutines that the command started run out before the screen is printed.
            Settle();
            Console.WriteLine(Screen());
        }
        Application.Quit();
    }

    // The splash scene, then frames until the menu scene is up and settled.
    public static void Start(string[] pingIps)
    {
        Splash(pingIps);
        PlayerLoop.Frame();
        objects["SplashLoader"].GetComponent<SplashLoader>().LoadNextScene(); // the end of the splash animation
        // The scene load takes several frames to finish. 600 frames are ten seconds of loop time
        // at 60 frames a second, and the loop stops as soon as BuildMenu has made Rate Us.
        for (var frame = 0; frame < 600 && !objects.ContainsKey("Rate Us"); frame++) PlayerLoop.Frame();
        Settle();
    }

    public static void Splash(string[] pingIps)
    {
        Application.identifier = "com.lanredor.program";
        // The data path is built from the identifier set just above; ??= keeps a path that a
        // caller has already set, as the tests do.
        Application.persistentDataPath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Application.identifier);
        // Only the name table is emptied; objects from a previous run are not destroyed here.
        objects.Clear();
        scene = new GameObject("Splash");
        scene.SetActive(false);
        Add<SplashLoader>("SplashLoader");
        Add<LogCollector>("LogCollector");
        var sounds = Add<SoundManager>("SoundManager");
        // Each public AudioSource field of SoundManager gets a child object of the same name and a
        // clip of 44100 samples at 44100 Hz, so one second long.
        foreach (var field in typeof(SoundManager).GetFields().Where(field => field.FieldType == typeof(AudioSource)))
        {
            var source = Add<AudioSource>(field.Name, sounds.gameObject);
            source.clip = AudioClip.Create(field.Name, 44100, 1, 44100, false);
            field.SetValue(sounds, source);
        }
        Add<RewardVideoManager>("RewardVideoManager");
        Add<NetworkInformations>("NetworkInformations").pingIps = pingIps;
        // Activating the root wakes every script under it at once, after pingIps and the audio
        // sources are in place.
        scene.SetActive(true);
    }

    static void BuildMenu()
    {
        scene = new GameObject("Menu");
        scene.SetActive(false);
        Add<GeneralSettings>("GeneralSettings");
        var menuManager = Add<MenuManager>("MenuManager");
        Add<AssetsController>("AssetsController");
        Add<BannerAndInterstital>("BannerAndInterstital");
        var menu = Add<MenuController>("MenuController");
        // Two worlds whose inactive level menus are named World 1 Levels and World 2 Levels, at
        // indexes 0 and 1.
        menu.worlds = new[] { 1, 2 }.Select(n => new World { levelMenu = Label($"World {n} Levels", $"World {n}: levels", null, false).gameObject }).ToArray();
        menu.menus = new Menus { settingsSub = Label("Settings", "Settings", null, false).gameObject };

        var rateUs = Add<RateUs>("Rate Us", null, false);
        rateUs.gameControllerMenu = menu;
        rateUs.menuManagerScript = menuManager;
        rateUs.thankYouAnimation = Add<Animator>("Thank You", rateUs.gameObject);
        Add<Button>("Rate", rateUs.gameObject).onClick.AddListener(rateUs.RateUsButton);
        Add<Button>("Later", rateUs.gameObject).onClick.AddListener(rateUs.CloseRateUsWindow);

        var ad = Make("Native Ad", null, false);
        var placeholders = Make("Placeholders", ad);
        Label("Loading", "Loading...", placeholders);
        Add<Image>("Ad Placeholder", placeholders).sprite = Blank("ad placeholder");
        var nativeAd = ad.AddComponent<NativeAdClass>();
        nativeAd.coverImage = Add<Image>("Cover", ad);
        nativeAd.title = Label("Title", "", ad);
        nativeAd.callToActionButton = Add<Button>("Install", ad);
        nativeAd.callToAction = nativeAd.callToActionButton.gameObject.AddComponent<TextExtender>();
        nativeAd.crossPromoImages = new[] { Blank("game one"), Blank("game two"), Blank("game three"), Blank("game four") };

        Label("Text", "", Add<Animator>("AnimationHolder", Make("Coins Win")).gameObject);
        Add<Renderer>("Logo").gameObject.AddComponent<MeshRendererOrderInLayer>();

        var sounds = SoundManager.Instance;
        // On top of ToggleMusic, the music toggle calls BackgroundMenuMusicPlay after each switch.
        Toggle("Music", sounds.musicOnOff, (image, on, off) => { sounds.ToggleMusic(image, on, off); sounds.BackgroundMenuMusicPlay(); });
        Toggle("Sound", sounds.soundOnOff, sounds.ToggleSound);

        // Wakes all the menu scripts together; their Start runs on the next frame.
        scene.SetActive(true);
        menuManager.ShowMenu(rateUs.gameObject); // the game asks for a rating
        sounds.BackgroundMenuMusicPlay();
    }

    /// <summary>
    /// Parents the object under the current scene root unless a parent is given, then records it in
    /// objects by name.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var made = new GameObject(name);
        made.transform.SetParent((parent ?? scene).transform);
        made.SetActive(active);
        return objects[name] = made;
    }

    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() => Make(name, parent, active).AddComponent<T>();

    static TextExtender Label(string name, string text, GameObject parent = null, bool active = true)
    {
        var label = Add<TextExtender>(name, parent, active);
        label.Set(text);
        return label;
    }

    static Sprite Blank(string name) => new Sprite { name = name };

    /// <summary>
    /// Builds a button whose image starts on the on sprite when isOn is 1 and on the off sprite
    /// otherwise. The inactive on and off renderers only hold the two sprites that a click passes
    /// to toggle.
    /// </summary>
    static void Toggle(string name, int isOn, Action<Image, SpriteRenderer, SpriteRenderer> toggle)
    {
        var button = Add<Button>(name);
        var image = button.gameObject.AddComponent<Image>();
        var on = Add<SpriteRenderer>(name + " On", button.gameObject, false);
        var off = Add<SpriteRenderer>(name + " Off", button.gameObject, false);
        on.sprite = Blank(name.ToLower() + " on");
        off.sprite = Blank(name.ToLower() + " off");
        image.sprite = isOn == 1 ? on.sprite : off.sprite;
        button.onClick.AddListener(() => toggle(image, on, off));
    }

    // One typed line: the event that Unity would deliver.
    public static void Command(string line)
    {
        // The first word is the command. For click, show and hide, the rest of the line, spaces
        // included, is the object's name; send takes separate words, so its object name cannot
        // hold a space.
        var words = line.Split(' ');
        var name = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "click":
                // Find only sees active objects, so a hidden button counts as absent. A click on a
                // button that is not interactable does nothing.
                var button = GameObject.Find(name)?.GetComponent<Button>();
                if (!button) Console.WriteLine($"No button \"{name}\" on screen");
                else if (button.interactable) button.onClick.Invoke();
                break;
            case "show":
            case "hide":
                // Uses the name table rather than Find, so inactive objects can be shown; a
                // destroyed object counts as absent.
                if (objects.TryGetValue(name, out var panel) && panel) panel.SetActive(words[0] == "show");
                else Console.WriteLine($"No object \"{name}\"");
                break;
            // A send without both an object and a method falls through to Unknown command. A
            // fourth word goes to the method as a string.
            case "send" when words.Length > 2:
                var receiver = GameObject.Find(words[1]);
                if (!receiver) Console.WriteLine($"No object \"{words[1]}\"");
                else receiver.SendMessage(words[2], words.Length > 3 ? words[3] : null);
                break;
            case "pause":
            case "resume":
                PlayerLoop.Pause(words[0] == "pause");
                break;
            case "logs":
                Console.WriteLine(Encoding.ASCII.GetString(LogCollector.Instance.CalculateBytes()));
                break;
            default:
                Console.WriteLine($"Unknown command \"{line}\"");
                break;
        }
    }

    // Frames until no coroutine is left running (at most 30 s), each one as long as a frame on a device.
    public static void Settle()
    {
        // The 30 s limit is wall-clock time, while the loop's own clock moves 1/60 s per frame
        // whatever the real time; at least one frame always runs.
        var end = DateTime.Now.AddSeconds(30);
        do
        {
            PlayerLoop.Frame();
            Thread.Sleep(1);
        } while (PlayerLoop.coroutinesRunning > 0 && DateTime.Now < end);
    }

    // The screen as a player would see it.
    public static string Screen()
    {
        // Only objects that are active along with all their parents are listed. Components that
        // match no case add nothing, and an audio source appears only while playing.
        var screen = new StringBuilder("--- screen\n");
        foreach (var shown in objects.Values.Where(o => o && o.activeInHierarchy))
            foreach (var component in shown.GetComponents<Component>())
                screen.Append(component switch
                {
                    Text text => $"{shown.name}: \"{text.text}\"\n",
                    Image image => $"{shown.name}: image {image.sprite?.name}\n",
                    Button button => $"{shown.name}: button {(button.interactable ? "on" : "off")}\n",
                    Renderer renderer => $"{shown.name}: {renderer.sortingLayerName} layer, order {renderer.sortingOrder}\n",
                    AudioSource source when source.isPlaying => $"{shown.name}: playing\n",
                    _ => ""
                });
        var sounds = SoundManager.Instance;
        var assets = objects["AssetsController"].GetComponent<AssetsController>();
        screen.AppendLine($"coins {GeneralSettings.coins}, musicOnOff {sounds.musicOnOff}, soundOnOff {sounds.soundOnOff}");
        screen.Append($"network told: MenuController {Told(objects["MenuController"].GetComponent<MenuController>().networkReachable)}, ");
        // AssetsController's field is a plain bool, so networkCheckDone decides whether it was
        // told anything at all.
        screen.Append($"AssetsController {(assets.networkCheckDone ? Told(assets.networkReachable) : Told(null))}, ");
        return screen.Append($"BannerAndInterstital {Told(objects["BannerAndInterstital"].GetComponent<BannerAndInterstital>().networkReachable)}").ToString();
    }

    static string Told(bool? reachable) => reachable == null ? "nothing" : reachable.Value ? "reachable" : "not reachable";
}
