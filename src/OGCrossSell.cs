using UnityEngine;

/// <summary>
/// The state of a cross-sold app in OGCrossSellDb.
/// </summary>
public enum CsAppStatus {
	New,
	Clicked
}

/// <summary>
/// OGCrossSell: the full-page ad of another app (a CsApp: its config and its data).
/// The game sets ShownApp when it shows the ad; the ad's buttons (OGCrossSellPrefabScript) end the showing.
/// </summary>
public class OGCrossSell : Singleton<OGCrossSell> {

	private bool m_logEnabled;
	private CsApp m_shownApp;

	public bool LogEnabled {
		get { return m_logEnabled; }
		set { m_logEnabled = value; }
	}

	/// <summary>
	/// The app whose full-page ad is shown, or null.
	/// </summary>
	public CsApp ShownApp {
		get { return m_shownApp; }
		set { m_shownApp = value; }
	}

	/// <summary>
	/// The player opens the shown app: the click is counted and saved, the app's store page opens, and the ad closes.
	/// </summary>
	public void TickButtonClicked() {
		if (m_shownApp == null) {
			Debug.LogWarning("[OGCrossSell] TickButtonClicked :: No app is shown.");
			return;
		}
		CsAppConfig appConfig = m_shownApp.appConfig;

		// Count the click in the app's data in the db
		OGCrossSellDb db = OG.Datastore.GetModel<OGCrossSellDb>();
		CsAppData appData = db.appData.Find(data => data.sku == appConfig.sku);
		if (appData == null) {
			appData = new CsAppData();
			appData.sku = appConfig.sku;
			db.appData.Add(appData);
		}
		m_shownApp.appData = appData;
		appData.clickCount++;
		appData.status = CsAppStatus.Clicked;
		OG.Datastore.SaveModelToDisk<OGCrossSellDb>();

		if (m_logEnabled) Debug.LogFormat("[OGCrossSell] TickButtonClicked :: sku=[ {0} ], clickCount=[ {1} ], opening store: itunesAppId=[ {2} ], androidPackage=[ {3} ]",
			appData.sku, appData.clickCount, appConfig.itunesAppId, appConfig.androidPackage);

		m_shownApp = null;
		Singleton<OGNativeHelper>.Instance.OpenDeviceAppStore(appConfig.itunesAppId, appConfig.androidPackage);
	}

	/// <summary>
	/// The player closes the ad.
	/// </summary>
	public void CrossButtonClicked() {
		if (m_logEnabled) Debug.LogFormat("[OGCrossSell] CrossButtonClicked :: sku=[ {0} ]", m_shownApp == null ? null : m_shownApp.appConfig.sku);
		m_shownApp = null;
	}
}
