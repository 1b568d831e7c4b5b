using UnityEngine;

/// <summary>
/// The start of OG: the component a game's first scene holds. It inits the managers, registers their backdoor sections,
/// and hands the app's pause and resume to each of them.
/// </summary>
public class OGEngine : Singleton<OGEngine> {

	void Start() {
		OG.Datastore.Init();
		OG.Stats.Init();
		OG.Remote.Init(OGKeyTech.Sku, OGKeyTech.OGServerHost);
		OG.AdMgr.Init(OGAdPosition.BottomCentered);
		OG.Facebook.Init();
		OG.RateUs.Init(OGKeyTech.Sku, OGKeyTech.AppleAppId, OGKeyTech.AndroidPackageName, OGKeyTech.OGServerHost, OGKeyTech.MaxNumOfFeedbackPrompt,
			OGKeyTech.RateUsAskTitleInReview, OGKeyTech.RateUsAskMessageInReview, OGKeyTech.RateUsThankTitleInReview, OGKeyTech.RateUsThankMessageInReview,
			OGKeyTech.RateUsAskTitleNonIncent, OGKeyTech.RateUsAskMessageNonIncent, OGKeyTech.RateUsThankTitleNonIncent, OGKeyTech.RateUsThankMessageNonIncent,
			OGKeyTech.RateUsAskTitleIncent, OGKeyTech.RateUsAskMessageIncent, OGKeyTech.RateUsThankTitleIncent, OGKeyTech.RateUsThankMessageIncent);
		Singleton<OGCrossSell>.Instance.Init();

		OG.Datastore._RegisterBackdoor();
		OG.Remote._RegisterBackdoor();
		OG.AdMgr._RegisterBackdoor();
		OG.Facebook._RegisterBackdoor();
		OG.RateUs._RegisterBackdoor();
	}

	void OnApplicationPause(bool pauseStatus) {
		OG.Datastore._OnApplicationPause(pauseStatus);
		OG.Stats._OnApplicationPause(pauseStatus);
		OG.Remote._OnApplicationPause(pauseStatus);
		OG.AdMgr._OnApplicationPause(pauseStatus);
		OG.RateUs._OnApplicationPause(pauseStatus);
	}

	public GameObject InstantiateEnginePrefab(string name) {
		return (GameObject)Instantiate(Resources.Load(name));
	}
}
