/*
 * Reads one command a line and checks it. A valid command drives GameScene or the engine clock,
 * runs the frame the input falls in, and then Show prints the money, shop, monkeys, marker, news
 * and ending overlay.
 */
using System;
using TMPro;
using UnityEngine;

// Loads the game's scene and takes the player's input, one command a line, until quit or the end
// of input; after each command it prints what the screen would show.
var scene = new GameScene();
Show(scene);

string line;
// Stops at the end of input or at "quit", with surrounding spaces ignored.
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;

    Console.WriteLine("> " + string.Join(' ', words));
    string problem = null;
    // Matches on the word together with the word count, so "buy" with no type or with extra words
    // falls to the default case.
    switch (words[0], words.Length)
    {
        case ("buy", 2):
            // IsDefined is needed because TryParse also accepts numbers. "2" gives Cyber, while
            // "9" parses but is rejected.
            if (!Enum.TryParse(words[1], true, out MonkeyType type) || !Enum.IsDefined(type))
                problem = $"there is no {words[1]} monkey";
            else if (!scene.Buy(type))
                problem = $"the {type} button is not in the shop yet";
            break;
        case ("wait", 2):
            // Run rounds to 0.02 s frames: "0.5" runs 25 frames, and "0" still runs one.
            if (!float.TryParse(words[1], out float seconds) || seconds < 0)
                problem = $"wait takes seconds, not {words[1]}";
            else
                Engine.Run(seconds);
            break;
        case ("click", 1):
            if (!scene.Click())
                problem = "there is no marker to click";
            break;
        // All four play the menu click first. Any word not listed in the switch, here "close",
        // closes the news.
        case ("news" or "next" or "prev" or "close", 1):
            scene.sound.PlayMenuClick();
            Action press = words[0] switch
            {
                "news" => scene.news.AppearNews,
                "next" => scene.news.NextNews,
                "prev" => scene.news.PreviousNews,
                _ => scene.news.DisapearNews
            };
            press();
            break;
        default:
            problem = "unknown command; try buy TYPE, wait SECONDS, click, news, next, prev, close or quit";
            break;
    }

    // Invalid input runs no frame and prints no screen.
    if (problem != null)
    {
        Console.WriteLine(problem);
        continue;
    }

    // The input is taken within a frame, as the engine takes it.
    if (words[0] != "wait")
        Engine.Run(0);
    Show(scene);
}

static void Show(GameScene scene)
{
    // Time.time is the frame count times 0.02.
    Console.WriteLine($"money {scene.moneyText.text} at {Time.time:0.00}s");
    foreach (var (type, button) in scene.buttons)
    {
        if (button.gameObject.activeInHierarchy)
            Console.WriteLine($"  shop {type}: price {scene.priceTexts[type].text}, {scene.amountTexts[type].text}");
    }

    foreach (Monkey monkey in UnityEngine.Object.FindObjectsByType<Monkey>(FindObjectsSortMode.None))
    {
        Vector3 at = monkey.transform.position;
        // Empty while mText is not showing an amount, so nothing is added.
        string flash = monkey.GetComponentInChildren<TextMeshProUGUI>().text;
        Console.WriteLine($"  {monkey.monkeyType} monkey at ({at.x:0.0}, {at.y:0.0}), order {monkey.GetComponentInChildren<SpriteRenderer>().sortingOrder}"
            + (flash == "" ? "" : $", shows {flash}"));
    }

    MonkeyUnlocker marker = scene.Marker;
    if (marker != null)
        Console.WriteLine($"  marker on the {marker.transform.parent.GetComponent<Monkey>().monkeyType} monkey"
            + (GameScene.ArrowShown(marker) ? ", with an arrow" : ""));

    if (scene.news.gameObject.activeSelf)
        Console.WriteLine($"  news open: {scene.newsHeader.text}: {scene.newsBody.text}"
            + (scene.nextButton.activeSelf ? " [next]" : "") + (scene.previousButton.activeSelf ? " [prev]" : ""));
    // Gives false until the bool is first set.
    if (scene.newsIcon.GetBool("NewNews"))
        Console.WriteLine("  news icon: a new story");

    if (scene.endingOverlay.activeSelf)
        Console.WriteLine("  ending overlay" + (scene.endingNews.activeSelf ? ": the nuke story" : scene.endingFreeNews.activeSelf ? ": the free story" : ""));
}
