/*
 * Runs the game's rate-us and feedback prompts and keeps their counters in a persisted OGRateUsDb
 * model. Init must run first: it stores the texts and store ids, loads and migrates the model,
 * creates the tutorial prefab and starts sending any queued feedback. A Show method picks
 * in-review, incentivised or non-incentivised text and shows a native alert. Its dismissal
 * callback either opens the store, updates counters, notifies listeners and logs analytics, or, on
 * a decline, may lead into a feedback alert whose keyboard text is queued and posted to the
 * server. On app resume, queued feedback is retried and a pending thank-you alert is shown.
 */
using System;
using System.Collections;
using UnityEngine;

	
public class OGRateUs : Singleton<OGRateUs>, IOGRateUs
{
	#region Singleton Pattern	
	public OGRateUs ()
	{
		
	}
	#endregion
		
	/// <summary>
	/// Keys under which the last-shown time is stored for the timing checks. In-review mode and
	/// normal mode each have their own key, so each mode keeps its own cooldown.
	/// </summary>
	private const string OGRateUsShowTimingIdentifier = "OGRateUsShowTimingId";
	private const string OGRateUsInReviewShowTimingIdentifier = "OGRateUsInReviewShowTimingId";
	
	/// <summary>
	/// Schema version the code expects; LoadDb steps a stored model's version up to this value.
	/// </summary>
	private const int OGRateUsAppDsVersion = 1;
	/// <summary>
	/// Cap on how many feedback alerts can follow a declined rate-us prompt; Init replaces this
	/// default with the caller's value.
	/// </summary>
	private int maxNumOfFeedbackPrompt = 1;
	
	private GameObject tutorialPrefab;
	private OGRateUsTutorialController tutorialController;
	
	private string 	sku;
	private string 	serverHost;
	private string	appleAppId;
	private string 	androidPackageName;
	
	private string	askTitleInReview;
	private string 	askMessageInReview;
	private string	thankTitleInReview;
	private string 	thankMessageInReview;
	
	private string	askTitleNonIncent;
	private string 	askMessageNonIncent;
	private string	thankTitleNonIncent;
	private string 	thankMessageNonIncent;
	
	private string	askTitleIncent;
	private string 	askMessageIncent;
	private string	thankTitleIncent;
	private string 	thankMessageIncent;
	
	private bool 	m_logEnabled = false;
	
	/// <summary>
	/// Type of the most recent prompt, set by ShowRateUs and read later by the dismissal callback
	/// and the thank-you alert. Both therefore follow the last prompt shown.
	/// </summary>
	private bool 	isIncent 		= false;
	/// <summary>
	/// Loaded in Init; the feedback sender and the thank-you coroutine return early while it is
	/// still null.
	/// </summary>
	private OGRateUsDb db;
	
	public void Init(string sku
		, string appleAppId
		, string androidPackageName
		, string serverHost
		, int maxNumOfFeedbackPrompt
		, string askTitleInReview, string askMessageInReview, string thankTitleInReview, string thankMessageInReview
		, string askTitleNonIncent, string askMessageNonIncent, string thankTitleNonIncent, string thankMessageNonIncent
		, string askTitleIncent, string askMessageIncent, string thankTitleIncent, string thankMessageIncent
		)
	{
		// When the feature is off, nothing is stored or loaded, and the public show methods below
		// return on the same check.
		if(!OGKey.EnableTech)
			return;
			
		this.sku 					= sku;
		this.appleAppId 			= appleAppId;
		this.androidPackageName 	= androidPackageName;
		this.serverHost				= serverHost;
		this.maxNumOfFeedbackPrompt = maxNumOfFeedbackPrompt;
		
		this.askTitleInReview		= askTitleInReview;
		this.askMessageInReview		= askMessageInReview;
		this.thankTitleInReview		= thankTitleInReview;
		this.thankMessageInReview	= thankMessageInReview;
		
		this.askTitleNonIncent		= askTitleNonIncent;
		this.askMessageNonIncent	= askMessageNonIncent;
		this.thankTitleNonIncent	= thankTitleNonIncent;
		this.thankMessageNonIncent	= thankMessageNonIncent;
		
		this.askTitleIncent			= askTitleIncent;
		this.askMessageIncent		= askMessageIncent;
		this.thankTitleIncent		= thankTitleIncent;
		this.thankMessageIncent		= thankMessageIncent;
		
		db = LoadDb();
		
		// The prefab is created only on the first Init, so calling Init again reuses the existing
		// tutorial.
		if(tutorialController == null) {
			tutorialPrefab = Singleton<OGEngine>.Instance.InstantiateEnginePrefab("OGRateUsTutorialPrefab");
			tutorialPrefab.SetActive(true);
			tutorialController = tutorialPrefab.GetComponentInChildren<OGRateUsTutorialController>();
		}
		
		if(tutorialController == null) {
			Debug.LogError("[OGRateUs] Failed to initialize Tutorial Script. (this.tutorialScript==null)");
		}
		else {
			if(m_logEnabled) Debug.Log("[OGRateUs] Init successful!\n(TutorialScript initialized too)\n\n");
		}
		
		// Sends any feedback still queued in the stored model from an earlier session.
		StartCoroutine(SendPendingFeedbackCoroutine());
	}
	
