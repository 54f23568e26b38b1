/*
 * Plays a full first run through the menu and level 1. It checks that locked level 2 cannot be
 * opened, wins level 1 with one dynamite placed at (700,216) and set off for a score of 60, and
 * then expects a new run to show 3 stars and level 2 open.
 */
using Play;
using Xunit;

public class PlayTests
{
    [Fact]
    public void LevelOneWonWithDynamiteOpensLevelTwoInANewRun()
    {
        Player player = Host.Play();
        Assert.Contains("levels (n:stars, #: locked): 1:0* 2:#", player.Screen());
        Assert.Contains("--- Menu", player.Run("click level 2"));
        player.Run("click level 1");
        Assert.Contains("inventory: Dynamite x1", player.Run("wait 1"));
        player.Run("press dynamite");
        player.Run("drag 700 216");
        player.Run("release");
        player.Run("click ExplosionButton");
        string end = player.Run("wait 15");
        Assert.Contains("panels: SuccessPanel", end);
        Assert.Contains("Score \"Score: 60\"", end);

        player = Host.Again();
        Assert.Contains("1:3* 2:0* 3:#", player.Screen());
    }
}
