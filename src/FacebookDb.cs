/*
 * Plain data classes that hold the player's Facebook state: the login and permission flags, the
 * player and their friends as FacebookUser records with the download state of each picture, and
 * the app requests received. Every member is a public field with an initial value, or else the
 * type's default.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// FacebookDb keeps what OGFacebook knows of the player's Facebook account, saved by OGDatastore.
/// </summary>
public class FacebookDb
{
	public int dbSchemaVersion;
	public bool isVirginDb = true;
	public bool isAppLoggedIn;
	public bool isGetReadPermission;
	public bool isGetPublishPermission;
	public FacebookUser me = new FacebookUser();
	public List<FacebookUser> friends = new List<FacebookUser>();
	public List<FacebookAppRequest> appRequests = new List<FacebookAppRequest>();
	/// <summary>
	/// Stays at DateTime.MinValue until something assigns it.
	/// </summary>
	public DateTime lastRequestMeDt;
}

public class FacebookUser {
	public string id;
	public string name;
	public string firstName;
	public string lastName;
	public string gender;
	public string pictureUrl;
	/// <summary>
	/// Defaults to New, the enum's first value, so a newly created user has no picture yet.
	/// </summary>
	public PictureStatus pictureStatus;
	public int pictureWidthInPixel;
	public bool pictureIsSilhouette;
	public string pictureFilename;
	public int score;
}

public class FacebookAppRequest {
	public string id;
	public string data;
	public string actionType;
	public string fromUserId;
	public string fromUserName;
	public string objectId;
	public string objectTitle;
	public bool isWaitForDelete;
}

public enum PictureStatus {
	New,
	Downloading,
	Available
}
