using BeltezaGames;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest
{
    [Fact]
    public void PlayStartsTheGameAndCountsTheScore()
    {
        Tap("playBtn");
        Engine.Run(3.5f);

        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
        Assert.True(Shown("gameplayUI") && Shown("joystick"));
        Assert.False(Shown("playBtn"));
        Assert.Equal("3", TextOf("scoreTxt"));
    }
}
