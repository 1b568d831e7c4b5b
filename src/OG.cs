/*
 * Gives static access to the OG managers: each property reads Singleton<T>.Instance, so the first
 * read finds the live component or creates a GameObject holding it. The interfaces list what the
 * rest of OG calls on each manager. OGEngine.Start calls each Init, then each _RegisterBackdoor,
 * and OGEngine.OnApplicationPause hands its flag to each _OnApplicationPause.
 */
using System.Collections.Generic;

/// <summary>
/// The facade of the OG managers.
/// </summary>
public class OG {
	/// <summary>
	/// A read before OGEngine.Start creates the manager without running its Init.
	/// </summary>
	public static IOGDatastore Datastore { get { return Singleton<OGDatastore>.Instance; } }
	public static IOGStats Stats { get { return Singleton<OGStats>.Instance; } }
	public static IOGRemote Remote { get { return Singleton<OGRemote>.Instance; } }
	/// <summary>
	/// AdMgr and Backdoor give the concrete classes: IOGAdMgr declares nothing, and OGBackdoor has
	/// no interface.
	/// </summary>
	public static OGAdMgr AdMgr { get { return Singleton<OGAdMgr>.Instance; } }
	public static IOGFacebook Facebook { get { return Singleton<OGFacebook>.Instance; } }
	public static IOGRateUs RateUs { get { return Singleton<OGRateUs>.Instance; } }
	public static OGBackdoor Backdoor { get { return Singleton<OGBackdoor>.Instance; } }
}

public interface IOGDatastore {
	bool LogEnabled { get; set; }
	void Init();
	T GetModel<T>() where T : class, new();
	void SaveModelToDisk<T>();
	void SaveAllModelsToDisk();
	void __DeleteModelFromDisk<T>() where T : class;
	void _PrintModelFromCache<T>();
	void _PrintAllData();
	void _DeleteAllData();
	void _RegisterBackdoor();
	/// <summary>
	/// The pause flag comes from OGEngine.OnApplicationPause.
	/// </summary>
	void _OnApplicationPause(bool pauseStatus);
}

public interface IOGStats {
	bool LogEnabled { get; set; }
	OGStatsDb db { get; }
	int AppTimeInSeconds { get; }
	void Init();
	void PrintStats();
	void _OnApplicationPause(bool pauseStatus);
}

public interface IOGRemote {
	bool LogEnabled { get; set; }
	RemoteConfig Config { get; }
	void Init(string sku, string serverHost);
	void _LoadLocalConfig();
	void _ClearData();
	void _DownloadLiveConfig();
	void _DownloadStagingConfig();
	void _PrintConfig();
	void _PrintDiskConfig();
	void _RegisterBackdoor();
	void _OnApplicationPause(bool pauseStatus);
}

public interface IOGAdMgr {
}

/// <summary>
/// IOGFacebook has no _OnApplicationPause, so OGEngine passes Facebook no pause or resume.
/// </summary>
public interface IOGFacebook {
	bool LogEnabled { get; set; }
	FacebookDb Db { get; }
	void Init();
	void ReadPermissionLogin();
	void PublishPermissionLogin();
	void Logout();
	void ScorePostMe(int score);
	void ScoreGetMeAndFriends();
	void ScoreDeleteMe();
	void SendInviteRequest(string message, string title, int? maxRecipients, OGFacebook.FacebookFriendSeleter filter);
	void Share(string toFrendId, string title, string description, string shareUrl, string photoUrl);
	void _OGFacebookShowPicture();
	void _RegisterBackdoor();
}

public interface IOGRateUs {
	bool LogEnabled { get; set; }
	/// <summary>
	/// The twelve strings after the feedback count are four per case (in review, non-incent,
	/// incent): ask title, ask message, thank title and thank message.
	/// </summary>
	void Init(string sku, string appleAppId, string androidPackageName, string serverHost, int maxNumOfFeedbackPrompt,
		string askTitleInReview, string askMessageInReview, string thankTitleInReview, string thankMessageInReview,
		string askTitleNonIncent, string askMessageNonIncent, string thankTitleNonIncent, string thankMessageNonIncent,
		string askTitleIncent, string askMessageIncent, string thankTitleIncent, string thankMessageIncent);
	void _RegisterBackdoor();
	void _OnApplicationPause(bool pauseStatus);
}
