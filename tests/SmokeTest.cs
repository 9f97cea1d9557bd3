using UnityEngine;
using Xunit;

public class SmokeTest : GameTest
{
    [Fact]
    public void levelZeroStarts()
    {
        startLevel(0);
        run(20, KeyCode.RightArrow);
        Assert.True(player.transform.position.x > 1);
    }
}
