/*
 * Runs the game from its main menu and checks the level layout, phase timing, music, HUD, pause
 * menu, round and level progress, and decoration.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests : StartTest
{
    [Fact]
    public void StartLoadsGameScene()
    {
        // Before Start only the menu scene is up; clicking Start replaces it with the scene
        // holding GameManager.
        Assert.NotNull(Find<MainMenuController>());
        Run("click Start");
        Assert.Null(Find<MainMenuController>());
        Assert.NotNull(Find<GameManager>());
    }

    [Fact]
    public void LevelHoldsFloorAndShelvesWithItemsOnThem()
    {
        Run("click Start", "10");
        var all = Object.FindObjectsOfType<Transform>();
        // Exactly one floor is spawned, and Single fails on none or several.
        Assert.Equal(-4.5f, all.Single(t => t.name == "Floor(Clone)").position.y, 3);
        var shelves = all.Where(t => t.name == "Shelf(Clone)").OrderBy(t => t.position.y).ToArray();
        // The two shelves, sorted by height, sit at -1.2 and 2.1 to within 0.01.
        Assert.Equal(new[] { -1.2f, 2.1f }, shelves.Select(t => t.position.y).ToArray(), (a, b) => System.Math.Abs(a - b) < 0.01f);
        var items = Object.FindObjectsOfType<Interactable>();
        foreach (var group in items.GroupBy(i => i.name))
        {
            // Each item must rest on exactly one shelf: its bottom (centre y minus half the sprite
            // height) is within 0.01 of the shelf's y, and its centre is within 2 of the shelf's
            // x. Single throws if none or both match.
            var onShelves = group.Select(i => shelves.Single(s => System.Math.Abs(i.transform.position.y - i.GetComponent<SpriteRenderer>().bounds.size.y / 2 - s.position.y) < 0.01f
                && System.Math.Abs(i.transform.position.x - s.position.x) <= 2f)).ToList();
            // Items of one name never share a shelf, since a repeated shelf would shrink the
            // Distinct count.
            Assert.Equal(onShelves.Count, onShelves.Distinct().Count());
        }
        // Six different item names are spawned in all.
        Assert.Equal(6, items.Select(i => i.name).Distinct().Count());
    }

    [Fact]
    public void PhasesFollowTheTimerAndEndTheGame()
    {
        Run("click Start");
        ShortRound();
        int phases = 0, overs = 0;
        // The listeners count each OnNewPhase and OnGameOver event from here on.
        GameManager.Instance.OnNewPhase.AddListener(() => phases++);
        GameManager.Instance.OnGameOver.AddListener(() => overs++);
        Run("3");
        Assert.Equal(0, GameManager.Instance.Phase);
        Run("10");
        // After "3" setup is still on; after the "10" run the game is in phase 1, with one phase
        // event and no game over.
        Assert.Equal((1, 1, 0), (GameManager.Instance.Phase, phases, overs));
        Run("30");
        // The second phase change comes with one game over; calling EndGame directly raises
        // OnGameOver a second time.
        Assert.Equal((2, 2, 1), (GameManager.Instance.Phase, phases, overs));
        GameManager.Instance.EndGame();
        Assert.Equal(2, overs);
    }

    [Fact]
    public void MusicChangesWithThePhase()
    {
        Run("click Start");
        ShortRound();
        string output = Run("40");
        int first = output.IndexOf("Music: Phase1Song"), second = output.IndexOf("Music: Phase2Song");
        // Phase 1 music, then phase 2 music, then phase 1 music again later in the same output.
        Assert.True(first >= 0 && second > first && output.IndexOf("Music: Phase1Song", second) > second);
    }

    [Fact]
    public void HudCountsDownSetupThenHiding()
    {
        Run("click Start", "1");
        // Setup shows a "SETUP!" prefix and minutes and seconds as two digits each with " : "
        // between them.
        Assert.Equal("SETUP!   00 : 09", Text("Time"));
        Assert.Equal("Level 1\nRound: 1/2", Text("Level"));
        Run("550");
        Assert.Equal("HIDE STUFF!   00 : 48", Text("Time"));
    }

    [Fact]
    public void PauseFreezesTimeUntilResumedAndQuitEnds()
    {
        Run("click Start", "50");
        Assert.Contains("= Paused: PAUSED", Run("Menu"));
        float time = GameManager.Instance.CurrentTime, x = Find<PlayerController>().transform.position.x;
        Run("100 Horizontal=1");
        // While paused, timeScale is 0, and neither the game clock nor the player's x moves under
        // held input.
        Assert.Equal((0f, time, x), (Time.timeScale, GameManager.Instance.CurrentTime, Find<PlayerController>().transform.position.x));
        // A second Menu closes the pause menu, so its output no longer names "Paused".
        Assert.DoesNotContain("Paused", Run("Menu"));
        Run("Menu", "click Resume");
        // Resume gives full time speed back, and no text object named "Paused" remains.
        Assert.Equal((1f, null), (Time.timeScale, Text("Paused")));
        Run("Menu", "click Quit", "10");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ContinueAfterWinsGoesToNextRoundNextLevelAndYouWin()
    {
        Run("click Start");
        ShortRound();
        string output = Run("40");
        Assert.Contains("[sound] RoundEndMenu: Win", output);
        Assert.Equal("HA HA BIG GUYS LATE NOW", Text("WinLabel"));
        Run("click Continue", "1");
        Assert.Equal("Level 1\nRound: 2/2", Text("Level"));
        ShortRound();
        Run("40", "click Continue", "1");
        Assert.Equal("Level 2\nRound: 1/1", Text("Level"));
        ShortRound();
        Run("40", "click Continue");
        Assert.Equal("YOU WIN!", Text("Title"));
    }

    [Fact]
    public void DecorationSwaysWhilePaused()
    {
        // The lamp's scale and angle are read while the game is paused by Menu, and both must
        // still change.
        Run("click Start", "Menu");
        Transform lamp = Find<SinScaler>().transform;
        float scale = lamp.localScale.x, angle = lamp.rotation.eulerAngles.z;
        Run("10");
        Assert.NotEqual(scale, lamp.localScale.x);
        Assert.NotEqual(angle, lamp.rotation.eulerAngles.z);
        // The swaying scale stays between 1 and 1.1.
        Assert.InRange(lamp.localScale.x, 1f, 1.1f);
        // Under a turned parent it keeps its own start angle.
        var stand = new GameObject("Stand");
        stand.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 30f));
        var shade = new GameObject("Shade");
        shade.transform.SetParent(stand.transform);
        shade.AddComponent<SinScaler>();
        Run("1");
        // The new shade, under a stand turned 30 degrees, still has a world angle of 30 after one
        // line.
        Assert.Equal(30f, shade.transform.rotation.eulerAngles.z);
    }
}
