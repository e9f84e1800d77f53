/*
 * Plays the game scenes in simulated time: rolling one die, tracking one player's score, tracking
 * two players' scores, and cycling a die's emission colour. Each test starts fresh with
 * Game.StartNew, enters a scene through a menu button, and advances time with EngineHost.Play so
 * physics, animation and score changes settle before asserting. Game.ShowsFace checks which number
 * a die shows, and Game.AssertDieShattersThenGameOver checks the ending sequence.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    [Fact]
    public void TossedDieLandsWithTheHighlighterOnItsTopFace()
    {
        Game.StartNew();
        Game.Find<MainMenuPanels>().PlayRollDie();
        // One second lets the scene load and the die spawn before the toss.
        EngineHost.Play(1f);
        RollDieSceneMgr roll = Game.Find<RollDieSceneMgr>();
        GameObject highlighter = roll.scoreHighLighter;
        roll.TossDie();
        EngineHost.PlayFrame();
        // While the die rolls, time runs at 2.5 times speed and the roll UI is hidden.
        Assert.Equal(2.5f, Time.timeScale);
        Assert.False(roll.rollUIPanel.activeSelf);

        // The highlighter appears only once the die settles, and it must sit on the highest child
        // of the side markers, which has to be a Side face.
        Game.PlayUntil(() => highlighter.activeSelf);
        Transform top = Game.Named("Side Empties(Clone)").GetComponentsInChildren<Transform>().OrderByDescending(side => side.position.y).First();
        Assert.StartsWith("Side", top.name);
        Assert.Equal(top.position, highlighter.transform.position);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(roll.rollUIPanel.activeSelf);

        roll.TossDie();
        EngineHost.PlayFrame();
        // Leaving mid-roll with Escape must return to the menu with time back at normal speed, so
        // the fast time scale does not carry over.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.PlayFrame();
        Assert.Equal("Main Menu", EngineHost.SceneName);
        Assert.Equal(1f, Time.timeScale);

        Program.Open("Classic Roll Die");
        Game.Find<RollDieSceneMgr>().MainMenuPressed();
        EngineHost.PlayFrame();
        Assert.Equal("Main Menu", EngineHost.SceneName);
    }

    [Fact]
    public void OnePlayerTrackerFollowsTheScoreAndEndsBelowOne()
    {
        Game.StartNew();
        // The starting score is set before entering the scene; the die shows 23 % 20 = 3.
        GameManager.instance.SetStartingScore(23);
        Game.Find<MainMenuPanels>().PlaySinglePlayer();
        EngineHost.Play(3f);
        ScoreTrack1SceneMgr track = Game.Find<ScoreTrack1SceneMgr>();
        SinglePlayerUI ui = Game.Find<SinglePlayerUI>();
        GameObject die = Game.Named("Classic(Clone)");
        GameObject highlighter = GameObject.FindGameObjectWithTag("1 Player Score HL");
        Assert.Equal("23", ui.scoreText.text);
        Assert.True(Game.ShowsFace(die, 3));
        Assert.True(highlighter.activeSelf);

        // Each move gets two seconds to settle: 23 + 1 = 24, minus 5 gives 19, plus 5 gives 24,
        // minus 1 gives 23, so the faces are 4, 19, 4 and 3.
        foreach ((Action move, int score) in new (Action, int)[] { (track.GoUp1, 24), (track.GoDown5, 19), (track.GoUp5, 24), (track.GoDown1, 23) })
        {
            move();
            EngineHost.Play(2f);
            Assert.Equal(score, track.GetCurrentScore());
            Assert.Equal(score.ToString(), ui.scoreText.text);
            Assert.True(Game.ShowsFace(die, score % 20));
        }

        // Opening the menu hides the die and the highlighter, and closing it brings both back.
        ui.OpenMenu();
        Assert.False(die.activeSelf || highlighter.activeSelf);
        ui.CloseMenu();
        Assert.True(die.activeSelf && highlighter.activeSelf);

        // Four drops of 5 take 23 down to 3; the fifth would reach -2, yet the score reads 1 and
        // the score controls and menu button are hidden.
        for (int i = 0; i < 4; i++)
        {
            track.GoDown5();
        }
        EngineHost.Play(2f);
        track.GoDown5();
        Assert.Equal(1, track.GetCurrentScore());
        Assert.False(ui.scoreButtonsPanel.activeSelf);
        Assert.False(ui.menuButton.activeSelf);
        Game.AssertDieShattersThenGameOver(die, ui.gameOverPanel);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void TwoPlayerTrackerKeepsScoresApartAndEndsWhenEitherReachesZero(int loser)
    {
        Game.StartNew();
        // Menu die index 1 is Lava, which becomes die two.
        GameManager.instance.IncrementMenuDieIndex();
        GameManager.instance.SetDieTwoToMainMenuDie();
        Game.Find<MainMenuPanels>().PlayTwoPlayer();
        EngineHost.Play(3f);
        ScoreTrack2ScenMgr track = Game.Find<ScoreTrack2ScenMgr>();
        TwoPlayerUI ui = Game.Find<TwoPlayerUI>();
        GameObject die1 = Game.Named("Classic(Clone)");
        GameObject die2 = Game.Named("Lava(Clone)");
        // Both players start at 20, showing face 20.
        Assert.True(Game.ShowsFace(die1, 20) && Game.ShowsFace(die2, 20));
        track.P1GoUp5();
        track.P2GoDown1();
        EngineHost.Play(3f);
        // 20 + 5 = 25 shows face 5, and 20 - 1 = 19 shows face 19.
        Assert.Equal((25, 19), (track.GetPlayer1Score(), track.GetPlayer2Score()));
        Assert.Equal(("25", "19"), (ui.player1ScoreText.text, ui.player2ScoreText.text));
        Assert.True(Game.ShowsFace(die1, 5) && Game.ShowsFace(die2, 19));

        // Player 1 reaches exactly 0, player 2 goes below it.
        Action goDown5 = loser == 1 ? track.P1GoDown5 : track.P2GoDown5;
        GameObject loserDie = loser == 1 ? die1 : die2;
        // The loop presses until the score buttons hide: player 1 needs five drops (25 to 0),
        // player 2 needs four (19 to -1).
        while (ui.scoreButtonsPanel.activeSelf)
        {
            goDown5();
        }
        // Whether the loser hit 0 or went below it, the score reads 1.
        Assert.Equal(1, loser == 1 ? track.GetPlayer1Score() : track.GetPlayer2Score());
        Game.AssertDieShattersThenGameOver(loserDie, ui.gameOverPanel);
        // Only the loser's die shatters; the other die stays active.
        Assert.True((loser == 1 ? die2 : die1).activeSelf);
    }

    [Fact]
    public void EmissionColourMovesTowardTheNextColourAndWrapsToTheFirst()
    {
        Game.StartNew();
        GameManager.instance.IncrementMenuDieIndex();
        Game.Find<MainMenuDie>().SetMenuDieToMenuDieIndex();
        EngineHost.PlayFrame();
        Material material = Game.Named("Lava(Clone)").GetComponent<Renderer>().material;
        Assert.True(material.IsKeywordEnabled("_EMISSION"));

        // Lava's colours are red, orange (green 0.5) and yellow, a second each: toward orange, from yellow
        // back toward red, then from red again.
        EngineHost.Play(0.5f);
        // Half a second into the red-to-orange step, green is about halfway to 0.5, near 0.25.
        Assert.InRange(material.GetColor("_EmissionColor").g, 0.2f, 0.3f);
        // This brings the total to 2.9 seconds, late in the step from yellow back toward red.
        EngineHost.Play(2.4f);
        Assert.InRange(material.GetColor("_EmissionColor").g, 0.05f, 0.25f);
        EngineHost.Play(0.6f);
        Assert.InRange(material.GetColor("_EmissionColor").g, 0.1f, 0.35f);
    }
}
