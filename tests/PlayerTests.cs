/*
 * Drives the player through input lines after the game starts. It checks running, flipping and
 * jumping, picking up and dropping an item, pushing and shoving a blocking object, and that both
 * actions fail once the player walks away.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : StartTest
{
    readonly PlayerController player;

    public PlayerTests()
    {
        // The "5" after Start lets the player settle before `player` is taken.
        Run("click Start", "5");
        player = Find<PlayerController>();
    }

    // Puts a shelf object on the floor this far right of the player.
    T Near<T>(float dx) where T : Interactable
    {
        T item = Find<T>();
        item.transform.position = player.transform.position + new Vector3(dx, 0f, 0f);
        return item;
    }

    [Fact]
    public void PlayerRunsUpToMaxSpeedFlipsAndJumpsOnlyFromTheGround()
    {
        var body = player.GetComponent<Rigidbody2D>();
        Run("40 Horizontal=1");
        // Holding right tops out near 3, and the animator's Speed matches it exactly.
        Assert.InRange(body.velocity.x, 2.9f, 3f);
        Assert.Equal((false, 3f), (player.sr.flipX, player.animator.parameters["Speed"]));
        Run("40 Horizontal=-1");
        Assert.True(player.sr.flipX);
        Run("40");
        Assert.Equal(0f, body.velocity.x);
        // The first Jump from the ground plays the sound, and one line later, still rising, a
        // second Jump plays nothing.
        Assert.Contains("[sound] Player: Jump", Run("Jump", "5"));
        float rising = body.velocity.y;
        Assert.True(rising > 0f);
        Assert.DoesNotContain("[sound] Player: Jump", Run("Jump", "1"));
        // The upward speed has dropped by at least 0.1 under gravity, with no second impulse
        // added.
        Assert.InRange(body.velocity.y, 0f, rising - 0.1f);
    }

    [Fact]
    public void PlayerPicksUpAnItemAndDropsItWhereItIs()
    {
        var item = Near<SearchObject>(0.5f);
        // At 0.5 to the right the item enters the player's trigger, and a "Grab" sprite shows.
        Assert.Contains("trigger entered: " + item.name, Run("2"));
        Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "Grab");
        Assert.Contains("Item picked up", Run("Pickup", "30 Horizontal=1"));
        // While held, the item follows the player's x to three decimals.
        Assert.Equal(player.transform.position.x, item.transform.position.x, 3);
        // A held item has a kinematic body, a disabled collider and the "Picked" sorting layer;
        // the next Pickup drops it and restores all three.
        Assert.Equal((true, false, "Picked"), (item.body.isKinematic, item.bodyCollider.enabled, item.GetComponent<SpriteRenderer>().sortingLayerName));
        Assert.Contains("[sound] Player: Laugh", Run("Pickup"));
        float x = item.transform.position.x;
        Run("30");
        Assert.Equal((false, true, "LevelObjects"), (item.body.isKinematic, item.bodyCollider.enabled, item.GetComponent<SpriteRenderer>().sortingLayerName));
        Assert.Equal(x, item.transform.position.x, 3);
        // Dropped, it falls straight down and rests with its bottom edge at y -4.
        Assert.Equal(-4f, item.transform.position.y - item.GetComponent<SpriteRenderer>().bounds.size.y / 2, 2);
    }

    [Fact]
    public void PlayerPushesABlockingObjectAndShovesItLeft()
    {
        var box = Near<BlockingObject>(0.8f);
        Run("2", "Push");
        // Push switches the box's collider to the Pickupable layer and sets isPushing for just one
        // line; the next reverts both.
        Assert.Equal((LayerMask.NameToLayer("Pickupable"), true), (box.bodyCollider.gameObject.layer, player.animator.parameters["isPushing"]));
        Run("1");
        Assert.Equal((LayerMask.NameToLayer("BlockingObjects"), false), (box.bodyCollider.gameObject.layer, player.animator.parameters["isPushing"]));
        float x = box.transform.position.x;
        // Pickup next to the box, with no item held, shoves it more than 0.1 to the left.
        Run("Pickup", "10");
        Assert.True(box.transform.position.x < x - 0.1f);
    }

    [Fact]
    public void PickupAndPushAfterWalkingAwayReachNothing()
    {
        var item = Near<SearchObject>(0.5f);
        var box = Near<BlockingObject>(0.8f);
        Run("2");
        Assert.True(player.target && player.bigObject);
        // After 60 lines walking left, both are out of reach: Pickup holds nothing, and Push
        // neither moves the box nor changes its layer.
        Run("60 Horizontal=-1", "Pickup", "Push");
        Assert.Equal((null, 0f), (player.heldObject, box.body.velocity.x));
        Assert.Equal(LayerMask.NameToLayer("BlockingObjects"), box.bodyCollider.gameObject.layer);
    }
}
