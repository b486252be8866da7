/*
 * Checks GameManager's rules once the game starts: which names count as pickupable, and which
 * levels have parameters.
 */
using Xunit;

public class RuleTests : StartTest
{
    [Fact]
    public void LevelRulesMatchNamesAndStopPastTheLastLevel()
    {
        Run("click Start");
        GameManager manager = GameManager.Instance;
        Assert.True(manager.IsPickupable("Keys"));
        Assert.True(manager.IsPickupable("atc"));
        Assert.False(manager.IsPickupable("Box"));
        Assert.False(manager.IsPickupable("Ghost"));
        Assert.Equal(3, manager.getLevelParams(1).numShelves);
        Assert.Null(manager.getLevelParams(2));
    }
}
