/*
 * Drives the menu scene end to end with the same typed commands a player uses (click, down, move,
 * up, key, wait), then checks sprite names, world positions, stored PlayerPrefs values and printed
 * output. Each test starts from the fresh host the Play base builds, and one test swaps in a host
 * whose setup writes prefs first. Screen changes are read from x positions: 0 while a panel is in
 * place and -1536 once it has moved away, after "wait 20" lets the move finish.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Play {
    [Fact]
    public void FirstRunShowsSoundOnScreamOffClosedPacksAndNoBanner() {
        // With no stored prefs, music shows on and scream off, and the checks below show these
        // defaults are also written to the "sound" and "scream" keys.
        Assert.Equal("Button_Music_On", Sprite("ButtonMusic"));
        Assert.Equal("Button_Scream_Off", Sprite("ButtonScream"));
        Assert.Equal("Pack_4_closed", Sprite("Pack4"));
        Assert.Equal("Pack_5_closed", Sprite("Pack5"));
        // An active FullVersion child marks packs 4 and 5 as closed.
        Assert.True(host.menu.goPack4.transform.FindChild("FullVersion").gameObject.activeInHierarchy);
        Assert.True(host.menu.goPack5.transform.FindChild("FullVersion").gameObject.activeInHierarchy);
        Assert.False(AdvertisementHandler.shown);
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        Assert.Equal(0, PlayerPrefs.GetInt("scream"));
    }

    [Fact]
    public void LaunchHonoursStoredSoundAndScream() {
        // Replacing the host with one whose setup stores sound 0 and scream 1 shows the menu takes
        // these stored keys over its defaults.
        host = new Host(() => {
            PlayerPrefs.SetInt("sound", 0);
            PlayerPrefs.SetInt("scream", 1);
        });
        Assert.Equal("Button_Music_Off", Sprite("ButtonMusic"));
        Assert.Equal("Button_Scream_On", Sprite("ButtonScream"));
    }

    [Theory]
    [InlineData("ButtonMusic", "sound", "Button_Music_", 1)]
    [InlineData("ButtonScream", "scream", "Button_Scream_", 0)]
    public void TogglesFlipStoreAndSwapTheSprite(string button, string key, string sprite, int first) {
        // Indexed by the stored 0 or 1. For music, first is 1, so one click stores 0 and shows
        // "Button_Music_Off", and a second click restores 1 and "Button_Music_On".
        string[] states = { "Off", "On" };
        Run("click " + button);
        Assert.Equal(1 - first, PlayerPrefs.GetInt(key));
        Assert.Equal(sprite + states[1 - first], Sprite(button));
        Run("click " + button);
        Assert.Equal(first, PlayerPrefs.GetInt(key));
        Assert.Equal(sprite + states[first], Sprite(button));
    }

    [Fact]
    public void StartPressesTheButtonAndSlidesToThePackScreen() {
        // Pressing at (0, 200) hits ButtonStart, which Show reports 10 units lower at (0, 190)
        // while held.
        Run("down 0 200");
        Assert.Contains("ButtonStart (0, 190) pressed", host.Show());
        Run("up 0 190", "wait 20");
        Assert.Contains("start", output.ToString());
        Assert.Equal(-1536, Position("goMainMenu").x);
        // The button moves with the menu to x -1536, ends at z -4, and its red channel is back to
        // 1.
        Assert.Equal(new Vector3(-1536, 200, -4), host.menu.buttonStart.transform.position);
        Assert.Equal(1, host.menu.buttonStart.GetComponent<tk2dSprite>().color.r);
    }

    [Theory]
    [InlineData("move 0 600")]
    [InlineData("move -200 -400")]
    public void StartSlidOffBeforeReleaseRestoresTheButton(string slide) {
        // Moving off the button before release cancels the press. Run still returns true, the
        // button is back at (0, 200), the menu stays at x 0 and "start" is never printed. Removing
        // "\r" lets the newline match on any platform.
        Assert.True(Run("down 0 200", slide, "up 0 600", "wait 20"));
        Assert.Equal("Button_Music_On", Sprite("ButtonMusic"));
        Assert.Contains("ButtonStart (0, 200)\n", host.Show().Replace("\r", ""));
        Assert.Equal(0, Position("goMainMenu").x);
        Assert.DoesNotContain("start", output.ToString());
    }

    [Theory]
    [InlineData("click ButtonExit")]
    [InlineData("key Escape")]
    public void ExitAndEscapeQuit(string command) {
        // Run returns false here because All stops at the first command for which host.Command
        // returns false.
        Assert.False(Run(command));
        Assert.Contains("quit", output.ToString());
    }

    [Fact]
    public void WebLinksOpenTheirOwnPages() {
        // Four links ask for confirmation through a JavaScript confirm before window.open, while
        // the video link opens its URL directly.
        Run("click ButtonFacebook", "click ButtonVK", "click ButtonYoutube", "click ButtonGoogle", "click ButtonSlideDB");
        string text = output.ToString();
        Assert.Contains("eval if(confirm('Are you sure?')) {window.open('https://facebook.example/", text);
        Assert.Contains("eval if(confirm('Are you sure?')) {window.open('https://vk.example/", text);
        Assert.Contains("open URL http://video.example/channel/", text);
        Assert.Contains("eval if(confirm('Are you sure?')) {window.open('https://community.example/", text);
        Assert.Contains("eval if(confirm('Are you sure?')) {window.open('http://games.example/", text);
    }

    [Fact]
    public void OpenPackShowsItsLevelsLocksAndStars() {
        // Pack 1 has no stored progress, so only level 1 is open, with star0, and level 2 is
        // locked with its star hidden. The values set for pack 2 give level 3 open, star2 on level
        // 2 and level 4 locked.
        PlayerPrefs.SetInt("highLevel2", 3);
        PlayerPrefs.SetInt("star2_1", 2);
        Run("click ButtonStart", "wait 20", "click Pack1", "wait 20");
        Assert.Equal(-1536, Position("goSelectPack").x);
        Assert.Equal("level1", Sprite("Level1"));
        Assert.Equal("star0", Star(1));
        Assert.Equal("lock", Sprite("Level2"));
        Assert.Equal("hidden", Star(2));
        Run("key Escape", "wait 20", "click Pack2", "wait 20");
        Assert.Equal("level3", Sprite("Level3"));
        Assert.Equal("star2", Star(2));
        Assert.Equal("lock", Sprite("Level4"));
    }

    [Fact]
    public void ClosedPackOpensTheStoreAndEscapeReturnsToTheMainMenu() {
        Run("click ButtonStart", "wait 20", "click Pack5");
        Assert.Contains("open URL https://store.example/", output.ToString());
        Assert.Equal("Pack_5_closed", Sprite("Pack5"));
        // The store opens, but the pack screen stays at x 0.
        Assert.Equal(0, Position("goSelectPack").x);
        Run("key Escape", "wait 20");
        Assert.Equal(0, Position("goMainMenu").x);
    }

    [Fact]
    public void ClosedPacksAndLockedLevelsSpringBackWhenReleased() {
        Run("click ButtonStart", "wait 20", "click Pack4", "click Pack4");
        Assert.Contains("Pack4 (0, -300) Pack_4_closed\n", host.Show().Replace("\r", ""));
        // Splitting on the URL and subtracting one counts its occurrences: one store opening per
        // click.
        Assert.Equal(2, output.ToString().Split("open URL https://store.example/").Length - 1);
        // Clicking locked level 3 leaves it at its rest position, (-200, 300), and the level
        // screen does not move.
        Run("click Pack1", "wait 20", "click Level3", "click Level3");
        Assert.Contains("Level3 (-200, 300) lock\n", host.Show().Replace("\r", ""));
        Assert.Equal(0, Position("goSelectLevel").x);
        Run("key Escape", "wait 20", "key Escape", "wait 20");
        Assert.Equal(new Vector3(0, 200, -4), host.menu.buttonStart.transform.position);
    }

    [Fact]
    public void UnlockedLevelGoesToDifficultyAndEscapeGoesBack() {
        // Level2 is locked in a new pack 1, so this click leaves the level screen at x 0.
        Run("click ButtonStart", "wait 20", "click Pack1", "wait 20", "click Level2");
        Assert.Equal(0, Position("goSelectLevel").x);
        Run("click Level1", "wait 20");
        Assert.Equal(-1536, Position("goSelectLevel").x);
        Assert.Equal("b1", Sprite("goLabelLevelDiff"));
        Run("key Escape", "wait 20");
        Assert.Equal(0, Position("goSelectLevel").x);
        Run("key Escape", "wait 20");
        Assert.Equal(0, Position("goSelectPack").x);
    }

    [Fact]
    public void DifficultyStartsTheGameAndEscapeRereadsThePack() {
        Run("click ButtonStart", "wait 20", "click Pack1", "wait 20", "click Level1", "wait 20");
        // Progress written while on the difficulty screen appears once Escape returns to the level
        // list, which then shows level2 as open.
        PlayerPrefs.SetInt("highLevel1", 2);
        Run("key Escape", "wait 20");
        Assert.Equal("level2", Sprite("Level2"));
        Run("click Level2", "wait 20", "click ButtonHard", "wait 20");
        Assert.Equal(-1536, Position("goSelectDifficult").x);
        // Choosing Hard on level 2 sets the difficulty label to the hard plate and the level label
        // to "2".
        Assert.Equal("plashka_level_hard", Sprite("goLabelDifficult"));
        Assert.Equal("2", Sprite("goLabelLevel"));
    }
}
