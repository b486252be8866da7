/*
 * Drives the started game through input lines and checks Big Guy against the scene and the HUD. It
 * stays put during setup. With sight unblocked it grabs every search object, and that loses the
 * round. The HUD names its target and counts what it sees. An item under a blocking object drops
 * out of sight, and a round won by time stays won.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BigGuyTests : StartTest
{
    readonly BigGuy guy;

    public BigGuyTests()
    {
        // Every test starts from the game scene, so `guy` is the scene's single BigGuy found right
        // after "click Start".
        Run("click Start");
        guy = Find<BigGuy>();
    }

    /// <summary>
    /// Spawned items are named "PR_" + item + "(Clone)", so "Keys" counts names equal to
    /// "PR_Keys(Clone)"; the count is a string so it drops straight into the HUD format.
    /// </summary>
    static string Count(BigGuy guy, string item) => guy.VisibleObjects.Count(o => o.name == "PR_" + item + "(Clone)").ToString();

    [Fact]
    public void BigGuyIdlesInSetupThenFindsEverythingAndTheRoundIsLost()
    {
        Vector3 start = guy.transform.position;
        Run("100");
        Assert.Equal(start, guy.transform.position);
        int items = guy.AllSearchObjects.Count;
        // A zero mask holds no layer, and the guy moves faster with no setup time, so the "400"
        // run should let it reach every item.
        guy.blockingMask = 0;
        guy.moveSpeed = 20f;
        GameManager.Instance.Phase1Time = 0f;
        string output = Run("400");
        // Every item has moved from AllSearchObjects to FoundObjects, and each grab left one
        // GrabParticle clone.
        Assert.Equal((0, items), (guy.AllSearchObjects.Count, guy.FoundObjects.Count));
        Assert.All(guy.FoundObjects, o => Assert.False(o.gameObject.activeSelf));
        Assert.Equal(items, Object.FindObjectsOfType<Transform>().Count(t => t.name == "GrabParticle(Clone)"));
        Assert.Equal(true, guy.animator.parameters["Grab"]);
        Assert.Contains("[sound] BigGuy: Grunt", output);
        Assert.Contains("[sound] RoundEndMenu: Lose", output);
        Assert.Equal("OH NO BIG GUY FOUND EVERYTHIN", Text("WinLabel"));
        // Continuing after a loss replays level 1 round 1 with the guy still in the scene.
        Run("click Continue", "1");
        Assert.True(guy);
        Assert.Equal("Level 1\nRound: 1/2", Text("Level"));
    }

    [Fact]
    public void HudNamesBigGuysTargetAndCountsWhatItSees()
    {
        GameManager.Instance.Phase1Time = 0f;
        Run("2");
        // The label strips the prefix and suffix, e.g. "PR_Watch(Clone)" becomes "Big Guy sees
        // Watch!".
        Assert.Equal("Big Guy sees " + guy.CurrentTarget.name.Replace("PR_", "").Replace("(Clone)", "") + "!", Text("Target"));
        Assert.Equal(string.Format("Big Guy can see ...\nKeys: {0}\nPhones: {1}\nSandwiches: {2}\nWallets: {3}\nWatches: {4}\n",
            Count(guy, "Keys"), Count(guy, "Phone"), Count(guy, "Sandwich"), Count(guy, "Wallet"), Count(guy, "Watch")), Text("Pickups"));
        // With nothing left to search for, the target label falls back to the box text.
        guy.AllSearchObjects.Clear();
        Run("2");
        Assert.Equal("Big Guy is investigating Box.", Text("Target"));
    }

    [Fact]
    public void ItemUnderABlockingObjectIsNotSeen()
    {
        GameManager.Instance.Phase1Time = 0f;
        Run("2");
        SearchObject item = guy.VisibleObjects[0];
        BlockingObject box = Find<BlockingObject>();
        Vector3 at = item.transform.position;
        // Puts the box's centre 0.5 above the item's bottom edge (centre y minus half the sprite
        // height), covering it.
        box.transform.position = new Vector3(at.x, at.y - item.GetComponent<SpriteRenderer>().bounds.size.y / 2 + 0.5f, 0f);
        Run("2");
        Assert.DoesNotContain(item, guy.VisibleObjects);
        // Three units to the side at the item's height, the box no longer hides it.
        box.transform.position = new Vector3(at.x + 3f, at.y, 0f);
        Run("2");
        Assert.Contains(item, guy.VisibleObjects);
    }

    [Fact]
    public void RoundWonByTimeStaysWonWithAnItemInReach()
    {
        ShortRound();
        Run("40");
        Assert.Equal("HA HA BIG GUYS LATE NOW", Text("WinLabel"));
        SearchObject last = guy.AllSearchObjects[0];
        // Leaves one item, held still by a kinematic body in the guy's hand, to show a won round
        // ignores an item within reach while the guy keeps moving down.
        guy.AllSearchObjects.Where(o => o != last).ToList().ForEach(o => o.gameObject.SetActive(false));
        guy.AllSearchObjects.RemoveAll(o => o != last);
        last.body.isKinematic = true;
        last.transform.position = guy.HandTransform.position;
        float y = guy.transform.position.y;
        Run("30");
        Assert.True(last.gameObject.activeSelf);
        Assert.Equal("HA HA BIG GUYS LATE NOW", Text("WinLabel"));
        Assert.True(guy.transform.position.y < y);
    }
}
