using System.Collections.Generic;

public class GameDb {

	/// <summary>
	/// XmlSerializer stores enum members by name, so renaming one breaks existing files.
	/// </summary>
	public enum Status {
		Not_Init,
		Disable,
		Enable
	}

	public int dbSchemaVersion;

	/// <summary>
	/// Not stored, so it always comes from code, while dbSchemaVersion holds the version read from
	/// disk.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]
	public int LatestDbSchemaVersion = 2;

	// List of game DBs
	public List<DemoGameDb> demoGameDbs;

	// Flag to indicate this game data.
	public Status status; // 0 = Not init. 1 = Disabled. 2 = Enabled
	public bool isVirginDb = true;
}


public class DemoGameDb {

	// Unique key to identify game/project
	public string sku = string.Empty;

	public bool firstOpen = true;

	// High score
	public int highscore;
	public int totalCoinsEarned;
	public int numOfRetries;
	public float accumGameTimeInSeconds;
	public float accumGameTimeInMinutes;
	/// <summary>
	/// Starting at -1 lets minute 0 count as new.
	/// </summary>
	public int lastCallbackMinute = -1;
}