	#region Logging
	public bool LogEnabled {
		get { return m_logEnabled; }
		set { m_logEnabled = value; }
	}
	#endregion
	
	#region OnRateUsAlertClosed Delegate
	
	/// <summary>
	/// isYes is true when the user accepted the prompt; isIncent reports the type of the prompt
	/// that was closed.
	/// </summary>
	public delegate void OnRateUsAlertClosedDelegate(bool isYes, bool isIncent);
	
	public OnRateUsAlertClosedDelegate onRateUsAlertClosedDelegate {
		get;
		set;
	}
	#endregion
	
	#region OnRateUsAlertShown Delegate
	
	public delegate void OnRateUsAlertShownDelegate();
	
	public OnRateUsAlertShownDelegate onRateUsAlertShownDelegate {
		get;
		set;
	}
	#endregion
	
	#region OnRateUsTutorialClosed Delegate
	
	public delegate void OnRateUsTutorialClosedDelegate();
	
	public OnRateUsTutorialClosedDelegate onRateUsTutorialClosedDelegate {
		get;
		set;
	}
	#endregion
	
	
	#region Show Incent
	public bool ShowIncentRateUsIfConditionsOk() {
		if(!OGKey.EnableTech)
			return false;
		
		// An incentivised prompt is offered only until the user has accepted one outside review
		// mode, because only that path increments incentRatedCount.
		if(db.incentRatedCount>0) {
			if(m_logEnabled) Debug.Log("[OGRateUs] ShowRateUsSystemPrompt :: Not prompting. Reason: [ User has received incent reward before. ]");
			return false;
		}
		
		// Even on the incentive path, review mode switches ShowRateUs to the in-review texts.
		ShowRateUs(true, Singleton<OGRemote>.Instance.Config.InReview);
		return true;
	}
	
	public bool ShowIncentRateUsIfConditionsAndTimingOk() {
		
		if(!OGKey.EnableTech)
			return false;
		
		// Review mode and normal mode use separate timing settings and keys. The shown time is
		// recorded only after a prompt was actually shown, so a call blocked by the rated-count
		// check is retried on the next call.
		if(Singleton<OGRemote>.Instance.Config.InReview && OGUtil.CheckTimeInSecondsReached(OG.Remote.Config.OGRateUsInReviewShowTimingString, OGRateUsInReviewShowTimingIdentifier)) {
			bool isRateUsValid = ShowIncentRateUsIfConditionsOk();
			if(isRateUsValid) OGUtil.SetTimeInSecondsReached(OGRateUsInReviewShowTimingIdentifier);
			return isRateUsValid;
		} else if(!Singleton<OGRemote>.Instance.Config.InReview && OGUtil.CheckTimeInSecondsReached(OG.Remote.Config.OGRateUsShowTimingStringForV4, OGRateUsShowTimingIdentifier)) {
			bool isRateUsValid = ShowIncentRateUsIfConditionsOk();
			if(isRateUsValid) OGUtil.SetTimeInSecondsReached(OGRateUsShowTimingIdentifier);
			return isRateUsValid;
		}
		return false;
	}
	#endregion
	
	#region Show Nonincent
	
	public void ShowNonincentRateUs() {
		if(!OGKey.EnableTech)
			return;
		
		ShowRateUs(false, Singleton<OGRemote>.Instance.Config.InReview);
	}
	#endregion
	
