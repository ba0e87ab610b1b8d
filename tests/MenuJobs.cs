/*
 * Drives the menu scene, level 0, the way a player would. Each test seeds PlayerPrefs with saved
 * progress or money, loads the scene and runs one frame so start-up code has run. It then calls
 * the handlers the buttons call and checks texts, colors and saved keys. Several tests go on into
 * the game scene through Game(), to see the choice carried into the next run. The base constructor
 * wipes PlayerPrefs first, so no test sees another's save.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// What a player does in the menu, level 0.
public class MenuJobs : GameTest {
    [Fact]
    public void LoadingCyclesCaptionsUntilTheAdsLoadThenTheMenuShows() {
        Load(0);
        var menu = Find<menuController>();
        // Checked before any frame runs; after one frame the panel is already gone and the menu is
        // up.
        Assert.Equal("Loading", TextOf("Loading"));
        Frames(1);
        Assert.False(menu.loadingPanel.activeSelf);
        Assert.True(menu.menu.activeSelf);

        // While the panel is up the captions cycle in unscaled time and wrap after the last.
        menu.loadingPanel.SetActive(true);
        // With timeScale at zero, the caption still advancing shows it is driven by unscaled time.
        // 31 frames, about 0.52 s, move it one step; three more such waits land back on the bare
        // caption.
        Time.timeScale = 0;
        Frames(31);
        Assert.Equal("Loading.", TextOf("Loading"));
        Frames(31 * 3);
        Assert.Equal("Loading", TextOf("Loading"));
    }

    [Fact]
    public void ChallengesOnOfferAreTheEasiestUnfinishedWithTheirSkipPrices() {
        // Challenge 0 marked done shifts the offer to the next three. 120 money covers the 50 and
        // 100 skip prices but not 150, hence green, green, red.
        PlayerPrefs.SetInt("challenge0", 1);
        PlayerPrefs.SetInt("money", 120);
        Load(0);
        Frames(1);
        Assert.Equal(new[] { "Survive 60 seconds", "Take no damage for 20 seconds", "Run 1000 meters" },
            new[] { 0, 1, 2 }.Select(i => TextOf("ChallengeName" + i)));
        Assert.Equal(new[] { "50", "100", "150" }, new[] { 0, 1, 2 }.Select(i => TextOf("SkipPrice" + i)));
        Assert.Equal(new[] { Color.green, Color.green, Color.red }, Find<menuController>().challengesPanels.Select(p => p.skipImage.color));
    }

    [Fact]
    public void SkippingPaysAndTheNextRunCountsThatChallengeAsDone() {
        PlayerPrefs.SetInt("challenge0", 1);
        PlayerPrefs.SetInt("money", 500);
        Load(0);
        Frames(1);
        var menu = Find<menuController>();
        // Slot 1 costs 100, so 500 drops to 400. After one skip, every skip button is disabled,
        // and the colors mark which one was bought.
        menu.SkipChallenge(1);
        Assert.Equal("400", TextOf("Money"));
        Assert.All(menu.challengesPanels, p => Assert.False(p.skipButton.enabled));
        Assert.Equal(new[] { Color.gray, Color.blue, Color.gray }, menu.challengesPanels.Select(p => p.skipImage.color));

        // The skip applies to the run started from the menu. Loading level 1 directly afterwards
        // gives a run where that challenge is no longer done.
        menu._StartGame();
        var gc = GameController.Instance;
        Assert.True(gc.selectedChallenges[1].IsCompleted(gc.levelStats));
        Assert.False(gc.selectedChallenges[0].IsCompleted(gc.levelStats));
        Load(1);
        Assert.False(GameController.Instance.selectedChallenges[1].IsCompleted(GameController.Instance.levelStats));
    }

    [Fact]
    public void AnUpgradePaysRaisesTheLevelAndTheNextRunUsesIt() {
        PlayerPrefs.SetInt("money", 130);
        Load(0);
        Frames(1);
        var shop = Find<shopManager>();
        // 130 minus 60 left means item 4's first upgrade cost 70. The next level is then shown at
        // 140.
        shop.BuyItem(4);
        Assert.Equal(60, shop.Money);
        Assert.Equal(1, PlayerPrefs.GetInt("ItemLevel4"));
        Assert.Equal("lvl 2 - 13.5 s", shop.txtItem[4].text);
        Assert.Equal("140", shop.txtItemCost[4].text);
        Assert.Equal(new[] { true, true, true, false, false }, shop.btnItem.Select(b => b.interactable));
        // With no runs played, every record reads zero.
        Assert.Equal("Max vampires's : 0\nMax distance : 0 m\nMax Time : 0 s", shop.records.text);

        // The egg now fills in 13.5 s instead of 15.
        var pl = Game();
        // Game() already ran one frame, so these 59 make a full second of egg growth at the
        // upgraded rate.
        Frames(59);
        Assert.InRange(pl.Egg, 7.3f, 7.5f);
    }

    [Fact]
    public void ModelsBrowseWithWrapAroundAndTheNextRunShowsTheChosenOne() {
        PlayerPrefs.SetInt("money", 600);
        Load(0);
        Frames(1);
        var shop = Find<shopManager>();
        shop._EnterInShop();
        // Stepping back from model 0 wraps to the last, model 2. At 1500 it is too dear for 600,
        // so the no-money window opens and the money is kept.
        shop._ChangeSelected(-1);
        Assert.True(shop.models[2].activeSelf);
        Assert.Equal("1500", TextOf("PriceText"));
        Assert.Equal("BUY", shop.btnBuyText.text);
        shop._BuyNewModel();
        Assert.True(shop.noMoneyWindow.activeSelf);
        Assert.Equal(600, shop.Money);

        // Two steps forward from model 2 wrap through model 0 to model 1. Buying it for 500 leaves
        // 100, stores boughtModel_1 and turns the button into SELECT.
        shop._ChangeSelected(1);
        Assert.True(shop.models[0].activeSelf);
        shop._ChangeSelected(1);
        shop._BuyNewModel();
        Assert.Equal(100, shop.Money);
        Assert.Equal(1, PlayerPrefs.GetInt("boughtModel_1"));
        Assert.Equal("SELECT", shop.btnBuyText.text);
        Assert.True(shop.wndShop2.activeSelf);

        var pl = Game();
        // Only the bought model is active in the game. Back in the menu, the shop opens on it.
        Assert.Equal(new[] { false, true, false }, pl.playerModel.Select(m => m.gameObject.activeSelf));
        Load(0);
        Frames(1);
        Assert.True(Find<shopManager>().models[1].activeSelf);
    }

    [Fact]
    public void CheatButtonsStartHiddenAndSetMoneyOrWipeEverything() {
        // A saved upgrade level gives Test2's wipe something besides money to delete.
        PlayerPrefs.SetInt("ItemLevel0", 3);
        Load(0);
        Frames(1);
        var shop = Find<shopManager>();
        Assert.False(shop.CheatButton1.activeSelf || shop.CheatButton2.activeSelf);
        shop.Test1();
        Assert.Equal("10000", TextOf("Money"));
        shop.Test2();
        Assert.False(PlayerPrefs.HasKey("money") || PlayerPrefs.HasKey("ItemLevel0"));
        // Test2 reloads the scene, so the old shopManager compares equal to null under Unity's
        // destroyed-object check, and a new one exists.
        Assert.True(shop == null);
        Assert.True(Find<shopManager>());
    }

    [Fact]
    public void PlayLoadsTheGameAndTheGameLoadsTheMenuUnpaused() {
        Load(0);
        Frames(1);
        Find<menuController>()._StartGame();
        Assert.True(Find<playerController>());
        Assert.Null(Find<menuController>());
        // A paused game is faked with timeScale 0; loading the menu must restore it to 1.
        Time.timeScale = 0;
        GameController.Instance._LoadScene(0);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Find<menuController>());
        Assert.Null(Find<playerController>());
    }

    [Fact]
    public void TheChannelButtonOpensTheChannel() {
        Load(0);
        Find<ButtonYouTube>().OpenUrlYouTube();
        // Only the URL prefix is checked, not which channel.
        Assert.StartsWith("https://www.youtube.com/channel/", Application.openedURL);
    }

    [Fact]
    public void MenuHelpersFollowTheMenuAndTheScreenAndModelsIdle() {
        Load(0);
        // Taken before the frame hides it: FindObjectOfType skips inactive objects, so it could
        // not be found afterwards.
        var youTube = Find<ButtonYouTube>().gameObject;
        Frames(1);
        Assert.True(youTube.activeSelf);
        Assert.Equal("Idle", Find<modelController>().anim.state);
        Find<menuController>().menu.SetActive(false);
        Frames(1);
        Assert.False(youTube.activeSelf);

        // A 4:3 screen on the 16:9 design moves x by 0.75, once U is pressed.
        Screen.width = 960;
        // 960 / 1280 gives a factor of 0.75. The button stays at x 90 until U is pressed, then
        // moves to 90 × 0.75 = 67.5.
        Frames(1);
        Assert.Equal(90f, youTube.transform.position.x, 3);
        Engine.Press(KeyCode.U);
        Frames(1);
        Assert.Equal(67.5f, youTube.transform.position.x, 3);
    }
}
