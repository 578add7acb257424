using Alchemy;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs of the start and the menus, driven from the example as a user would.</summary>
public class MenuTests
{
    [Fact]
    public void StartShowsMainMenuWithNewGameSelectedAndContinueOffWithoutSave()
    {
        Play.Start();

        Assert.Equal(Panel.MainMenu, UIManager.currentPanel);
        Assert.Equal("NewGame", EventSystem.current.currentSelectedGameObject.name);
        Assert.False(GameObject.FindObjectsOfType<Button>().Single("Continue").IsInteractable());
        Assert.Equal(1920, Screen.width);
        Assert.Contains(Play.log, l => l == "Resolution is set to (1920.00, 1080.00)");
    }
}