	#region Show Feedback
	/// <summary>
	/// Short delay between the rate-us alert closing and the feedback alert opening.
	/// </summary>
	private IEnumerator ShowAlertToFeedbackCoroutine() {
		yield return new WaitForSeconds(0.2f);
		ShowAlertToFeedback();
	}
	
	public void ShowAlertToFeedback() {
		if(!OGKey.EnableTech)
			return;
		
		// Counted when shown, so the check in OnRateUsAlertDismissed against
		// maxNumOfFeedbackPrompt limits repeats. This change is written to disk only when the
		// model is next saved.
		db.numOfFeedbackPrompt++;
		Singleton<OGNativeHelper>.Instance.ShowAlert(
			"Help us improve?", 
			"Is there anything we can do to make this game more fun?",
			"No",
			"Yes!"
			, OnFeedbackAlertDismissed);
		
	}
	#endregion
	
	#region Show Rate Us
	
	private void ShowRateUs(bool isIncent, bool isInReview) {
		
		this.isIncent = isIncent;
		
		// Listeners hear about the prompt before the alert appears.
		if(Singleton<OGRateUs>.Instance.onRateUsAlertShownDelegate!=null) {
			if(Singleton<OGRateUs>.Instance.LogEnabled) Debug.Log("<<<<< [CALLBACK OGRateUs] OnRateUsTutorialShown called - Shown");
			Singleton<OGRateUs>.Instance.onRateUsAlertShownDelegate();
		}
		
		// In review mode the in-review text is shown, and the method returns before any prompted
		// counter is updated or the model is saved.
		if (isInReview) {
			Singleton<OGNativeHelper>.Instance.ShowAlert(
				askTitleInReview, 
				askMessageInReview,
				"Later",
				"Rate Us!"
				, OnRateUsAlertDismissed);
			return;
		}
		if(isIncent) {
			Singleton<OGNativeHelper>.Instance.ShowAlert(
				askTitleIncent, 
				askMessageIncent,
				"No",
				"Rate Us 5★"
				, OnRateUsAlertDismissed);
			
			db.incentPromptedCount++;
			db.incentLastPromptedAppTimeSeconds = OG.Stats.AppTimeInSeconds;
		}
		else {
			Singleton<OGNativeHelper>.Instance.ShowAlert(
				askTitleNonIncent, 
				askMessageNonIncent,
				"No",
				"Rate Us 5★"
				, OnRateUsAlertDismissed);
			
			db.nonincentPromptedCount++;
			db.nonincentLastPromptedAppTimeSeconds = OG.Stats.AppTimeInSeconds;
		}
			
		// Persists the prompted counter and last-prompted time just set.
		OG.Datastore.SaveModelToDisk<OGRateUsDb>();
	}
	
	public void ShowTutorial() {
		tutorialController.ShowAnimation();
	}
	
	/// <summary>
	/// Also called by the tutorial controller when its countdown ends or its store button is used.
	/// It fires the tutorial-closed listener before leaving for the store.
	/// </summary>
	public void __OpenAppStore() {
		if(Singleton<OGRateUs>.Instance.onRateUsTutorialClosedDelegate!=null) {
			if(Singleton<OGRateUs>.Instance.LogEnabled) Debug.Log("<<<<< [CALLBACK OGRateUs] OnRateUsTutorialClosed called - Closed");
			Singleton<OGRateUs>.Instance.onRateUsTutorialClosedDelegate();
		}
		
		Singleton<OGNativeHelper>.Instance.OpenDeviceAppStore(appleAppId, androidPackageName);
		
		if(m_logEnabled) {
			Debug.LogFormat("[OGRateUs] Opening App Store: appleAppId=[ {0} ], androidPackageName=[ {1} ]"
				, appleAppId, androidPackageName
				);
		}
	}
	#endregion
	
	#region OGNativeHelper Callbacks

