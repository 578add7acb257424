using System.Linq;
using Alchemy;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs of play in the example's level, driven with the keys a user presses.</summary>
public class PlayTests
{
    private static Player player => GameManager.Instance.player;

    private static Host NewGame(string difficulty = "Casual")
    {
        Host host = Play.Start();
        host.Do("click NewGame");
        host.Do("click " + difficulty);
        host.Do("wait 2");
        return host;
    }

    /// <summary>Puts the player at x in the current room, standing on its floor.</summary>
    private static void At(float x, float y = 0)
    {
        player.transform.position = GameManager.Instance.currentRoom.transform.position + new Vector3(x, y);
    }

    private static float X => player.transform.position.x - GameManager.Instance.currentRoom.transform.position.x;

    private static T Named<T>(string name) where T : Component
    {
        return Object.FindObjectsOfType<T>().Single(name);
    }

    private static void Pick(Host host, float x)
    {
        At(x - 1);
        host.Do("D 8");
        host.Do("wait 1.2");
        host.Do("Return");
    }

    [Fact]
    public void WalkJumpLandAndWallsBlock()
    {
        Host host = NewGame();
        host.Do("D 20");
        Assert.InRange(X, -10.2f, -10);
        Assert.True(Object.FindObjectsOfType<DisableObject>().Length > 0);

        host.Do("Space 30");
        float high = player.transform.position.y;
        host.Do("wait 1");
        Assert.Equal(0, player.transform.position.y, 2);
        host.Do("Space");
        host.Do("wait 0.1");
        Assert.True(player.transform.position.y < high);

        host.Do("Space 15");
        host.Do("Space");
        Assert.True(player.transform.position.y > 0);
        host.Do("wait 1");
        Assert.Equal(0, player.transform.position.y, 2);

        At(13.5f);
        host.Do("D 30");
        Assert.True(X < 14.6f);
        At(0, 6.4f);
        host.Do("Space 20");
        Assert.True(player.transform.position.y < 7);
    }

    [Fact]
    public void DoubleJumpAndSprintComeWithTheirPowerUps()
    {
        Host host = NewGame();
        host.Do("D 60");
        host.Do("wait 1.2");
        host.Do("Return");
        host.Do("Space 4");
        host.Do("Space 4");
        Assert.Equal(1, player.defaultJumpCount);

        GameManager.Instance.GoToRoom(GameManager.Instance.rooms[1]);
        Pick(host, -8);
        Assert.Equal(2, player.defaultJumpCount);
        host.Do("wait 1");
        host.Do("Space 4");
        float first = player.transform.position.y;
        host.Do("Space 10");
        Assert.True(player.transform.position.y > first + 1);
        Assert.True(Object.FindObjectsOfType<DisableObject>().Any(d => d.name.StartsWith("JumpDust")));

        GameManager.Instance.GoToRoom(GameManager.Instance.rooms[2]);
        host.Do("wait 1");
        Pick(host, -8);
        Assert.True(player.canSprint);
        host.Do("wait 1");
        At(-10);
        host.Do("D+LeftShift 10");
        Assert.InRange(X, -10 + 9 * 0.15f - 0.01f, -10 + 10 * 0.15f);
    }
}
