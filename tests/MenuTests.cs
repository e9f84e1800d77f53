/*
 * Exercises the main menu end to end: each test calls Game.StartNew for a fresh first start,
 * drives GameManager and the menu components, and most then call Game.Restart to check what
 * playerInfo.dat carries into a new session. Credits, die and board choices live on the
 * GameManager.instance singleton, so after a restart the test fetches it again. Scene changes go
 * through Program.Open or the panel buttons, followed by EngineHost.PlayFrame so the load lands
 * before any assertion.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MenuTests
{
    [Fact]
    public void FirstStartSetsUpProgressAndAFreshStartReadsItBack()
    {
        Game.StartNew();
        GameManager manager = GameManager.instance;
        Assert.True(File.Exists(Path.Combine(Game.DataFolder, "playerInfo.dat")));
        // A first start gives 5 credits, with only the first die and the first board unlocked and
        // the first board equipped.
        Assert.Equal(5, manager.CurrentCreditAmount());
        Assert.Equal(new[] { false, true, true }, Game.Dice.Select(d => d.dieLocked));
        Assert.Equal(new[] { false, true }, Game.Boards.Select(b => b.boardLocked));
        Assert.Equal(new[] { true, false }, Game.Boards.Select(b => b.isCurrentlyEquippedBoard));

        manager.AddCredits(7);
        manager.SetDieOneIndex(2);
        manager.SetDieTwoIndex(1);
        // From index 0 a decrement wraps to the last of the three dice, index 2, so
        // UnlockCurrentMenuDie unlocks the third die.
        manager.DecrementMenuDieIndex();
        manager.UnlockCurrentMenuDie();
        Game.Find<MainMenuBoard>().ShowNextBoard();
        Game.Find<MainMenuBoard>().UnlockCurrentBoard();
        manager.SetCurrentEquippedBoardIndex(1);
        // A save away from the menu, with no save icon to flash.
        Game.Find<MainMenuPanels>().PlayRollDie();
        EngineHost.PlayFrame();
        // This credit is added after leaving the menu, so the expected 13 (5 + 7 + 1) after
        // restart shows that this later Save is the one read back.
        manager.AddCredits(1);
        manager.Save();

        // Restart replaces the live objects, so the old manager reference is stale and is fetched
        // again below.
        Game.Restart();
        manager = GameManager.instance;
        Assert.Equal(13, manager.CurrentCreditAmount());
        Assert.Equal(2, manager.GetDieOneIndex());
        Assert.Equal(1, manager.GetDieTwoIndex());
        Assert.Equal(2, manager.GetMenuDieIndex());
        Assert.Equal(1, manager.GetCurrentEquippedBoardIndex());
        Assert.Equal(new[] { false, true, false }, Game.Dice.Select(d => d.dieLocked));
        Assert.Equal(new[] { false, false }, Game.Boards.Select(b => b.boardLocked));
        Assert.Equal(new[] { false, true }, Game.Boards.Select(b => b.isCurrentlyEquippedBoard));
    }

    [Fact]
    public void ASaveFileHoldingAnotherTypeIsRefused()
    {
        Game.StartNew();
        using (FileStream file = File.Create(Path.Combine(Game.DataFolder, "playerInfo.dat")))
        {
            // The file is a readable BinaryFormatter stream of the wrong type, so the load has to
            // reject it by type and not merely because the bytes are unreadable.
            new BinaryFormatter().Serialize(file, new List<int> { 99 });
        }
        Assert.Throws<SerializationException>(Game.Restart);
    }

    [Fact]
    public void MenuDieWrapsPreviewsTheChosenDieAndPlayersRollIt()
    {
        Game.StartNew();
        GameManager manager = GameManager.instance;
        MainMenuDie menuDie = Game.Find<MainMenuDie>();
        // With three dice the index wraps both ways: 0 down to 2, then 2 up to 0.
        manager.DecrementMenuDieIndex();
        Assert.Equal(2, manager.GetMenuDieIndex());
        manager.IncrementMenuDieIndex();
        Assert.Equal(0, manager.GetMenuDieIndex());

        manager.DecrementMenuDieIndex();
        // The preview only changes after SetMenuDieToMenuDieIndex and a played frame, which also
        // removes the earlier Classic clone.
        menuDie.SetMenuDieToMenuDieIndex();
        EngineHost.PlayFrame();
        Assert.Equal("Frost", menuDie.CurrentDieName());
        Assert.True(menuDie.DieLocked());
        Assert.Equal(2, menuDie.GetCurrentDieCost());
        Assert.Null(Game.Named("Classic(Clone)"));
        Transform preview = Game.Named("Frost(Clone)").transform;
        Quaternion before = preview.rotation;
        // Half a second of play is enough for the idle preview to rotate.
        EngineHost.Play(0.5f);
        Assert.NotEqual(before, preview.rotation);

        // Die one takes Frost at index 2; the increment wraps to 0, so die two takes Classic.
        manager.SetDieOneToMainMenuDie();
        manager.IncrementMenuDieIndex();
        manager.SetDieTwoToMainMenuDie();
        // The roll-die and one-player scenes spawn only die one, while the two-player scene spawns
        // both dice.
        Program.Open("Classic Roll Die");
        Assert.NotNull(Game.Named("Frost(Clone)"));
        Program.Open("Classic 1 Player");
        Assert.NotNull(Game.Named("Frost(Clone)"));
        Program.Open("Classic 2 Player");
        Assert.NotNull(Game.Named("Frost(Clone)"));
        Assert.NotNull(Game.Named("Classic(Clone)"));
    }

    [Fact]
    public void UnlockingADieAndABoardCostsCreditsAndLasts()
    {
        Game.StartNew();
        GameManager manager = GameManager.instance;
        MainMenuDie menuDie = Game.Find<MainMenuDie>();
        MainMenuBoard boardMenu = Game.Find<MainMenuBoard>();
        manager.IncrementMenuDieIndex();
        menuDie.SetMenuDieToMenuDieIndex();
        // The menu does not charge on its own; the caller removes the cost before unlocking.
        manager.RemoveCredits(menuDie.GetCurrentDieCost());
        // Both unlock calls are needed: the manager call changes the saved die flag and
        // UnlockCurrentDieInstance changes what the menu preview reports.
        manager.UnlockCurrentMenuDie();
        menuDie.UnlockCurrentDieInstance();
        boardMenu.ShowNextBoard();
        manager.RemoveCredits(boardMenu.GetCurrentBoardCost());
        boardMenu.UnlockCurrentBoard();
        manager.Save();
        // Starting from 5 credits, the die and board costs together come to 3, leaving 2.
        Assert.Equal(2, manager.CurrentCreditAmount());
        Assert.False(menuDie.DieLocked());
        Assert.False(boardMenu.CurrentBoardIsLocked());

        Game.Restart();
        Assert.Equal(2, GameManager.instance.CurrentCreditAmount());
        Assert.False(Game.Dice[1].dieLocked);
        Assert.False(Game.Boards[1].boardLocked);
    }

    [Fact]
    public void BoardsWrapEquipAndPlayTheirOwnScenes()
    {
        Game.StartNew();
        MainMenuBoard boardMenu = Game.Find<MainMenuBoard>();
        // Going back from the first board wraps to the last of the two boards, Neon.
        boardMenu.ShowPreviousBoard();
        Assert.Equal("Neon", boardMenu.currentImage.sprite.name);
        boardMenu.ShowNextBoard();
        Assert.Equal("Classic", boardMenu.currentImage.sprite.name);
        boardMenu.ShowNextBoard();
        boardMenu.EquipCurrentBoard();
        Assert.True(boardMenu.CurrentlyDisplayedBoardIsEquipped());
        Assert.Equal(new[] { false, true }, Game.Boards.Select(b => b.isCurrentlyEquippedBoard));

        Game.Restart();
        Assert.Equal(1, GameManager.instance.GetCurrentEquippedBoardIndex());
        Game.Find<MainMenuPanels>().PlayRollDie();
        EngineHost.PlayFrame();
        // The scene loaded is the equipped board's name followed by the mode.
        Assert.Equal("Neon Roll Die", EngineHost.SceneName);
        Program.Open("Main Menu");
        Game.Find<MainMenuPanels>().PlaySinglePlayer();
        EngineHost.PlayFrame();
        Assert.Equal("Neon 1 Player", EngineHost.SceneName);
        Program.Open("Main Menu");
        Game.Find<MainMenuPanels>().PlayTwoPlayer();
        EngineHost.PlayFrame();
        Assert.Equal("Neon 2 Player", EngineHost.SceneName);
    }

    [Fact]
    public void BuyingCreditsFailsUnpaidAndAddsThemOncePaid()
    {
        Game.StartNew();
        // Back in the menu, the persistent Purchaser must use this menu's panels.
        Program.Open("Main Menu");
        EngineHost.PlayFrame();
        Purchaser purchaser = GameManager.instance.GetComponent<Purchaser>();
        MainMenuPanels panels = Game.Find<MainMenuPanels>();
        // With no approval queued the purchase fails; the fail panel shows the failure reason and
        // credits stay at 5.
        purchaser.Buy5Credits();
        Assert.True(panels.purchaseFailPanel.activeSelf);
        Assert.Contains("PaymentDeclined", panels.purchaseFailText.text);
        Assert.False(panels.purchaseSuccessPanel.activeSelf);
        Assert.Equal(5, GameManager.instance.CurrentCreditAmount());

        // Each approval covers one purchase, so it is queued before every buy: 5 + 5 + 20 = 30.
        StandInStore.ApproveNextPurchase();
        purchaser.Buy5Credits();
        StandInStore.ApproveNextPurchase();
        purchaser.Buy20Credits();
        Assert.Equal(30, GameManager.instance.CurrentCreditAmount());
        Assert.True(panels.purchaseSuccessPanel.activeSelf);

        // No Save is called here, so the credits survive the restart only if the purchase path
        // saves them itself.
        Game.Restart();
        Assert.Equal(30, GameManager.instance.CurrentCreditAmount());
    }

    [Fact]
    public void DebugPanelStartsHiddenAndFollowsItsButtons()
    {
        Game.StartNew();
        DebugPanel debug = Game.Find<DebugPanel>();
        // The debug panel starts hidden and toggles only through its own buttons.
        Assert.False(debug.debugPanel.activeSelf);
        debug.ShowDebugPanel();
        Assert.True(debug.debugPanel.activeSelf);
        debug.ClearConsole();
        Assert.Equal(string.Empty, debug.debugText.text);
        debug.HideDebug();
        Assert.False(debug.debugPanel.activeSelf);
    }
}