	/// <summary>
	/// Index 0 is handled as a decline; any other index counts as an acceptance.
	/// </summary>
	private void OnRateUsAlertDismissed(int buttonIndex) {
		
		bool isYes = false;
		
		if(buttonIndex==0) {
			// Example with maxNumOfFeedbackPrompt 1: on the first decline numOfFeedbackPrompt is
			// 0, so the feedback alert opens and the count becomes 1; later declines skip it. It
			// is also skipped once any feedback has been submitted.
			if(db.numOfFeedbackPrompt < maxNumOfFeedbackPrompt && db.numOfFeedback==0) StartCoroutine(ShowAlertToFeedbackCoroutine());
			isYes = false;
		}
		else {
			Singleton<OGRateUs>.Instance.__OpenAppStore();
			
			// Read on the next resume by SayThankYouOnAppResumeCoroutine to show the thank-you
			// alert.
			db.isPendingThankYou = true;
			
			// An acceptance counts as incentivised only outside review mode; in review mode it is
			// recorded in the non-incentivised counters.
			if(isIncent && !Singleton<OGRemote>.Instance.Config.InReview) { 
				db.incentRatedCount++; 
				db.incentLastRatedAppTimeSeconds = OG.Stats.AppTimeInSeconds;
			} else { 
				db.nonincentRatedCount++; 
				db.nonincentLastRatedAppTimeSeconds = OG.Stats.AppTimeInSeconds;
			}
			
			OG.Datastore.SaveModelToDisk<OGRateUsDb>();
			isYes = true; 
		}
		
		if(onRateUsAlertClosedDelegate!=null) {
			if(Singleton<OGRateUs>.Instance.LogEnabled) Debug.Log("<<<<< [CALLBACK OGRateUs] OnRateUsAlertClosed called - isYes="+isYes+", isIncent="+isIncent);
			onRateUsAlertClosedDelegate(isYes, isIncent);
		}

        string yesNo = isYes ? "Yes": "No";
        string incentKey = isIncent? "Incent": "NonIncent";
        // The split event is logged on every close, while the once-only event is sent only for an
        // acceptance. Both are keyed by prompt type, or by review mode when it is on.
        if (!Singleton<OGRemote>.Instance.Config.InReview) {
		    Singleton<OGAnalytics>.Instance.DesignEventSplitNTimes("OGRateUs", incentKey, yesNo, OG.Stats.AppTimeInSeconds);

            if(isYes) {
                Singleton<OGAnalytics>.Instance.DesignEventOnlyOnce("OGRateUs." + incentKey + ".Yes", "OGRateUs", incentKey, yesNo, OG.Stats.AppTimeInSeconds);
            }
        } else {
            Singleton<OGAnalytics>.Instance.DesignEventSplitNTimes("OGRateUs", "InReview", yesNo, OG.Stats.AppTimeInSeconds);
            if(isYes) {
                Singleton<OGAnalytics>.Instance.DesignEventOnlyOnce("OGRateUs.InReview.Yes", "OGRateUs", "InReview", yesNo, OG.Stats.AppTimeInSeconds);
            }
        }
	}
	
	/**
	 * Callback for OGNativeHelper. 
	 * 
	 * @param buttonIndex
	 * 		0 if "No", 1 if "Yes!"
	 */
	private void OnFeedbackAlertDismissed(int buttonIndex) {
		
		if(buttonIndex == 1) {
			Singleton<OGNativeHelper>.Instance.OpenKeyboard(OGKeyTech.FeedbackPrefillMessage, OnKeyboardDone);
		}
	}	
	
	private void OnKeyboardDone(string feedback) {
		
		// Input that is empty after trimming, or the unchanged prefilled message, counts as no
		// feedback and is not posted.
		if(feedback.Trim().Length==0 || feedback.Trim() == OGKeyTech.FeedbackPrefillMessage) {
			// no input
			if(m_logEnabled) Debug.Log("Feedback is empty, feedback will NOT be sent to server.");
		}
		else {
			
			Singleton<OGNativeHelper>.Instance.ShowAlert(
				"Feedback Sent!", 
				"Thank you for your kind feedbacks! We will work on these suggestions as soon as we can!",
				"OK");
			
			PostFeedbackToOGServer(feedback);
		}
	}
	
	#endregion
	
	
	#region Say Thank you on app resume
	private void SayThankYouOnAppResume() {
		StartCoroutine(SayThankYouOnAppResumeCoroutine());
	}
	
	private IEnumerator SayThankYouOnAppResumeCoroutine() {
		
		// Before Init has stored a host and loaded the model, there is nothing to show.
		if (serverHost == null || db == null) yield break;
		
		yield return new WaitForSeconds(0.5f);
		
		if (db.isPendingThankYou) {
			
			// Cleared before the alert is shown, so the thank-you appears once per acceptance.
			// This change stays in memory until the model is next saved.
			db.isPendingThankYou = false;
			
			if (!Singleton<OGRemote>.Instance.Config.InReview) {
				if(isIncent) {
					Singleton<OGNativeHelper>.Instance.ShowAlert(
						thankTitleIncent, 
						thankMessageIncent,
						"Got it!"
					);
				}
				else {
					Singleton<OGNativeHelper>.Instance.ShowAlert(
						thankTitleNonIncent, 
						thankMessageNonIncent,
						"Got it!"
					);
				}
			} else {
				Singleton<OGNativeHelper>.Instance.ShowAlert(
					thankTitleInReview, 
					thankMessageInReview,
					"Got it!"
				);
			}
		}
	}
	#endregion
	
