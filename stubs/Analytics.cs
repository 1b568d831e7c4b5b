// Stand-in for the analytics service: it sends nothing anywhere, it records each design event that the game sends (OGAnalytics),
// in order, for the host or a test to read.
using System.Collections.Generic;

public static class Analytics
{
	public class DesignEvent
	{
		public string EventId;	// "part1:part2:part3"
		public int Value;
	}

	/// <summary>Every design event sent, in order.</summary>
	public static readonly List<DesignEvent> DesignEvents = new List<DesignEvent>();

	public static void NewDesignEvent(string eventId, int value)
	{
		DesignEvents.Add(new DesignEvent { EventId = eventId, Value = value });
	}

	/// <summary>Forgets the events sent.</summary>
	public static void Reset()
	{
		DesignEvents.Clear();
	}
}
