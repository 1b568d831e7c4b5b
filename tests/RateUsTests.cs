/*
 * Exercises the OGRateUs rate-us flow end to end through a simulated engine, device and feedback
 * server: incent and non-incent prompts, thank alerts on resume, the feedback form, pending sends,
 * the tutorial and the backdoor entries. Each test starts from Harness.Fresh and
 * Harness.StartGame, then drives alerts with Device.PressButton and advances time with EngineHost
 * frames and runs. The helper properties re-read the singleton, the datastore model and the
 * tutorial object on every access, so they still return the live objects after Harness.Restart.
 * Results are checked through device alerts, analytics design events, server feedbacks and
 * persisted OGRateUsDb counters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RateUsTests {
	static OGRateUs RateUs { get { return Singleton<OGRateUs>.Instance; } }
	static OGRateUsDb Db { get { return OG.Datastore.GetModel<OGRateUsDb>(); } }
	static OGRateUsTutorialController Tutorial { get { return (OGRateUsTutorialController)UnityEngine.Object.FindObjectOfType(typeof(OGRateUsTutorialController)); } }
	static int Events(string id) { return Analytics.DesignEvents.Count(e => e.EventId == id); }
	/// <summary>
	/// Counts only feedbacks filed under OGKeyTech.Sku whose text matches exactly, so a match also
	/// proves the SKU was attached.
	/// </summary>
	static int Received(string comment) { return Harness.Server.Feedbacks.Count(f => f.Key == OGKeyTech.Sku && f.Value == comment); }

	/// <summary>
	/// Pausing and unpausing simulates leaving and returning to the app; the extra second lets
	/// resume-driven work such as thank alerts and pending feedback sends run.
	/// </summary>
	static void Resume() {
		EngineHost.Pause(true);
		EngineHost.Pause(false);
		EngineHost.Run(1f);
	}

	/// <summary>
	/// Steps 0.125 s frames until the condition holds or the limit passes, e.g. 15 s allows at most
	/// 120 frames; the final check lets a condition met on the last frame still count.
	/// </summary>
	static bool RunUntil(Func<bool> done, float maxSeconds) {
		for (float t = 0; t < maxSeconds && !done(); t += 0.125f) EngineHost.Frame(0.125f);
		return done();
	}

	/// <summary>
	/// Button 1 on the feedback offer opens the keyboard; a null text leaves the prefilled message
	/// untouched.
	/// </summary>
	static void WriteFeedback(string text) {
		Assert.True(EngineHost.Click("OGRateUs", "Feedback"));
		Device.PressButton(1);
		if (text != null) Device.Type(text);
		Device.FinishKeyboard();
	}

	[Fact]
	public void InitInstantiatesTheTutorialAndSendsTheFeedbackLeftPending() {
		Harness.Fresh();
		Harness.StartGame();
		// A pending feedback is persisted before the reset so the next startup finds one unsent
		// item.
		Db.comments = "LeftPending";
		Db.numOfPendingFeedbacksToServer = 1;
		OG.Datastore.SaveModelToDisk<OGRateUsDb>();

		EngineHost.Reset();
		RateUs._OnApplicationPause(false);
		Harness.StartGame();
		Assert.False(Tutorial.containerPanel.activeSelf);
		Assert.Equal(1, Received("LeftPending"));
		// The pending counter drops to zero only one frame after the send is seen by the server.
		EngineHost.Frame();
		Assert.Equal(0, Db.numOfPendingFeedbacksToServer);
		// A later resume must not send the same feedback a second time.
		Resume();
		Assert.Equal(1, Received("LeftPending"));
	}

	[Fact]
	public void IncentIsPromptedUntilRatedAndTheDbCountsPromptsAndRatings() {
		Harness.Fresh();
		Harness.StartGame();
		int shown = 0;
		List<string> closed = new List<string>();
		RateUs.onRateUsAlertShownDelegate = () => shown++;
		RateUs.onRateUsAlertClosedDelegate = (isYes, isIncent) => closed.Add(isYes + "/" + isIncent);
		Assert.True(RateUs.ShowIncentRateUsIfConditionsOk());
		Assert.Equal(OGKeyTech.RateUsAskMessageIncent, Device.OpenAlert.Message);
		Assert.Equal(new[] { "No", "Rate Us 5★" }, Device.OpenAlert.Buttons);
		// No (button 0) keeps the incent prompt available, Yes (button 1) stops it, so the third
		// call returns false.
		Device.PressButton(0);
		Assert.True(RateUs.ShowIncentRateUsIfConditionsOk());
		Device.PressButton(1);
		Assert.False(RateUs.ShowIncentRateUsIfConditionsOk());
		RateUs.ShowNonincentRateUs();
		Assert.Equal(OGKeyTech.RateUsAskMessageNonIncent, Device.OpenAlert.Message);
		Device.PressButton(1);

		Assert.Equal(3, shown);
		// Each entry is isYes/isIncent; the refused third incent call neither fires the shown
		// delegate nor adds a close.
		Assert.Equal(new[] { "False/True", "True/True", "True/False" }, closed);
		Harness.Restart();
		// After restart the counters come from disk: two incent prompts, one incent rating, one
		// non-incent prompt and rating.
		Assert.Equal(new[] { 2, 1, 1, 1 }, new[] { Db.incentPromptedCount, Db.incentRatedCount, Db.nonincentPromptedCount, Db.nonincentRatedCount });
		Assert.False(RateUs.ShowIncentRateUsIfConditionsOk());
	}

	[Fact]
	public void TimedIncentFollowsTheNormalTimingString() {
		Harness.Fresh();
		Harness.StartGame();
		// The first timed prompt appears at 120 s, not at 119 s; after a No, another 600 s must
		// pass.
		EngineHost.Run(119f, 1f);
		Assert.False(RateUs.ShowIncentRateUsIfConditionsAndTimingOk());
		EngineHost.Run(1f, 1f);
		Assert.True(RateUs.ShowIncentRateUsIfConditionsAndTimingOk());
		Assert.Equal(OGKeyTech.RateUsAskTitleIncent, Device.OpenAlert.Title);
		Device.PressButton(0);
		EngineHost.Run(599f, 1f);
		Assert.False(RateUs.ShowIncentRateUsIfConditionsAndTimingOk());
		EngineHost.Run(1f, 1f);
		Assert.True(RateUs.ShowIncentRateUsIfConditionsAndTimingOk());
	}

	[Fact]
	public void InReviewTheTimedPromptFollowsItsOwnStringAndARatingIsThankedWithoutReward() {
		Harness.Fresh();
		Harness.ServeConfig("live", 2, inReview: true);
		Harness.StartGame();
		// In review the first prompt comes at 60 s instead of 120 s, and the next at 299 s after
		// the thank alert is closed.
		EngineHost.Run(59f, 1f);
		Assert.False(RateUs.ShowIncentRateUsIfConditionsAndTimingOk());
		EngineHost.Run(1f, 1f);
		Assert.True(RateUs.ShowIncentRateUsIfConditionsAndTimingOk());
		Assert.Equal(OGKeyTech.RateUsAskTitleInReview, Device.OpenAlert.Title);
		Assert.Equal(new[] { "Later", "Rate Us!" }, Device.OpenAlert.Buttons);
		Device.PressButton(1);
		Assert.Single(Device.AppStoreOpenings);
		Resume();
		Assert.Equal(OGKeyTech.RateUsThankMessageInReview, Device.OpenAlert.Message);
		Device.PressButton(0);
		// One Yes plus the thank acknowledgement gives two InReview:Yes events, and no Incent:Yes
		// is logged.
		Assert.Equal(2, Events("OGRateUs:InReview:Yes"));
		Assert.Equal(0, Events("OGRateUs:Incent:Yes"));

		EngineHost.Run(298f, 1f);
		Assert.False(RateUs.ShowIncentRateUsIfConditionsAndTimingOk());
		EngineHost.Run(1f, 1f);
		Assert.True(RateUs.ShowIncentRateUsIfConditionsAndTimingOk());
		Device.PressButton(1);
		Assert.Equal(3, Events("OGRateUs:InReview:Yes"));
	}

	[Fact]
	public void YesOpensTheStoreAndTheNextResumeThanksForTheKindOfPrompt() {
		Harness.Fresh();
		Harness.StartGame();
		RateUs.ShowIncentRateUsIfConditionsOk();
		Device.PressButton(1);
		Device.AppStoreOpening store = Assert.Single(Device.AppStoreOpenings);
		Assert.Equal(new[] { OGKeyTech.AppleAppId, OGKeyTech.AndroidPackageName }, new[] { store.AppleAppId, store.AndroidPackageName });
		// Yes opens the store with the configured ids and shows no alert until the app resumes.
		Assert.Null(Device.OpenAlert);
		Resume();
		Assert.Equal(OGKeyTech.RateUsThankMessageIncent, Device.OpenAlert.Message);
		Assert.Equal(new[] { "Got it!" }, Device.OpenAlert.Buttons);
		Device.PressButton(0);
		// The thank alert is shown once; a second resume shows nothing.
		Resume();
		Assert.Null(Device.OpenAlert);

		RateUs.ShowNonincentRateUs();
		Device.PressButton(1);
		RateUs.ShowNonincentRateUs();
		Device.PressButton(1);
		Resume();
		Assert.Equal(OGKeyTech.RateUsThankMessageNonIncent, Device.OpenAlert.Message);
		Device.PressButton(0);
		RateUs.ShowNonincentRateUs();
		Device.PressButton(0);
		// Totals are one event per Yes plus one per thank acknowledgement: incent 1+1=2,
		// non-incent 2+1=3, with one non-incent No.
		Assert.Equal(new[] { 2, 3, 1 }, new[] { Events("OGRateUs:Incent:Yes"), Events("OGRateUs:NonIncent:Yes"), Events("OGRateUs:NonIncent:No") });
		Assert.Equal(3, Device.AppStoreOpenings.Count);
	}

	[Fact]
	public void NoOffersFeedbackOnceAndATypedTextIsPostedWithTheSku() {
		Harness.Fresh();
		Harness.StartGame();
		RateUs.ShowNonincentRateUs();
		Device.PressButton(0);
		// The feedback offer after a No is delayed: absent at 0.125 s, open at 0.25 s.
		EngineHost.Run(0.125f);
		Assert.Null(Device.OpenAlert);
		EngineHost.Run(0.125f);
		Assert.Equal("Help us improve?", Device.OpenAlert.Title);
		Device.PressButton(0);
		Assert.False(Device.KeyboardOpen);
		// A second No within the same run produces no offer, so feedback is offered only once.
		RateUs.ShowNonincentRateUs();
		Device.PressButton(0);
		EngineHost.Run(1f);
		Assert.Null(Device.OpenAlert);

		Assert.True(EngineHost.Click("OGRateUs", "Feedback"));
		Device.PressButton(1);
		Assert.True(Device.KeyboardOpen);
		Assert.Equal(OGKeyTech.FeedbackPrefillMessage, Device.KeyboardText);
		Device.Type("MoreLevels");
		Device.FinishKeyboard();
		Assert.Equal(1, Received("MoreLevels"));
		Assert.Equal("Feedback Sent!", Device.OpenAlert.Title);
	}

	[Fact]
	public void AnEmptyOrUntouchedFeedbackIsNotSent() {
		Harness.Fresh();
		Harness.StartGame();
		int before = Harness.Server.Feedbacks.Count;
		// A null text keeps the prefill and "  " is whitespace; neither is posted, no "Feedback
		// Sent!" alert appears and numOfFeedback stays 0.
		WriteFeedback(null);
		WriteFeedback("  ");
		Resume();
		Assert.Equal(before, Harness.Server.Feedbacks.Count);
		Assert.DoesNotContain(Device.Alerts, a => a.Title == "Feedback Sent!");
		Assert.Equal(0, Db.numOfFeedback);
	}

	[Fact]
	public void FeedbackWrittenWhileTheServerIsDownIsSentOnALaterResume() {
		Harness.Fresh();
		Harness.StartGame();
		// The finally block restarts the server on the port from OGServerHost so later steps and
		// tests have a server again.
		Harness.Server.Stop();
		try {
			WriteFeedback("WhileDown");
			Resume();
			Assert.Equal(0, Received("WhileDown"));
			Assert.Equal(1, Db.numOfPendingFeedbacksToServer);
		} finally {
			Harness.Server.Start(new Uri(OGKeyTech.OGServerHost).Port);
		}
		Resume();
		Assert.Equal(1, Received("WhileDown"));
		Assert.Equal(0, Db.numOfPendingFeedbacksToServer);
	}

	[Fact]
	public void TheTutorialPlaysToTheStoreAndItsReplayAndGoToStoreButtonsWork() {
		Harness.Fresh();
		Harness.StartGame();
		int closed = 0;
		RateUs.onRateUsTutorialClosedDelegate = () => closed++;
		OGRateUsTutorialController tutorial = Tutorial;
		RateUs.ShowTutorial();
		Assert.True(tutorial.containerPanel.activeSelf);
		// Left alone, the tutorial reaches the store within 15 s, hides its panel and fires the
		// closed delegate once.
		Assert.True(RunUntil(() => Device.AppStoreOpenings.Count == 1, 15f));
		Assert.False(tutorial.containerPanel.activeSelf);
		Assert.Equal(1, closed);

		RateUs.ShowTutorial();
		Assert.True(RunUntil(() => tutorial.actionReplayBtn.activeInHierarchy, 15f));
		// Replay hides the action panel and plays again until the go-to-store button appears.
		tutorial.actionReplayBtn.GetComponent<Button>().Click();
		Assert.False(tutorial.actionPanel.activeSelf);
		Assert.True(RunUntil(() => tutorial.actionGoAppStoreBtn.activeInHierarchy, 15f));
		tutorial.actionGoAppStoreBtn.GetComponent<Button>().Click();
		Assert.True(RunUntil(() => Device.AppStoreOpenings.Count == 2, 2f));
		// Ten more seconds must add no store opening, so the replayed run opens the store only
		// through the button.
		EngineHost.Run(10f);
		Assert.Equal(2, Device.AppStoreOpenings.Count);
		Assert.Equal(2, closed);
		Assert.False(tutorial.containerPanel.activeSelf);
		Assert.DoesNotContain(UnityEngine.Debug.Entries, e => e.Key == LogType.Error);
	}

	[Fact]
	public void TheBackdoorShowsThePromptsAndResetDataDeletesTheDb() {
		Harness.Fresh();
		Harness.StartGame();
		string dbFile = Path.Combine(Application.persistentDataPath, "Datastores", "OGRateUsDb.xml");
		Assert.True(EngineHost.Click("OGRateUs", "Show Incent"));
		Device.PressButton(1);
		// After the rating in the previous step, the conditioned entry shows no alert.
		Assert.True(EngineHost.Click("OGRateUs", "Show Incent (with conditions)"));
		Assert.Null(Device.OpenAlert);
		Assert.True(EngineHost.Click("OGRateUs", "Show Non-Incent"));
		Assert.Equal(OGKeyTech.RateUsAskTitleNonIncent, Device.OpenAlert.Title);
		Assert.True(EngineHost.Click("OGRateUs", "Show Tutorial"));
		Assert.True(Tutorial.containerPanel.activeSelf);
		// The rating is already written to the XML file on disk without a restart.
		Assert.Contains("<incentRatedCount>1</incentRatedCount>", File.ReadAllText(dbFile));

		Assert.True(EngineHost.Click("OGRateUs", "Reset Data"));
		// Reset Data deletes the file, and after restart the incent prompt is allowed again.
		Assert.False(File.Exists(dbFile));
		Assert.Equal("[OGRateUs] Data Cleared!", OG.Backdoor.Status);
		Harness.Restart();
		Assert.True(RateUs.ShowIncentRateUsIfConditionsOk());
	}
}
