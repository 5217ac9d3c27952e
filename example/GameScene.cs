using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the scene that the engine would load, with its inspector values, and
/// passes the player's clicks on as the scene's buttons and mouse would.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Indexed by (int)MonkeyType, so the order must follow the enum: Basic costs 50 and Nuke 1000.
    /// Basic's price is also the starting money, which buys exactly one Basic at the start.
    /// </summary>
    public static readonly int[] Prices = { 50, 100, 150, 100, 200, 250, 1000 };
    /// <summary>
    /// Handed unchanged to ProgressManager, with one entry for each MonkeyType in enum order.
    /// </summary>
    public static readonly int[] MoneyRequiredToEvolve = { 0, 100, 200, 300, 400, 500, 0 };
    public const int ThiefRequiredForNuke = 3;
    public const int StoryCount = 6;

    /// <summary>
    /// Each key gets an empty clip of the same name, so the stub AudioSource prints that name when
    /// the clip is played.
    /// </summary>
    static readonly string[] soundKeys = { "MenuClick", "Play", "InstantKill", "Break", "Nuke", "Fine", "BasicM", "CyberM", "EnforcerM", "GunM", "LazyM", "ThiefM" };

    public readonly ProgressManager progress;
    public readonly NewsManager news;
    public readonly SoundManager sound;
    /// <summary>
    /// The constructor fills these three dictionaries with one entry for each MonkeyType, and Buy
    /// and Show read them by type.
    /// </summary>
    public readonly Dictionary<MonkeyType, MonkeyButton> buttons = new Dictionary<MonkeyType, MonkeyButton>();
    public readonly Dictionary<MonkeyType, TextMeshProUGUI> priceTexts = new Dictionary<MonkeyType, TextMeshProUGUI>();
    public readonly Dictionary<MonkeyType, TextMeshProUGUI> amountTexts = new Dictionary<MonkeyType, TextMeshProUGUI>();
    public readonly TextMeshProUGUI moneyText, newsHeader, newsBody;
    public readonly GameObject dropOffPoint, nextButton, previousButton, endingOverlay, endingNews, endingFreeNews, escOverlay;
    public readonly Animator newsIcon;

    /// <summary>
    /// Clears the engine, loads the scene and runs its first frame.
    /// </summary>
    public GameScene()
    {
        // Reset destroys all objects, prefabs included, sets the clock to frame zero and reseeds
        // the random numbers, so every new scene starts at time zero with the same random
        // sequence.
        Engine.Reset();
        // Held inactive while it is built, so that every script wakes with its values set.
        GameObject scene = new GameObject("Scene");
        scene.SetActive(false);

        // The stub's FindGameObjectWithTag matches only objects active in the hierarchy, so these
        // tags can be found only once the root is activated.
        Child(scene, "Crystal").tag = "CrystalGather";
        dropOffPoint = Child(scene, "DropOffPoint", new Vector3(5, -3));
        dropOffPoint.tag = "DropOffPoint";
        Child(scene, "ParentOfMonkeys", new Vector3(-5, -3)).tag = "ParentOfMonkeys";

        // Read by (int)MonkeyType, so the order must match the enum. Nuke's prefab is a bare
        // object with no Monkey script.
        var prefabs = new GameObject[]
        {
            MonkeyPrefab<BasicM>(MonkeyType.Basic), MonkeyPrefab<GunM>(MonkeyType.Gun), MonkeyPrefab<CyberM>(MonkeyType.Cyber),
            MonkeyPrefab<LazyM>(MonkeyType.Lazy), MonkeyPrefab<EnforcerM>(MonkeyType.Enforcer), MonkeyPrefab<ThiefM>(MonkeyType.Thief),
            Engine.Prefab("Nuke")
        };

        // The unlock marker prefab. Being a prefab, it is never awakened, updated or found until
        // it is instantiated, and Instantiate points the copy's arrow and edge fields at the
        // copy's own children.
        GameObject unlocker = Engine.Prefab("MonkeyUnlocker");
        MonkeyUnlocker marker = unlocker.AddComponent<MonkeyUnlocker>();
        Set(marker, "arrowGameObject", Hidden(unlocker, "Arrow"));
        Set(marker, "edgeGameObject", Hidden(unlocker, "Edge"));

        GameObject shop = Child(scene, "Shop");
        var monkeyButtons = new MonkeyButton[prefabs.Length];
        // Seven passes, Basic through Nuke, each filling slot (int)type.
        for (MonkeyType type = MonkeyType.Basic; type <= MonkeyType.Nuke; type++)
        {
            GameObject buttonObject = Child(shop, type + "Button");
            // The unlocks show the other buttons.
            buttonObject.SetActive(type == MonkeyType.Basic);
            // The same component goes into the array handed to ProgressManager and into the
            // dictionary that Buy and Show use.
            MonkeyButton button = monkeyButtons[(int)type] = buttons[type] = buttonObject.AddComponent<MonkeyButton>();
            button.monkeyType = type;
            button.monkeyPrefab = prefabs[(int)type];
            Set(button, "price", Prices[(int)type]);
            Set(button, "priceText", priceTexts[type] = Text(buttonObject, "Price"));
            Set(button, "amountText", amountTexts[type] = Text(buttonObject, "Amount", "0x"));
        }

        endingOverlay = Hidden(scene, "EndingOverlay");
        endingOverlay.AddComponent<Animator>();
        progress = Child(scene, "ProgressManager").AddComponent<ProgressManager>();
        // Set matches the field name exactly as it is declared. For a name with no matching field,
        // GetField gives null and the call throws NullReferenceException.
        Set(progress, "starTingMoney", Prices[(int)MonkeyType.Basic]);
        Set(progress, "moneyRequiredToEvolve", MoneyRequiredToEvolve);
        Set(progress, "monkeyButtons", monkeyButtons);
        Set(progress, "moneyText", moneyText = Text(scene, "Money"));
        Set(progress, "monkeyUnlockerPrefab", unlocker);
        Set(progress, "thiefRequiredForNuke", ThiefRequiredForNuke);
        Set(progress, "endingOverlay", endingOverlay);
        Set(progress, "endingNews", endingNews = Hidden(scene, "EndingNews"));
        Set(progress, "endingFreeNews", endingFreeNews = Hidden(scene, "EndingFreeNews"));
        Set(progress, "escOverlay", escOverlay = Hidden(scene, "EscOverlay"));

        GameObject panel = Child(scene, "News");
        news = panel.AddComponent<NewsManager>();
        var headers = new string[StoryCount];
        var bodies = new string[StoryCount];
        var images = new Sprite[StoryCount];
        // Story 0 is the opening story, and story i names (MonkeyType)i. For example, i = 3 gives
        // Lazy. With StoryCount at 6, no story names Nuke.
        for (int i = 0; i < StoryCount; i++)
        {
            headers[i] = "Story " + i;
            bodies[i] = i == 0 ? "Placeholder: the story at the start." : $"Placeholder: the story of the {(MonkeyType)i} monkey.";
            images[i] = new Sprite { name = "Story" + i };
        }
        Set(news, "newsHeaders", headers);
        Set(news, "newsBodies", bodies);
        Set(news, "newsImages", images);
        // Kept so that Show can read the NewNews bool.
        Set(news, "iconAnimator", newsIcon = Child(scene, "NewsIcon").AddComponent<Animator>());
        Set(news, "newsHeader", newsHeader = Text(panel, "Header"));
        Set(news, "newsBody", newsBody = Text(panel, "Body"));
        Set(news, "newsImage", Child(panel, "Image").AddComponent<Image>());
        Set(news, "nextButton", nextButton = Child(panel, "Next"));
        Set(news, "previousButton", previousButton = Child(panel, "Previous"));

        GameObject audio = Child(scene, "SoundManager");
        sound = audio.AddComponent<SoundManager>();
        // SoundManager's sources are public fields, so they are assigned directly. Each source is
        // named after its child, and the stub prints that name when it plays.
        sound.uiAudioSource = Child(audio, "UI").AddComponent<AudioSource>();
        sound.playAudioSouce = Child(audio, "Play").AddComponent<AudioSource>();
        sound.instantAudioSouce = Child(audio, "Instant").AddComponent<AudioSource>();
        sound.nukeAudioSouce = Child(audio, "Nuke").AddComponent<AudioSource>();
        sound.fineAudioSouce = Child(audio, "Fine").AddComponent<AudioSource>();
        sound.breakAudioSouce = Child(audio, "Break").AddComponent<AudioSource>();
        sound.monkeyAudioSouce = Child(audio, "Monkey").AddComponent<AudioSource>();
        sound.sounds = new List<SoundEntry>();
        foreach (string key in soundKeys)
            sound.sounds.Add(new SoundEntry { key = key, clip = new AudioClip { name = key } });

        Child(scene, "GlobalTimer").AddComponent<GlobalTimer>();

        // Activation wakes every script under the root. Run(0) still runs one frame, because Run
        // always runs at least one, so Start runs at once.
        scene.SetActive(true);
        Engine.Run(0);
    }

    /// <summary>
    /// Gives the first active MonkeyUnlocker. The prefab is never active, so this is null until a
    /// copy is instantiated.
    /// </summary>
    public MonkeyUnlocker Marker => Object.FindAnyObjectByType<MonkeyUnlocker>();

    /// <summary>
    /// Whether the unlock marker shows its arrow hint.
    /// </summary>
    public static bool ArrowShown(MonkeyUnlocker marker)
    {
        // Enumerating a transform visits only its direct children, so an Arrow deeper down is not
        // found and the result is false.
        foreach (Transform part in marker.transform)
        {
            if (part.name == "Arrow")
                return part.gameObject.activeSelf;
        }
        return false;
    }

    /// <summary>
    /// Presses a shop button, with the menu click (and for the Nuke its sound), as the scene's
    /// button does; false when the button is not in the shop yet.
    /// </summary>
    public bool Buy(MonkeyType type)
    {
        MonkeyButton button = buttons[type];
        // An inactive button has not been unlocked yet. The method returns before any sound plays.
        if (!button.gameObject.activeInHierarchy)
            return false;

        sound.PlayMenuClick();
        if (type == MonkeyType.Nuke)
            sound.PlayNuke();
        button.BuyMonkey();
        return true;
    }

    /// <summary>
    /// Moves the mouse onto the unlock marker and clicks it; false when there is none.
    /// </summary>
    public bool Click()
    {
        MonkeyUnlocker marker = Marker;
        if (marker == null)
            return false;

        // SendMessage calls the named method on every script of the marker object, entering before
        // pressing, as a pointer would.
        marker.gameObject.SendMessage("OnMouseEnter");
        marker.gameObject.SendMessage("OnMouseDown");
        return true;
    }

    static GameObject MonkeyPrefab<T>(MonkeyType type) where T : Monkey, new()
    {
        // The prefab is named after the script class, for example BasicM. Instantiate copies
        // activeSelf, so copies begin inactive until something activates them.
        GameObject prefab = Engine.Prefab(typeof(T).Name);
        prefab.SetActive(false);
        prefab.AddComponent<T>().monkeyType = type;
        NavMeshAgent agent = prefab.AddComponent<NavMeshAgent>();
        // At the 0.02 s step this is 0.06 units a frame, and the agent stops within 0.1 of its
        // target.
        agent.speed = 3;
        agent.stoppingDistance = 0.1f;
        prefab.AddComponent<MonkeyZSorting>();

        GameObject sprite = Child(prefab, "Sprite");
        sprite.AddComponent<SpriteRenderer>();
        sprite.AddComponent<Animator>();
        GameObject text = Child(prefab, "Text", new Vector3(0, 1));
        // Added before mText, so mText's Awake, which runs when a copy wakes, finds it on the same
        // object.
        text.AddComponent<TextMeshProUGUI>();
        text.AddComponent<mText>();
        return prefab;
    }

    /// <summary>
    /// The parent is set first, so the position is taken as world coordinates. DropOffPoint's (5,
    /// -3) under the root at the origin is stored as a local offset of (5, -3).
    /// </summary>
    static GameObject Child(GameObject parent, string name, Vector3 position = default)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.position = position;
        return child;
    }

    static GameObject Hidden(GameObject parent, string name)
    {
        GameObject child = Child(parent, name);
        child.SetActive(false);
        return child;
    }

    static TextMeshProUGUI Text(GameObject parent, string name, string text = "")
    {
        TextMeshProUGUI component = Child(parent, name).AddComponent<TextMeshProUGUI>();
        component.text = text;
        return component;
    }

    /// <summary>
    /// Sets a serialized field as the inspector does, private ones too.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