	#region OGRateUsDb
	
	/// <summary>
	/// Each stored version below OGRateUsAppDsVersion passes through the switch and is raised by
	/// one. A new model at version 0 hits case 0, makes no change and leaves at 1. The result is
	/// saved so the raised version persists.
	/// </summary>
	private OGRateUsDb LoadDb() {
		OGRateUsDb db = OG.Datastore.GetModel<OGRateUsDb>();
		
		for(; db.OGRateUsDbDsVersion<OGRateUsAppDsVersion; db.OGRateUsDbDsVersion++) {
			switch(db.OGRateUsDbDsVersion) {
				case 0: break;
				
				default: continue;
			}
		}
		
		OG.Datastore.SaveModelToDisk<OGRateUsDb>();
		
		if(m_logEnabled) OGUtil.ConvertObjectToXmlString(db, "OGRateUs Db", true);
		
		return db;
	}
	#endregion
	
	
	#region Feedback
	/**
	 * Posts feedbackMessage to server. The parameter is a STRING.
	 */
	public void PostFeedbackToOGServer(string comment) {
		// Only the latest comment text is kept; the pending count drives the sender's loop.
		db.numOfFeedback ++;
		db.comments = comment;
		db.numOfPendingFeedbacksToServer ++;
		StartCoroutine(SendPendingFeedbackCoroutine());
	}
	
	
	
	/// <summary>
	/// Guards SendPendingFeedbackCoroutine so that Init, new feedback and app resume cannot run
	/// overlapping posts.
	/// </summary>
	private bool isPerformingPost = false;
	
	private IEnumerator SendPendingFeedbackCoroutine() {
		
		// A second start while a post is running ends at once.
		if(isPerformingPost) yield break;
		isPerformingPost = true;
		
		if (serverHost == null || db == null) { isPerformingPost = false; yield break; }
		
		while(db.numOfPendingFeedbacksToServer>0) {
			
			if(m_logEnabled) Debug.Log("[OGRateUs] PostFeedbackToOGServer () :: Post feedback to OGSERVER ... [ START ]");
			// Snapshot of the count covered by this request. Feedback queued while the request is
			// in flight stays pending after the subtraction, so the loop posts again.
			int numOfFeedbacks 	= db.numOfPendingFeedbacksToServer;
			string url 				= serverHost+"/api/post-rateus-feedback";
			string comment		= db.comments;
			
			// Keeps only the last 32760 characters: a 40000-character comment is cut to characters
			// 7240 through 39999 before escaping.
			if(comment.Length>32760) {
				comment = comment.Substring(comment.Length-32760);
			}
			
			comment = Uri.EscapeDataString(comment);

			WWWForm form = new WWWForm();
			form.AddField("sku"			, sku			);
			if(comment==null) comment = "No Comment";
			form.AddField("comment"	, comment);

			if(m_logEnabled) Debug.Log(string.Format("[OGRateUs] Posting to url=[ {0} ], sku=[ {1} ], comment=[ {2} ]", url, sku, comment));

			form.headers["Content-Type"] = "text/plain; charset=utf-8";
			using (WWW www = new WWW (url, form.data, form.headers)) {
				yield return www;
				// On error the pending count is left unchanged, so the same feedback is retried on
				// the next Init or resume.
				if(!string.IsNullOrEmpty(www.error)) {
					// error occurred
					if(m_logEnabled) Debug.LogWarning("[OGRateUs] SendPendingFeedbackCoroutine - www.error = " + www.error);
					isPerformingPost = false;
					yield break;
				} else {
					// post successful
					db.numOfPendingFeedbacksToServer -= numOfFeedbacks;
					if(m_logEnabled) Debug.Log("[OGRateUs] PostFeedbackToOGServer () :: Post feedback to OGSERVER ... SUCCESS [ DONE ], Server Response: [" + www.text + "]");
				}
			}
		}
		
		yield return null;
		isPerformingPost = false;
	}
	#endregion
	
	
	#region Backdoor
	/// <summary>
	/// These helpers call the show paths directly for testing. These two force normal mode and skip
	/// both the EnableTech check and the rated-count check.
	/// </summary>
	public void _ShowIncentRateUs() {
		ShowRateUs(true, false);
	}
	
