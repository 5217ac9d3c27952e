/*
 * Tests that play the example's scene as a player would: buying monkeys, waiting for their
 * earnings, evolving them, fines, theft, both endings, the news panel, sound, sprite sorting and
 * the global timer. Each test gets a fresh GameScene and reads the outcome from what the scene
 * shows: the money text, button and panel visibility, animator flags and the floating text over
 * each monkey. RunUntil advances the engine frame by frame until a condition holds, and records in
 * moneyBefore the money from just before the last frame. Tests that need every shop button call
 * UnlockAll before buying.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// The engine's scene and clock are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of the game, on the example's scene, driven as the player would.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit creates a new GameTests instance for each test, so each test starts from its own
    /// freshly built scene.
    /// </summary>
    readonly GameScene scene = new GameScene();
    /// <summary>
    /// Only RunUntil writes this field. Tests read it afterwards to isolate the one frame's change,
    /// such as a fine or a theft, from earlier earnings.
    /// </summary>
    int moneyBefore;

    /// <summary>
    /// Money is read from the displayed text, so it is what the player sees. int.Parse throws if
    /// the text is not a plain integer.
    /// </summary>
    int Money => int.Parse(scene.moneyText.text);

    /// <summary>
    /// With FindObjectsSortMode.None the order is unspecified, so tests use Single, Length or
    /// Contains and never an index.
    /// </summary>
    static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsByType<T>(FindObjectsSortMode.None);

    /// <summary>
    /// Reads the first TextMeshProUGUI under the monkey, its floating amount text such as "+50".
    /// </summary>
    static string Flash(Component monkey) => monkey.GetComponentInChildren<TextMeshProUGUI>().text;

    /// <summary>
    /// Runs frame by frame until done; moneyBefore keeps the money from before the last frame.
    /// </summary>
    void RunUntil(Func<bool> done, float seconds = 300)
    {
        // Each pass adds Engine.Step to waited for one Run(0), so the limit is counted in steps of
        // that size rather than in real time.
        for (float waited = 0; waited < seconds; waited += Engine.Step)
        {
            // The money is captured before the frame. When done() first holds, moneyBefore differs
            // from Money only by what that last frame changed.
            moneyBefore = Money;
            Engine.Run(0);
            if (done())
                return;
        }
        // Assert.Fail throws, so a condition that never becomes true fails the test instead of
        // hanging it.
        Assert.Fail($"not done after {seconds} seconds");
    }

    /// <summary>
    /// Shows every shop button; with no unlock left, earnings evolve no monkey.
    /// </summary>
    void UnlockAll(int money)
    {
        // Calls NextMonkeyUnlocked once for each enum value from 1 up to Nuke.
        for (int step = 1; step <= (int)MonkeyType.Nuke; step++)
            scene.progress.NextMonkeyUnlocked();
        scene.progress.AddMoney(money);
        // One frame lets the scene react to the unlocks and the new money before the test buys.
        Engine.Run(0);
    }

    [Fact]
    public void ShopSellsWhatTheMoneyPaysForUntilAnEnding()
    {
        // The scene starts with exactly one Basic's price. The first buy succeeds and leaves the
        // money at 0.
        Assert.True(scene.Buy(MonkeyType.Basic));
        Assert.Equal(0, Money);
        Assert.Single(All<BasicM>());
        Assert.Equal("1x", scene.amountTexts[MonkeyType.Basic].text);

        // With 0 money this second buy changes neither the money nor the count of Basic monkeys.
        scene.Buy(MonkeyType.Basic);
        Assert.Equal(0, Money);
        Assert.Single(All<BasicM>());

        // The money is enough again, but with ending set the buy is refused: the price stays
        // unspent and the count stays "1x".
        scene.progress.AddMoney(GameScene.Prices[(int)MonkeyType.Basic]);
        scene.progress.ending = true;
        scene.Buy(MonkeyType.Basic);
        Assert.Equal(GameScene.Prices[(int)MonkeyType.Basic], Money);
        Assert.Equal("1x", scene.amountTexts[MonkeyType.Basic].text);
    }

    [Fact]
    public void BasicMonkeyPaysWhatItMinedAtTheDropOff()
    {
        scene.Buy(MonkeyType.Basic);
        BasicM monkey = All<BasicM>().Single();

        RunUntil(() => Money > 0, 30);
        // Five seconds of mining, gatherAmount 10 a second.
        Assert.Equal(50, Money);
        Assert.Equal("+50", Flash(monkey));
        // The payment is made at the drop-off, within 0.2 units of it.
        Assert.True((monkey.transform.position - scene.dropOffPoint.transform.position).magnitude < 0.2f);

        // Two seconds later the floating text has been cleared.
        Engine.Run(2);
        Assert.Equal("", Flash(monkey));
    }

    [Fact]
    public void GunMonkeyShootsWhileItMines()
    {
        UnlockAll(1000);
        scene.Buy(MonkeyType.Gun);
        Animator animator = All<GunM>().Single().GetComponentInChildren<Animator>();

        // Times the span from the first frame where "shooting" is true to the first frame where it
        // is false. The 4.9 to 5.1 window allows for the frame step.
        RunUntil(() => animator.GetBool("shooting"), 30);
        float started = Time.time;
        RunUntil(() => !animator.GetBool("shooting"), 30);
        Assert.InRange(Time.time - started, 4.9f, 5.1f);
    }

    [Fact]
    public void CyberMonkeyPaysAGatherForEachDash()
    {
        UnlockAll(1000);
        scene.Buy(MonkeyType.Cyber);
        CyberM cyber = All<CyberM>().Single();
        // The snapshot is taken after unlocking, so the first change in money is the Cyber's
        // payment.
        int money = Money;

        RunUntil(() => Money != money, 120);
        // The scene keeps gatherAmount's default of 10.
        Assert.Equal(money + cyber.dashesBeforeDropOff * 10, Money);
    }

    [Fact]
    public void EarningsEvolveAMonkeyIntoEachKindInTurn()
    {
        // Index n holds the earnings that trigger the n-th evolution step.
        int[] required = GameScene.MoneyRequiredToEvolve;
        scene.Buy(MonkeyType.Basic);
        scene.progress.AddMoney(required[1]);
        Engine.Run(0);
        Assert.Single(All<GunM>());
        Assert.Empty(All<BasicM>());
        Assert.True(GameScene.ArrowShown(scene.Marker));
        // After the Gun evolution, the marker shows an arrow and the Gun button stays hidden until
        // the marker is clicked.
        Assert.False(scene.buttons[MonkeyType.Gun].gameObject.activeSelf);

        // While the marker waits, no other monkey evolves.
        scene.Buy(MonkeyType.Basic);
        scene.progress.AddMoney(required[2]);
        Engine.Run(0);
        Assert.Single(All<BasicM>());
        Assert.Empty(All<CyberM>());

        // Clicking the marker consumes it. Only then does the Gun button appear, with the news
        // icon flagged.
        Assert.True(scene.Click());
        Engine.Run(0);
        Assert.True(scene.buttons[MonkeyType.Gun].gameObject.activeSelf);
        Assert.True(scene.newsIcon.GetBool("NewNews"));
        Assert.Null(scene.Marker);

        scene.progress.AddMoney(required[2]);
        Engine.Run(0);
        Assert.Single(All<CyberM>());
        // The Cyber evolution leaves a marker without an arrow, and the click clears it.
        Assert.False(GameScene.ArrowShown(scene.Marker));
        scene.Click();

        // Lazy and Thief unlock at once, with no marker.
        scene.progress.AddMoney(required[3]);
        Engine.Run(0);
        Assert.True(scene.buttons[MonkeyType.Lazy].gameObject.activeSelf);
        Assert.Single(All<LazyM>());
        Assert.Null(scene.Marker);

        scene.progress.AddMoney(required[4]);
        Engine.Run(0);
        Assert.Single(All<EnforcerM>());
        scene.Click();

        scene.progress.AddMoney(required[5]);
        Engine.Run(0);
        Assert.True(scene.buttons[MonkeyType.Thief].gameObject.activeSelf);
        Assert.Null(scene.Marker);

        // The Nuke waits for enough thieves, whatever is earned.
        scene.progress.AddMoney(10000);
        Assert.False(scene.buttons[MonkeyType.Nuke].gameObject.activeSelf);
        for (int thieves = 1; thieves < GameScene.ThiefRequiredForNuke; thieves++)
            scene.Buy(MonkeyType.Thief);
        // Adding one more coin after the thieves are bought is the step that precedes the Nuke
        // button's appearance.
        scene.progress.AddMoney(1);
        Assert.True(scene.buttons[MonkeyType.Nuke].gameObject.activeSelf);
    }

    [Fact]
    public void LazyMonkeyMakesGatherersLazyButNeverAnEnforcer()
    {
        UnlockAll(1000);
        scene.Buy(MonkeyType.Basic);
        scene.Buy(MonkeyType.Lazy);

        // Waits up to the default 300 seconds until no gatherer is left. The count of 2 is the
        // bought Lazy plus the Basic that turned lazy.
        RunUntil(() => All<GatheringMonkey>().Length == 0);
        Assert.Equal(2, All<LazyM>().Length);
        Assert.Equal("0x", scene.amountTexts[MonkeyType.Basic].text);
        Assert.Equal("2x", scene.amountTexts[MonkeyType.Lazy].text);

        scene.Buy(MonkeyType.Enforcer);
        EnforcerM enforcer = All<EnforcerM>().Single();
        // Forcing the change on the enforcer leaves the same object in place and the Lazy count
        // unchanged.
        scene.progress.ChangeMonkey(enforcer.gameObject, MonkeyType.Lazy);
        Engine.Run(0);
        Assert.Same(enforcer, All<EnforcerM>().Single());
        Assert.Equal("2x", scene.amountTexts[MonkeyType.Lazy].text);
    }

    [Fact]
    public void EnforcerTurnsALazyMonkeyBackAndChargesItsFine()
    {
        UnlockAll(1000);
        scene.Buy(MonkeyType.Lazy);
        scene.Buy(MonkeyType.Enforcer);
        EnforcerM enforcer = All<EnforcerM>().Single();

        RunUntil(() => All<LazyM>().Length == 0);
        // moneyBefore covers only the frame in which the last Lazy turned back, so the drop equals
        // the fine alone.
        Assert.Equal(moneyBefore - enforcer.fineAmount, Money);
        Assert.Equal("-" + enforcer.fineAmount, Flash(enforcer));
        Assert.Single(All<BasicM>());
        Assert.Equal("0x", scene.amountTexts[MonkeyType.Lazy].text);
        Assert.Equal("1x", scene.amountTexts[MonkeyType.Basic].text);
    }

    [Fact]
    public void ThiefStealsAtTheDropOffAndGoingBrokeEndsTheGameOnce()
    {
        // The money covers exactly the Thief's price.
        UnlockAll(GameScene.Prices[(int)MonkeyType.Thief]);
        scene.Buy(MonkeyType.Thief);
        scene.Buy(MonkeyType.Basic);
        int stealAmount = All<ThiefM>().Single().stealAmount;

        // Stops on the first frame whose money is lower than the frame before, which is the frame
        // of the theft.
        RunUntil(() => Money < moneyBefore);
        Assert.Equal(moneyBefore - stealAmount, Money);
        // At least one thief shows the stolen amount while standing at the drop-off.
        Assert.Contains(All<ThiefM>(), thief => Flash(thief) == "-" + stealAmount
            && (thief.transform.position - scene.dropOffPoint.transform.position).magnitude < 0.2f);

        // Below zero: the free ending, its story two seconds later.
        Assert.True(scene.endingOverlay.activeSelf);
        Assert.False(scene.endingFreeNews.activeSelf);
        Engine.Run(2);
        Assert.True(scene.endingFreeNews.activeSelf);
        scene.endingFreeNews.SetActive(false);
        // Going below zero again and waiting three seconds does not show the free-ending news a
        // second time.
        scene.progress.SubtractMoney(1);
        Engine.Run(3);
        Assert.False(scene.endingFreeNews.activeSelf);

        RunUntil(() => All<BasicM>().Length == 0);
        Assert.Equal("0x", scene.amountTexts[MonkeyType.Basic].text);
        Assert.Equal("2x", scene.amountTexts[MonkeyType.Thief].text);
    }

    [Fact]
    public void NukeEndsTheGameAndClosesShopAndNews()
    {
        UnlockAll(GameScene.Prices[(int)MonkeyType.Nuke]);
        // The news panel is closed first, so the later AppearNews call can show that the ending
        // keeps it closed.
        scene.news.DisapearNews();
        int money = Money;
        Assert.True(scene.Buy(MonkeyType.Nuke));

        // The overlay first appears between 6.9 and 7.1 seconds after the Nuke is bought.
        Engine.Run(6.9f);
        Assert.False(scene.endingOverlay.activeSelf);
        Engine.Run(0.2f);
        Assert.True(scene.endingOverlay.activeSelf);
        Assert.True(scene.endingOverlay.GetComponent<Animator>().GetBool("FadeIn"));
        Assert.False(scene.endingNews.activeSelf);
        Engine.Run(2);
        Assert.True(scene.endingNews.activeSelf);

        // After the ending, a buy spends nothing and spawns nothing.
        scene.Buy(MonkeyType.Basic);
        Assert.Equal(money, Money);
        Assert.Empty(All<BasicM>());
        scene.news.AppearNews();
        Assert.False(scene.news.gameObject.activeSelf);
    }

    [Fact]
    public void NewsPagesThroughTheUnlockedStoriesOnly()
    {
        // At the start only story 0 is unlocked, so neither paging button is shown.
        Assert.Equal("Story 0", scene.newsHeader.text);
        Assert.False(scene.nextButton.activeSelf);
        Assert.False(scene.previousButton.activeSelf);

        scene.news.DisapearNews();
        // Two unlocks flag the icon. Opening the panel clears the flag and shows the newest story,
        // 2.
        scene.progress.NextMonkeyUnlocked();
        scene.progress.NextMonkeyUnlocked();
        Assert.True(scene.newsIcon.GetBool("NewNews"));
        scene.news.AppearNews();
        Assert.False(scene.newsIcon.GetBool("NewNews"));
        Assert.Equal("Story 2", scene.newsHeader.text);
        Assert.False(scene.nextButton.activeSelf);
        Assert.True(scene.previousButton.activeSelf);

        // Next on the newest story stays where it is.
        scene.news.NextNews();
        Assert.Equal("Story 2", scene.newsHeader.text);
        scene.news.PreviousNews();
        Assert.Equal("Story 1", scene.newsHeader.text);
        Assert.True(scene.nextButton.activeSelf);
        Assert.True(scene.previousButton.activeSelf);
        scene.news.PreviousNews();
        // From story 1, the second Previous is clamped at story 0.
        scene.news.PreviousNews();
        Assert.Equal("Story 0", scene.newsHeader.text);
        Assert.False(scene.previousButton.activeSelf);

        // New stories stop at the last one, and the panel opens on it.
        for (int i = 0; i < 10; i++)
            scene.news.NewNews();
        scene.news.AppearNews();
        Assert.Equal("Story " + (GameScene.StoryCount - 1), scene.newsHeader.text);
        for (int i = 0; i < 10; i++)
            scene.news.NextNews();
        Assert.Equal("Story " + (GameScene.StoryCount - 1), scene.newsHeader.text);
    }

    [Fact]
    public void SoundPlaysAKeyedClipAtANearPitchAndNothingElse()
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        // Console output is captured here and restored in finally, so a throwing call never leaves
        // the console redirected.
        Console.SetOut(output);
        try
        {
            scene.sound.PlayMenuClick();
            // An unknown key and a zero pitch are called as well. Only the MenuClick line may
            // contain " plays ".
            scene.sound.PlaySound("NoSuchKey", scene.sound.uiAudioSource, 1);
            scene.sound.PlaySound("Fine", scene.sound.fineAudioSouce, 0);
        }
        finally
        {
            Console.SetOut(console);
        }

        // The pitch is varied around 1, within 0.9 to 1.1.
        Assert.InRange(scene.sound.uiAudioSource.pitch, 0.9f, 1.1f);
        string played = Assert.Single(output.ToString().Split('\n'), line => line.Contains(" plays "));
        Assert.Contains("plays MenuClick", played);

        scene.sound.KeepAlive();
        Engine.Run(0);
        // UnityEngine.Object overloads == so that a destroyed object equals null. This shows that
        // KeepAlive did not get the sound destroyed.
        Assert.False(scene.sound == null);
    }

    [Fact]
    public void MonkeyIsDrawnBehindTheCrystalWhenAboveIt()
    {
        scene.Buy(MonkeyType.Basic);
        MonkeyZSorting sorting = All<MonkeyZSorting>().Single();
        SpriteRenderer sprite = sorting.GetComponentInChildren<SpriteRenderer>();

        // At y = 3 the monkey sorts one below CrystalLayer, and at y = -3 one above it.
        sorting.transform.position = new Vector3(0, 3);
        Engine.Run(0);
        Assert.Equal(sorting.CrystalLayer - 1, sprite.sortingOrder);
        sorting.transform.position = new Vector3(0, -3);
        Engine.Run(0);
        Assert.Equal(sorting.CrystalLayer + 1, sprite.sortingOrder);
    }

    [Fact]
    public void GlobalTimerCountsGameTimeAndStaysSingle()
    {
        GlobalTimer timer = GlobalTimer.instance;
        float start = timer.GlobalTime;
        Engine.Run(1);
        // The comparison is made to 3 decimal places.
        Assert.Equal(start + 1, timer.GlobalTime, 3);

        GlobalTimer second = new GameObject("Timer").AddComponent<GlobalTimer>();
        Engine.Run(0);
        // After one frame the second GlobalTimer compares equal to null, which shows it was
        // destroyed, and the first remains the instance.
        Assert.True(second == null);
        Assert.Same(timer, GlobalTimer.instance);
    }
}
