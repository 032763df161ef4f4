/*
 * Plays the game headlessly and checks outcomes through scene positions, sprite names, printed
 * lines (sounds, ads, game messages) and MainMenu fields read and written by name. Input uses the
 * host's command strings such as "click", "down" and "wait". Tests start a game in a chosen pack,
 * level and difficulty. They then either act through the pointer or set piece speeds directly and
 * switch on moveCheckers to skip aiming. Stored progress such as highLevel1 is seeded in
 * PlayerPrefs before the game starts, or in the Host's beforeAwake callback when Awake itself must
 * see it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Play {
    /// <summary>
    /// Pack 1 level 1 as it is laid out at the start of a game.
    /// </summary>
    private static readonly string[] LevelOne = new[] { "BlackPehota(Clone) (0, 550)", "WhitePehota(Clone) (-110, -550)", "WhitePehota(Clone) (110, -550)" };

    [Fact]
    public void DifficultyBuildsTheLevelOfThePack() {
        StartGame(1, 1, "Easy");
        Assert.Equal(LevelOne, Pieces());
        Assert.Equal("Field", Sprite("goMainSceneField"));
        Assert.Equal("gameplay_bg", Sprite("goMainSceneBackground"));
        Assert.Equal("1", Sprite("goLabelLevel"));
        Assert.Equal("plashka_level_easy", Sprite("goLabelDifficult"));
        Assert.True(AdvertisementHandler.shown);
        // The hint finger starts below the white pieces. After 100 frames it has left the screen
        // at the top.
        Assert.Equal(new Vector3(-50, -770, -2), Position("goFinger"));
        Run("wait 100");
        Assert.True(Position("goFinger").y > 1024);

        // Escape leads back to the menus. From there the route reaches pack 2 on Medium, whose
        // level 1 has 11 pieces and the ice field and background.
        Run("key Escape", "wait 20", "click ButtonStart", "wait 20", "click Pack2", "wait 20", "click Level1", "wait 20", "click ButtonMedium", "wait 20");
        Assert.Equal(11, Pieces().Length);
        Assert.Equal("Field_Ice", Sprite("goMainSceneField"));
        Assert.Equal("gameplay_bg_rock_ice", Sprite("goMainSceneBackground"));
        Assert.Equal("plashka_level_medium", Sprite("goLabelDifficult"));
    }

    [Theory]
    [InlineData(1, 1.5f)]
    [InlineData(2, 1f)]
    public void FlickLaunchesThePressedPieceAtThePointersSpeed(int pack, float boost) {
        StartGame(pack, 1, "Easy");
        Run("down 150 -500");
        // The press at (150, -500) lands within the 200-wide box of the white piece at (110,
        // -550), and the projector appears at that piece.
        Assert.Equal(new Vector3(110, -553, 0.5f), Position("goProjector"));
        // The pointer moves 150 up during 10 frames, a third of a second, so the plain speed is
        // about 450. Pack 1 multiplies it by 1.5 to about 675. The second press and release at the
        // other piece clear the projector.
        Run("move 150 -350", "wait 10", "down -110 -550", "up -110 -550");
        float speed = float.Parse(output.ToString().Split("checker vector ")[1].Split(':', '\n')[1]);
        // The bounds 0.3 and 0.34 s allow a frame of slack in the timed drag.
        Assert.InRange(speed, 150 / 0.34f * boost, 150 / 0.3f * boost);
        Assert.Equal(2000, Position("goProjector").x);
        Assert.DoesNotContain("checker: 1", output.ToString());
    }

    [Fact]
    public void ShortDragAndPressAwayLaunchNothing() {
        StartGame(1, 1, "Easy");
        // A press and release away from any piece, a 70-unit drag, and a move with no button down.
        // Between them only one "checker:" line is printed, and the piece stays put.
        Run("down 400 0", "up 400 0", "down 110 -550", "move 110 -480", "up 110 -480", "wait 30", "move 110 -200", "wait 30");
        Assert.Equal(1, output.ToString().Split("checker: ").Length - 1);
        Assert.DoesNotContain("checker out", output.ToString());
        Assert.Equal("WhitePehota(Clone) (110, -550)", Pieces()[2]);
    }

    /// <summary>
    /// Pack 1 level 9 has types 2, 1 and 3 among the computer's pieces 6 to 11. Piece x is set
    /// moving at 600 up into piece y, 190 above it.
    /// </summary>
    [Theory]
    [InlineData(10, 7, 1f, 1f)]
    [InlineData(7, 6, 1.875f, 0.5f)]
    [InlineData(8, 7, 0.125f, 11f / 6)]
    [InlineData(11, 8, 5f / 3, 0.3125f)]
    public void ContactExchangesNormalSpeedByMassAndType(int x, int y, float alpha, float beta) {
        PlayerPrefs.SetInt("highLevel1", 9);
        StartGame(1, 9, "Easy");
        // Piece y sits at the origin with piece x 190 below it, closer than the distance at which
        // they touch.
        Place(y, 0, 0);
        Place(x, 0, -190);
        Get<Vector2[]>("checkers_vector")[x] = new Vector2(0, 600);
        Get<bool[]>("checkers_vector_bool")[x] = true;
        Set("moveCheckers", true);
        Run("wait 1");
        Vector2[] speed = Get<Vector2[]>("checkers_vector");
        // For the row (7, 6, 1.875, 0.5), piece 6 gets 0.5 × 600 = 300.
        Assert.Equal(beta * 600, speed[y].y, 1);
        // Piece x keeps 600 − alpha × 600, then loses one frame of friction, the factor 1 − 3 ×
        // 0.99 / 30 = 0.901. For alpha 1.875 that is −525 × 0.901, about −473, a bounce back.
        Assert.Equal((600 - alpha * 600) * (1 - 3 * Host.FrameTime * 0.99f), speed[x].y, 1);
        // After the contact the two pieces end 180 apart in checkersY.
        Assert.Equal(180, Get<float[]>("checkersY")[y] - Get<float[]>("checkersY")[x], 2);
        Assert.Contains("sound hit", output.ToString());
    }

    [Theory]
    [InlineData(1, 3)]
    [InlineData(2, 1)]
    public void FrictionIsThreeTimesStrongerOffTheIce(int pack, float friction) {
        StartGame(pack, 1, "Easy");
        Get<Vector2[]>("checkers_vector")[0] = new Vector2(0, 300);
        Get<bool[]>("checkers_vector_bool")[0] = true;
        Set("moveCheckers", true);
        Run("wait 1");
        // Pack 1: 300 × (1 − 3 × 0.033) = 270.3. Pack 2 on ice: 300 × (1 − 0.033) = 290.1.
        Assert.Equal(300 * (1 - friction * Host.FrameTime * 0.99f), Get<Vector2[]>("checkers_vector")[0].y, 2);
    }

    [Fact]
    public void PieceLeavingTheBoardScreamsOnlyWhenScreamIsOn() {
        // Sound off with scream on, stored before Awake reads them. The scream still plays, while
        // hit and win stay silent.
        host = new Host(() => {
            PlayerPrefs.SetInt("sound", 0);
            PlayerPrefs.SetInt("scream", 1);
        });
        StartGame(1, 1, "Easy");
        FlickHint();
        Assert.Equal(2, Pieces().Length);
        Assert.Matches("sound scream[12]", output.ToString());
        Assert.DoesNotContain("sound hit", output.ToString());
        Assert.DoesNotContain("sound win", output.ToString());
        Assert.Equal("you_win", Sprite("goLabelStatus"));
    }

    [Theory]
    [InlineData("Easy", 0)]
    [InlineData("Medium", 100)]
    [InlineData("Hard", 100)]
    public void ComputerPlansOnACopyScoresByDifficultyAndGivesTheTurnBack(string difficulty, int lowest) {
        StartGame(1, 1, difficulty);
        Run("down -110 -550", "move -200 -550", "wait 10", "up -200 -550");
        string[] before = Pieces();
        // Keeps the layout from the frame before "start npc" appears, at most 100 frames.
        for (int frame = 0; frame < 100 && !output.ToString().Contains("start npc"); frame++) {
            before = Pieces();
            Run("wait 1");
        }
        Assert.Contains("start npc", output.ToString());
        string[] after = Pieces();
        // Entry 1 is left out because it is the white piece just dragged. The other two pieces
        // must not move while the computer chooses its move.
        Assert.Equal(new[] { before[0], before[2] }, new[] { after[0], after[2] });
        // Easy ranks from 0 to 99, Medium and Hard from 100 to 199.
        Assert.InRange(Get<float>("rank_npc"), lowest, lowest + 99);
        Run("wait 150");
        Assert.Equal(1, Get<int>("player_active"));
        Vector3 piece = Get<GameObject[]>("checkers").First(go => go != null && go.name.StartsWith("White")).transform.position;
        Run("down " + piece.x + " " + piece.y);
        // A second "checker:" line shows the player can press a piece again.
        Assert.Equal(2, output.ToString().Split("checker: ").Length - 1);
    }

    [Fact]
    public void WinShowsStarsStoresThemAndUnlocksTheNextLevel() {
        StartGame(1, 1, "Easy");
        FlickHint();
        Assert.Equal(0, Position("goFinalWindow").x);
        Assert.Equal("you_win", Sprite("goLabelStatus"));
        Assert.Equal("starwin1", Sprite("goStars"));
        Assert.True(host.menu.goButtonNextLevel.activeInHierarchy);
        Assert.False(host.menu.goLabelFinish.activeInHierarchy);
        Assert.Contains("sound hit", output.ToString());
        Assert.Contains("sound win", output.ToString());
        // Stars are stored under star{pack}_{level − 1} and unlocks under highLevel{pack}, here
        // raised from 1 to 2.
        Assert.Equal(1, PlayerPrefs.GetInt("star1_0"));
        Assert.Equal(2, PlayerPrefs.GetInt("highLevel1"));
    }

    [Theory]
    [InlineData(new[] { 1 }, "you_lose")]
    [InlineData(new[] { 1, 2 }, "draw")]
    public void LossAndDrawShowNoStarsAndUnlockNothing(int[] teams, string status) {
        StartGame(1, 1, "Easy");
        // Flinging team 1 alone gives a loss; flinging both teams gives a draw.
        Fling(teams);
        Assert.Equal(status, Sprite("goLabelStatus"));
        Assert.False(host.menu.goStars.activeInHierarchy);
        Assert.False(host.menu.goButtonNextLevel.activeInHierarchy);
        Assert.Contains("sound lose", output.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("highLevel1"));
    }

    [Fact]
    public void LastLevelWinShowsTheFinishAndKeepsABetterStar() {
        PlayerPrefs.SetInt("highLevel1", 10);
        PlayerPrefs.SetInt("star1_9", 3);
        StartGame(1, 10, "Easy");
        Fling(2);
        Assert.Equal("you_win", Sprite("goLabelStatus"));
        Assert.True(host.menu.goLabelFinish.activeInHierarchy);
        Assert.False(host.menu.goButtonNextLevel.activeInHierarchy);
        // Three stars stored for level 10 stay at 3 after this win.
        Assert.Equal(3, PlayerPrefs.GetInt("star1_9"));
    }

    [Fact]
    public void NextLevelThenMainMenuShowsTheNewStarAndUnlock() {
        StartGame(1, 1, "Easy");
        FlickHint();
        Run("click ButtonNextLevel", "wait 20");
        Assert.Equal(-1536, Position("goFinalWindow").x);
        Assert.Equal(0, Position("goSelectDifficult").x);
        Assert.Equal("b2", Sprite("goLabelLevelDiff"));
        Run("click ButtonEasy", "wait 20");
        // Level 2 of pack 1 is built with 6 pieces.
        Assert.Equal(6, Pieces().Length);
        Run("click ButtonMainMenuScene", "wait 20");
        Assert.Equal(0, Position("goMainMenu").x);
        Assert.False(AdvertisementHandler.shown);
        Run("click ButtonStart", "wait 20", "click Pack1", "wait 20");
        // Back on level selection, level 1 shows the star just earned, and level 2 shows its
        // unlocked sprite.
        Assert.Equal("star1", Star(1));
        Assert.Equal("level2", Sprite("Level2"));
    }

    [Fact]
    public void ReplayRebuildsTheLevelAndEscapeLeavesTheGame() {
        StartGame(1, 1, "Easy");
        FlickHint();
        Run("click ButtonReplay", "wait 20");
        Assert.Equal(-1536, Position("goFinalWindow").x);
        // Replay lays the pieces out again exactly as at the start.
        Assert.Equal(LevelOne, Pieces());
        Run("key Escape", "wait 20");
        Assert.Equal(0, Position("goMainMenu").x);
        Assert.Equal(0, Position("goSelectPack").x);
        Assert.False(AdvertisementHandler.shown);
    }

    private void Place(int piece, float x, float y) {
        // The transform and the checkersX and checkersY arrays are all written, so the game's own
        // coordinates agree with the scene.
        Get<GameObject[]>("checkers")[piece].transform.position = new Vector3(x, y, -0.2f);
        Get<float[]>("checkersX")[piece] = x;
        Get<float[]>("checkersY")[piece] = y;
    }

    /// <summary>
    /// Sends every piece of the teams straight off the board, away from the middle.
    /// </summary>
    private void Fling(params int[] teams) {
        int[] team = Get<int[]>("checkersTeam");
        for (int x = 0; x < team.Length; x++) {
            if (teams.Contains(team[x])) {
                // Team 1 pieces are sent down at 6000 and the others up. That is 200 units in the
                // first frame, so 30 frames carry them far past the edge despite friction.
                Get<Vector2[]>("checkers_vector")[x] = new Vector2(0, team[x] == 1 ? -6000 : 6000);
                Get<bool[]>("checkers_vector_bool")[x] = true;
            }
        }
        Set("moveCheckers", true);
        Run("wait 30");
    }
}
