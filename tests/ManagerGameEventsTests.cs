/*
 * Checks the replay start that ManagerGameEvents picks. With nothing saved it returns false and
 * leaves the refs alone. Otherwise it gives a time 3 s before the last event, not below 0, and
 * that time's frame at replayFrameTime seconds a frame.
 */
using Xunit;

public class ManagerGameEventsTests
{
    [Fact]
    public void ReplayStartsALeadBeforeTheLastEventAndNotBeforeTheServe()
    {
        ManagerGameEvents events = new ManagerGameEvents();
        events.replayFrameTime = 1.4f / 60f;
        int frame = -1;
        float time = 99f;

        Assert.False(events.GetMostInterestingTime(ref frame, ref time));
        Assert.Equal(-1, frame);

        events.Save(ManagerGameEvents.Events.NET, 1.0f);
        events.Save(ManagerGameEvents.Events.POINT_TEAM_A, 5.0f);
        Assert.True(events.GetMostInterestingTime(ref frame, ref time));
        Assert.Equal(2.0f, time, 3);  // 3 s before the point at 5 s
        Assert.Equal(86, frame);      // 2 s at 1.4/60 s of play a recorded frame

        events.Reset();
        events.Save(ManagerGameEvents.Events.POINT_TEAM_B, 1.0f);
        Assert.True(events.GetMostInterestingTime(ref frame, ref time));
        // A point at 1 s would start at -2 s, so time and frame are held at 0.
        Assert.Equal(0f, time);
        Assert.Equal(0, frame);

        events.Reset();
        Assert.False(events.GetMostInterestingTime(ref frame, ref time));
    }
}
