/*
 * Tests the OGFacebook singleton against an in-memory social graph that is put into FB.Graph
 * before the game starts. The graph holds users, app requests, stories and shares. Each test
 * builds the graph, logs in through OGFacebook, makes calls and then checks three things: what
 * reached the graph, what landed in the FacebookDb model (in memory or on disk), and what the
 * completion delegates were given. Picture URLs point to small PNG files written by Png, so a
 * downloaded picture's size shows which file it came from.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;
using Seleter = OGFacebook.FacebookFriendSeleter;

public class FacebookTests {
	/// <summary>
	/// The single OGFacebook instance that StartGame creates; each Harness.Fresh and StartGame in a
	/// test gives a new one.
	/// </summary>
	static OGFacebook Fb { get { return Singleton<OGFacebook>.Instance; } }

	/// <summary>A file:// URL of a PNG header of the given size.</summary>
	internal static string Png(string name, int width, int height) {
		// The folder name includes the process id, so test runs in separate processes write their
		// pictures to separate folders.
		string dir = Path.Combine(Path.GetTempPath(), "og-tests-fb-" + Environment.ProcessId);
		Directory.CreateDirectory(dir);
		// The array is 24 bytes; the last eight, at offsets 16 and 20, are filled with width and
		// height as big-endian integers, and no pixel data follows.
		byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 0x0D, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 0, 0, 0, 0, 0 };
		BinaryPrimitives.WriteInt32BigEndian(png.AsSpan(16), width);
		BinaryPrimitives.WriteInt32BigEndian(png.AsSpan(20), height);
		string path = Path.Combine(dir, name + ".png");
		File.WriteAllBytes(path, png);
		// Returns a file URI, so the picture download reads straight from the temp folder.
		return new Uri(path).AbsoluteUri;
	}

	/// <summary>Me (1, Ann, app user), friends Bob (2, app user), Cid (3), Dee (4); n's picture is (10+n) x (20+n).</summary>
	static SocialGraph Graph() {
		// User n is Ann, Bob, Cid or Dee for n = 1 to 4. Only 1 and 2 are app users, user 1 lists
		// 2, 3 and 4 as friends, and each of the others lists only 1. For example, Bob (2) gets a
		// 12 x 22 picture.
		SocialGraph g = new SocialGraph { MeId = "1" };
		string[] names = { "Ann", "Bob", "Cid", "Dee" };
		for (int n = 1; n <= names.Length; n++) {
			string id = n.ToString();
			g.Users[id] = new GraphUser { Id = id, Name = names[n - 1] + " Lee", FirstName = names[n - 1], LastName = "Lee", Gender = "female",
				PictureUrl = Png(id, 10 + n, 20 + n), PictureWidth = 200, IsAppUser = n <= 2, Friends = n == 1 ? new List<string> { "2", "3", "4" } : new List<string> { "1" } };
		}
		return g;
	}

	static void RequestToMe(string id, string fromId, string actionType, string data, string objectId = null) {
		// Adds a request addressed to me ("1") from fromId; an invite passes a null actionType and
		// no objectId.
		FB.Graph.Requests.Add(new GraphRequest { Id = id, FromId = fromId, ToId = "1", ActionType = actionType, Data = data, ObjectId = objectId, CreatedTime = DateTime.UtcNow });
	}

	/// <summary>What I sent since the last call, as "toId:actionType:objectId".</summary>
	static string[] Sent() {
		// Removing my outgoing requests means each Sent call sees only what was sent since the
		// previous one; an invite to Bob reads "2::" because it has no action type or object.
		string[] sent = FB.Graph.Requests.Where(r => r.FromId == "1").Select(r => r.ToId + ":" + r.ActionType + ":" + r.ObjectId).ToArray();
		FB.Graph.Requests.RemoveAll(r => r.FromId == "1");
		return sent;
	}

	static string DbOnDisk() { return Singleton<OGDatastore>.Instance.__ReadModelFromDiskAsXmlString<FacebookDb>(); }

	[Fact]
	public void ALoginIsKeptAcrossARestartAndTheDbIsResetWhenTheSdkIsLoggedOut() {
		Harness.Fresh();
		FB.Graph = Graph();
		Harness.StartGame();
		Fb.ReadPermissionLogin();
		// The restart must bring back the login, the read permission, my name and all three
		// friends from what was saved.
		Harness.Restart();
		Assert.True(Fb.IsAppLoggedIn);
		Assert.True(Fb.IsGetReadPermission);
		Assert.Equal("Ann Lee", Fb.Db.me.name);
		Assert.Equal(3, Fb.Db.friends.Count);

		// Logging out at the SDK level only, then restarting, must make the app notice, clear its
		// Db and save isAppLoggedIn as false.
		FB.LogOut();
		Harness.Restart();
		Assert.False(Fb.IsAppLoggedIn);
		Assert.False(Fb.IsGetReadPermission);
		Assert.Null(Fb.Db.me.id);
		Assert.Empty(Fb.Db.friends);
		Assert.Contains("<isAppLoggedIn>false</isAppLoggedIn>", DbOnDisk());
	}

	[Fact]
	public void LoginsSetTheirFlagsUnlessCancelledAndLogoutClearsTheDb() {
		Harness.Fresh();
		FB.Graph = Graph();
		// With the login cancelled, the completion delegate still fires (read becomes 1), but no
		// login flag is set.
		FB.Graph.PlayerCancelsLogin = true;
		Harness.StartGame();
		int read = 0, publish = 0, logout = 0;
		Fb.onReadPermissionLoginCompleteDelegate = () => read++;
		Fb.onPublishPermissionLoginCompleteDelegate = () => publish++;
		Fb.onLogoutCompleteDelegate = () => logout++;
		Fb.ReadPermissionLogin();
		Assert.Equal(1, read);
		Assert.False(Fb.IsAppLoggedIn);
		Assert.False(Fb.IsGetReadPermission);

		FB.Graph.PlayerCancelsLogin = false;
		Fb.ReadPermissionLogin();
		Assert.Equal(2, read);
		Assert.True(Fb.IsAppLoggedIn);
		Assert.True(Fb.IsGetReadPermission);
		Assert.False(Fb.IsGetPublishPermission);

		FB.Graph.PlayerCancelsLogin = true;
		Fb.PublishPermissionLogin();
		Assert.Equal(1, publish);
		Assert.False(Fb.IsGetPublishPermission);
		FB.Graph.PlayerCancelsLogin = false;
		Fb.PublishPermissionLogin();
		Assert.Equal(2, publish);
		Assert.True(Fb.IsGetPublishPermission);

		Fb.Logout();
		Assert.Equal(1, logout);
		Assert.False(FB.IsLoggedIn);
		Assert.False(Fb.IsAppLoggedIn || Fb.IsGetReadPermission || Fb.IsGetPublishPermission);
		Assert.Empty(Fb.Db.friends);
		Assert.Contains("<isGetPublishPermission>false</isGetPublishPermission>", DbOnDisk());
	}

	[Fact]
	public void ALoginReadsMeAndFriendsAndDownloadsTheirPictures() {
		Harness.Fresh();
		FB.Graph = Graph();
		// Bob's picture file is deleted before login, so his download fails and only 1, 3 and 4
		// are reported. Png("2", 12, 22) recreates the file, and RequestMe then adds "2".
		File.Delete(new Uri(FB.Graph.Users["2"].PictureUrl).LocalPath);
		Harness.StartGame();
		List<string> updated = new List<string>();
		Fb.onUserPictureUpdate = id => updated.Add(id);
		Fb.ReadPermissionLogin();
		Assert.Equal("Ann", Fb.Db.me.firstName);
		Assert.Equal(new[] { "2", "3", "4" }, Fb.Db.friends.Select(f => f.id));

		EngineHost.Run(1f);
		Assert.Equal(new[] { "1", "3", "4" }, updated);
		Png("2", 12, 22);
		Fb.RequestMe();
		EngineHost.Run(1f);
		Assert.Equal(new[] { "1", "3", "4", "2" }, updated);
		// Downloaded pictures are kept as persistentDataPath/Facebook/<id>.jpg; Cid's sprite is 13
		// x 23 because his file was written as (10+3) x (20+3).
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Facebook", "3.jpg")));
		Sprite sprite = Fb.GetSpriteOfUserPicture("3");
		Assert.Equal(13, sprite.texture.width);
		Assert.Equal(23, sprite.texture.height);
		Assert.Null(Fb.GetSpriteOfUserPicture("99"));
	}

	[Fact]
	public void ARestartReadsMeAgainOnlyAfterTheGapAndDownloadsOnlyChangedPictures() {
		Harness.Fresh();
		FB.Graph = Graph();
		Harness.StartGame();
		Fb.ReadPermissionLogin();
		EngineHost.Run(1f);
		EngineHost.Pause(true);
		// These graph changes come after the pause; the restart that follows is within the gap, so
		// Cid keeps his old name.
		FB.Graph.Users["3"].Name = "Cid Moe";
		FB.Graph.Users["3"].PictureUrl = Png("3b", 30, 31);
		Harness.Restart();
		Assert.Equal("Cid Lee", Fb.Db.friends[1].name);

		// Moving the last read 61 minutes back and saving makes the next restart read me again.
		// Only Cid's picture URL changed, so only "3" is downloaded: his new width is 30, and Bob
		// keeps 12.
		Fb.Db.lastRequestMeDt = DateTime.Now.AddMinutes(-61);
		OG.Datastore.SaveModelToDisk<FacebookDb>();
		Harness.Restart();
		List<string> updated = new List<string>();
		Fb.onUserPictureUpdate = id => updated.Add(id);
		EngineHost.Run(1f);
		Assert.Equal("Cid Moe", Fb.Db.friends[1].name);
		Assert.Equal(new[] { "3" }, updated);
		Assert.Equal(30, Fb.GetSpriteOfUserPicture("3").texture.width);
		Assert.Equal(12, Fb.GetSpriteOfUserPicture("2").texture.width);
	}

	[Fact]
	public void AMissingPictureFileGivesNoSpriteAndIsDownloadedAgain() {
		Harness.Fresh();
		FB.Graph = Graph();
		Harness.StartGame();
		Fb.ReadPermissionLogin();
		EngineHost.Run(1f);
		// With the cached file gone, the sprite is null and an error mentioning "image file" is
		// logged; RequestMe then downloads Bob's picture again (height 22).
		File.Delete(Path.Combine(Application.persistentDataPath, "Facebook", "2.jpg"));
		Assert.Null(Fb.GetSpriteOfUserPicture("2"));
		Assert.True(Harness.Logged(LogType.Error, "image file"));

		Fb.RequestMe();
		EngineHost.Run(1f);
		Assert.Equal(22, Fb.GetSpriteOfUserPicture("2").texture.height);
	}

	[Fact]
	public void ScoresArePostedReadIntoTheDbAndDeleted() {
		Harness.Fresh();
		FB.Graph = Graph();
		// Only Bob has a score, so friends read back as 40, 0, 0, with no score reading as 0.
		FB.Graph.Users["2"].Score = 40;
		Harness.StartGame();
		Fb.ReadPermissionLogin();
		Fb.PublishPermissionLogin();
		List<bool> answers = new List<bool>();
		Fb.onScorePostMeCompleteDelegate = Fb.onScoreGetMeAndFriendsCompleteDelegate = Fb.onScoreDeleteMeCompleteDelegate = ok => answers.Add(ok);
		Fb.ScorePostMe(25);
		Assert.Equal(25, FB.Graph.Users["1"].Score);

		Fb.ScoreGetMeAndFriends();
		Assert.Equal(25, Fb.Db.me.score);
		Assert.Equal(new[] { 40, 0, 0 }, Fb.Db.friends.Select(f => f.score));

		Fb.ScoreDeleteMe();
		Assert.Null(FB.Graph.Users["1"].Score);
		Assert.Equal(new[] { true, true, true }, answers);
	}

	[Fact]
	public void CallsThatNeedLoginOrPublishPermissionAreRefusedWithoutThem() {
		Harness.Fresh();
		FB.Graph = Graph();
		Harness.StartGame();
		List<bool> answers = new List<bool>();
		OGFacebook.OnSuccessDelegate answer = ok => answers.Add(ok);
		// All nine calls are made before any login, and each reports false to its delegate.
		Fb.onScorePostMeCompleteDelegate = Fb.onScoreGetMeAndFriendsCompleteDelegate = Fb.onScoreDeleteMeCompleteDelegate = answer;
		Fb.OnSendAndShareCustomStoryCompleteDelegate = Fb.onSendInviteRequestCompleteDelegate = Fb.onRefreshGiftRequestsCompleteDelegate = answer;
		Fb.onSendGiftRequestCompleteDelegate = Fb.onSendAskforRequestCompleteDelegate = Fb.onReplyAskforRequestCompleteDelegate = answer;
		Fb.ScorePostMe(5);
		Fb.ScoreGetMeAndFriends();
		Fb.ScoreDeleteMe();
		Fb.SendAndShareCustomStory("cook", "meal", "m1", false);
		Fb.SendInviteRequest("Play", "Invite", null, Seleter.All);
		Fb.RefreshGiftRequests();
		Fb.SendGiftRequest("For you", "Gift", "life", new[] { "2" });
		Fb.SendAskforRequest("Help", "Ask", "life", new[] { "2" });
		Fb.ReplyAllAskforRequest("Here", "Gift", "life");
		Assert.Equal(Enumerable.Repeat(false, 9), answers);

		answers.Clear();
		// My score is set to 7 so that any post or delete would show. After a read-only login, the
		// three calls that need publish permission report false without logging an error.
		FB.Graph.Users["1"].Score = 7;
		Fb.ReadPermissionLogin();
		Fb.ScorePostMe(5);
		Fb.ScoreDeleteMe();
		Fb.SendAndShareCustomStory("cook", "meal", "m1", false);
		Assert.Equal(new[] { false, false, false }, answers);
		Assert.False(Harness.Logged(LogType.Error, ""));
		Fb.PublishPermissionLogin();
		// Once publish permission is given, a score of 0 is refused with an error, my score stays
		// 7, and no request has reached the graph.
		Fb.ScorePostMe(0);
		Assert.True(Harness.Logged(LogType.Error, "score must greater than 0"));
		Assert.Equal(7, FB.Graph.Users["1"].Score);
		Assert.Empty(FB.Graph.Requests);
	}

	[Fact]
	public void StoriesAndInvitesReachTheGraphAndARefreshKeepsOnlyGiftRequests() {
		Harness.Fresh();
		FB.Graph = Graph();
		RequestToMe("g1", "2", "send", "gift", "life");
		RequestToMe("i1", "3", null, "invite");
		Harness.StartGame();
		Fb.ReadPermissionLogin();
		Fb.PublishPermissionLogin();
		bool? story = null, refreshed = null;
		Fb.OnSendAndShareCustomStoryCompleteDelegate = ok => story = ok;
		Fb.SendAndShareCustomStory("cook", "meal", "m1", true);
		Assert.True(story);
		// A story reaches the graph as "ogdemo:<action> <object>=<id>".
		Assert.Equal(new[] { "ogdemo:cook meal=m1" }, FB.Graph.Stories);

		Fb.SendInviteRequest("Play", "Invite", null, Seleter.All);
		// All sends to friends 2, 3 and 4; AppUser only to Bob, the one friend marked as an app
		// user; AppNonUser to Cid and Dee.
		Assert.Equal(new[] { "2::", "3::", "4::" }, Sent());
		Fb.SendInviteRequest("Play", "Invite", null, Seleter.AppUser);
		Assert.Equal(new[] { "2::" }, Sent());
		Fb.SendInviteRequest("Play", "Invite", null, Seleter.AppNonUser);
		Assert.Equal(new[] { "3::", "4::" }, Sent());

		Fb.onRefreshGiftRequestsCompleteDelegate = ok => refreshed = ok;
		// The refresh keeps only the gift: the invite i1, which has no action type, is removed
		// from the graph, and g1 is stored in the Db with its sender's name taken from the graph.
		Fb.RefreshGiftRequests();
		Assert.True(refreshed);
		FacebookAppRequest gift = Assert.Single(Fb.Db.appRequests);
		Assert.Equal(new[] { "g1", "send", "2", "Bob Lee", "life" }, new[] { gift.id, gift.actionType, gift.fromUserId, gift.fromUserName, gift.objectId });
		Assert.Equal(new[] { "g1" }, FB.Graph.Requests.Select(r => r.Id));
	}

	[Fact]
	public void GiftsAndAskForsGoToTheGivenIdsOrThroughTheFriendSelector() {
		Harness.Fresh();
		FB.Graph = Graph();
		Harness.StartGame();
		Fb.ReadPermissionLogin();
		List<bool> answers = new List<bool>();
		Fb.onSendGiftRequestCompleteDelegate = Fb.onSendAskforRequestCompleteDelegate = ok => answers.Add(ok);
		Fb.SendGiftRequest("For you", "Gift", "life", new[] { "3", "4" });
		Assert.Equal(new[] { "3:send:life", "4:send:life" }, Sent());
		Fb.SendAskforRequest("Help", "Ask", "coin", new[] { "2" });
		Assert.Equal(new[] { "2:askfor:coin" }, Sent());
		// This overload takes a count and a friend selector instead of ids; AppUser picks Bob
		// only.
		Fb.SendGiftRequest("For you", "Gift", "life", 10, Seleter.AppUser);
		Assert.Equal(new[] { "2:send:life" }, Sent());
		Fb.SendAskforRequest("Help", "Ask", "coin", 10, Seleter.AppNonUser);
		Assert.Equal(new[] { "3:askfor:coin", "4:askfor:coin" }, Sent());

		// An empty id list sends nothing and reports false, which gives the last two answers.
		Fb.SendGiftRequest("For you", "Gift", "life", new string[0]);
		Fb.SendAskforRequest("Help", "Ask", "coin", new string[0]);
		Assert.Empty(Sent());
		Assert.Equal(new[] { true, true, true, true, false, false }, answers);
	}

	[Fact]
	public void RepliesGoToTheAskersAndReceivedGiftsHandBackTheirObjects() {
		Harness.Fresh();
		FB.Graph = Graph();
		RequestToMe("g1", "2", "send", "gift", "life");
		RequestToMe("g2", "3", "send", "gift", "coin");
		RequestToMe("a1", "2", "askfor", "gift", "life");
		RequestToMe("a2", "4", "askfor", "gift", "life");
		Harness.StartGame();
		Fb.ReadPermissionLogin();
		Fb.RefreshGiftRequests();
		List<bool> replies = new List<bool>();
		List<string> received = new List<string>();
		Fb.onReplyAskforRequestCompleteDelegate = ok => replies.Add(ok);
		Fb.onReceiveGiftCompleteDelegate = objectIds => received.AddRange(objectIds);
		// Replying to a1 sends a gift back to its asker, Bob. ReplyAll then sends only to Dee, so
		// a1 is not answered twice.
		Fb.ReplyAskforRequest("Here", "Gift", "life", new[] { "a1" });
		Assert.Equal(new[] { "2:send:life" }, Sent());
		Fb.ReplyAllAskforRequest("Here", "Gift", "life");
		Assert.Equal(new[] { "4:send:life" }, Sent());
		Assert.Equal(new[] { true, true }, replies);

		// g1 hands back "life", and ReceiveAll then adds only "coin" from g2. After these calls,
		// no request, gifts or asks, is left in the graph, and a refresh finds none.
		Fb.ReceiveGiftRequest(new[] { "g1" });
		Assert.Equal(new[] { "life" }, received);
		Fb.ReceiveAllGiftRequest();
		Assert.Equal(new[] { "life", "coin" }, received);
		Assert.Empty(FB.Graph.Requests);
		Fb.RefreshGiftRequests();
		Assert.Empty(Fb.Db.appRequests);
	}

	[Fact]
	public void ACancelledDialogOrAWrongRequestIdSendsAndDeletesNothing() {
		Harness.Fresh();
		FB.Graph = Graph();
		RequestToMe("g1", "2", "send", "gift", "life");
		RequestToMe("a1", "3", "askfor", "gift", "coin");
		Harness.StartGame();
		Fb.ReadPermissionLogin();
		Fb.RefreshGiftRequests();
		List<bool> answers = new List<bool>();
		Fb.onSendInviteRequestCompleteDelegate = Fb.onSendGiftRequestCompleteDelegate = Fb.onReplyAskforRequestCompleteDelegate = ok => answers.Add(ok);
		Fb.onReceiveGiftCompleteDelegate = objectIds => answers.Add(objectIds.Count > 0);
		// A gift id with an unknown id given to a reply, and an ask id with an unknown id given to
		// a receive, each report false. After that, a cancelled dialog makes the invite, the gift
		// and the reply-all report false: five false answers in all.
		Fb.ReplyAskforRequest("Here", "Gift", "coin", new[] { "g1", "x9" });
		Fb.ReceiveGiftRequest(new[] { "a1", "x9" });
		FB.Graph.PlayerCancelsDialog = true;
		Fb.SendInviteRequest("Play", "Invite", null, Seleter.All);
		Fb.SendGiftRequest("For you", "Gift", "life", new[] { "2" });
		Fb.ReplyAllAskforRequest("Here", "Gift", "coin");
		Assert.Equal(Enumerable.Repeat(false, 5), answers);
		// Nothing was deleted from the graph, and neither request in the Db is left marked as
		// waiting for deletion.
		Assert.Equal(new[] { "g1", "a1" }, FB.Graph.Requests.Select(r => r.Id));
		Assert.Equal(2, Fb.Db.appRequests.Count(r => !r.isWaitForDelete));
	}

	[Fact]
	public void TheBackdoorLogsInShowsMyPictureSharesAndLogsOut() {
		Harness.Fresh();
		FB.Graph = Graph();
		Harness.StartGame();
		// A SpriteRenderer on an object with this name is where "Show Picture" puts my picture;
		// its width 11 is 10 + 1 for user 1.
		SpriteRenderer shown = new GameObject("FacebookPictureSprite").AddComponent<SpriteRenderer>();
		Assert.True(EngineHost.Click("OGFacebook", "Login"));
		EngineHost.Run(1f);
		Assert.True(EngineHost.Click("OGFacebook", "Show Picture"));
		Assert.Equal(11, shown.sprite.texture.width);
		Assert.Equal("Show Picture [ DONE ]", OG.Backdoor.Status);

		Assert.True(EngineHost.Click("OGFacebook", "Share"));
		Assert.True(EngineHost.Click("OGFacebook", "Share to friend[0]"));
		// Shares are recorded as "toId|link"; the plain share has no recipient, and "Share to
		// friend[0]" goes to Bob.
		Assert.Equal(new[] { "|http://www.google.com", "2|http://www.google.com" }, FB.Graph.Shares);
		// The URL carries width, height and type only when they are given; with just the id, only
		// the fixed part and redirect=false remain.
		Assert.Equal("/3/picture?g&width=50&height=60&type=square&redirect=false", Fb.GetPictureURL("3", 50, 60, "square"));
		Assert.Equal("/3/picture?g&redirect=false", Fb.GetPictureURL("3"));

		Assert.True(EngineHost.Click("OGFacebook", "Logout"));
		Assert.False(Fb.IsAppLoggedIn);
	}
}
