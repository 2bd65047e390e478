using UnityEngine;
using Xunit;

public class GameTickTests : GameTest
{
    class Counter : FrameRunner
    {
        public int updates, lates;
        protected override void GameUpdate() { updates++; }
        protected override void LateGameUpdate() { lates = updates; }
    }

    [Fact]
    public void Job02_GameUpdateEveryQuarterSecondThenLateGameUpdate()
    {
        StartLevel();
        var counter = GameScenes.Make("Counter", null, 0, 0, typeof(Counter)).GetComponent<Counter>();
        Engine.Frame();
        Engine.RunFor(2.5f);
        Assert.InRange(counter.updates, 9, 11);
        Assert.Equal(counter.updates, counter.lates);
    }
}