	public void _ShowNonincentRateUs() {
		ShowRateUs(false, false);
	}
	
	public void _ShowFeedback() {
		ShowAlertToFeedback();
	}
	
	public void _ShowTutorial() {
		ShowTutorial();
	}
	
	public void _ShowIncentRateUsWithConditions() {
		ShowIncentRateUsIfConditionsOk();
	}
	
	public void _ShowNonIncentRateUsWithConditions() {
		ShowNonincentRateUs();
	}
	
	public void _ShowIncentRateUsIfConditionsAndTimingOk() {
		ShowIncentRateUsIfConditionsAndTimingOk();
	}
	
	public void _ClearData() {
		OG.Datastore.__DeleteModelFromDisk<OGRateUsDb>();
		if(m_logEnabled) Debug.Log("[OGRateUs] ClearData() :: Completed!");
		OGUtil.SendStatusToBackdoor("[OGRateUs] Data Cleared!");
	}
	
	/// <summary>
	/// Adds this feature's debug buttons to the backdoor panel, each mapped to one of the helpers
	/// above.
	/// </summary>
	public void _RegisterBackdoor() {
		OG.Backdoor.AddTitle("[ OGRateUs ]");
		OG.Backdoor.AddButton("Enable/Disable Logs", ()=> {
			OG.RateUs.LogEnabled = !OG.RateUs.LogEnabled;
			OGUtil.SendStatusToBackdoor("RateUs Log Enabled = " + OG.RateUs.LogEnabled);
		});
		OG.Backdoor.AddButton("Show Incent", _ShowIncentRateUs);
		OG.Backdoor.AddButton("Show Incent (with conditions)", _ShowIncentRateUsWithConditions);
		OG.Backdoor.AddButton("Show Incent (timed)", _ShowIncentRateUsIfConditionsAndTimingOk);
		OG.Backdoor.AddButton("Show Non-Incent", _ShowNonincentRateUs);
		OG.Backdoor.AddButton("Show Non-Incent (with conditions)", _ShowNonIncentRateUsWithConditions);
		OG.Backdoor.AddButton("Feedback", _ShowFeedback);
		OG.Backdoor.AddButton("Show Tutorial", _ShowTutorial);
		OG.Backdoor.AddSpacing();
		OG.Backdoor.AddButton("Reset Data", _ClearData);
	}
	#endregion
	
	
	#region OnApplicationPause Callback
	/// <summary>
	/// Has to be forwarded from the game's pause events; on resume it retries queued feedback and
	/// starts the thank-you check.
	/// </summary>
	public void _OnApplicationPause(bool pauseStatus) {
		
		if(!OGKey.EnableTech)
			return;
		
		if(pauseStatus) { 
			// paused
			
		} else { 
			//resumed
			StartCoroutine(SendPendingFeedbackCoroutine());
			SayThankYouOnAppResume();
		}
	}
	#endregion
}
	
/// <summary>
/// Persisted state held by the datastore. The AppTimeSeconds fields store OG.Stats.AppTimeInSeconds
/// at the moment of the prompt or the acceptance.
/// </summary>
public class OGRateUsDb
{
	public int OGRateUsDbDsVersion = 0;
	
	public int 		incentPromptedCount 				= 0;
    public int      incentLastPromptedAppTimeSeconds    = 0;
	public int 		incentRatedCount					= 0;
    public int      incentLastRatedAppTimeSeconds       = 0;
	
	public int 		nonincentPromptedCount				= 0;
    public int      nonincentLastPromptedAppTimeSeconds = 0;
	public int 		nonincentRatedCount					= 0;
    public int      nonincentLastRatedAppTimeSeconds    = 0;
	
	public int		numOfFeedback						= 0;
	public int		numOfFeedbackPrompt					= 0;
	public bool		isPendingThankYou					= false;
	public string 	comments;
	/// <summary>
	/// Number of submitted comments not yet posted to the server; only the latest text is kept in
	/// comments.
	/// </summary>
	public int 		numOfPendingFeedbacksToServer		= 0;
}
