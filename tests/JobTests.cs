/*
 * Checks that a FrameRunner subclass gets GameUpdate about every quarter second of game time, each
 * followed by LateGameUpdate, and that no ticks arrive while the grid is mid-swap.
 */
using UnityEngine;
using Xunit;

public class GameTickTests : GameTest
{
    class Counter : FrameRunner
    {
        public System.Collections.Generic.List<float> times = new System.Collections.Generic.List<float>();
        public int lates;
        protected override void GameUpdate() { times.Add(Time.time); }
        /// <summary>
        /// lates copies the count at each late call, so it equals times.Count only if the last
        /// GameUpdate was followed by LateGameUpdate.
        /// </summary>
        protected override void LateGameUpdate() { lates = times.Count; }
    }

    [Fact]
    public void Job02_GameUpdateEveryQuarterSecondThenLateGameUpdate()
    {
        StartLevel();
        var counter = GameScenes.Make("Counter", null, 0, 0, typeof(Counter)).GetComponent<Counter>();
        Engine.Frame();
        Engine.RunFor(2.5f);
        Assert.InRange(counter.times.Count, 9, 11);
        for (int i = 1; i < counter.times.Count; i++) Assert.InRange(counter.times[i] - counter.times[i - 1], 0.239f, 0.261f);
        Assert.Equal(0.25f, (counter.times[^1] - counter.times[0]) / (counter.times.Count - 1), 2);
        Assert.Equal(counter.times.Count, counter.lates);

        int before = counter.times.Count;
        // A horizontal shift starts a swap, and the tick count must stay frozen until IsSwopping
        // turns false.
        GridSystem.instance.ShiftHorizontal(-15);
        Engine.RunFor(0.4f);
        Assert.True(GridSystem.instance.IsSwopping());
        Assert.Equal(before, counter.times.Count);
        Engine.RunFor(1f);
        Assert.False(GridSystem.instance.IsSwopping());
        Assert.True(counter.times.Count > before);
    }
}
