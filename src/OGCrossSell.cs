using System.Collections;
using System.Collections.Generic;
using System.IO;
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
/// Init reads OGCrossSellConfig and downloads each app's full-ad image; ShowFullPageAd shows the app whose turn it is;
/// the ad's buttons (OGCrossSellPrefabScript) end the showing.
/// </summary>
public class OGCrossSell : Singleton<OGCrossSell> {

	static readonly string FullAdFolderPath = Application.persistentDataPath + "/CrossSell";

	private bool m_logEnabled;
	private CsApp m_shownApp;
	private List<CsApp> m_apps = new List<CsApp>();
	private OGCrossSellPrefabScript m_prefabScript;
	private Sprite m_adSprite;

	public bool LogEnabled {
		get { return m_logEnabled; }
		set { m_logEnabled = value; }
	}

	/// <summary>
	/// The app whose full-page ad is shown, or null.
	/// </summary>
	public CsApp ShownApp {
		get { return m_shownApp; }
	}

	/// <summary>
	/// Reads the config (apps in rotation order) and the db, instantiates the ad's prefab and starts the image downloads.
	/// </summary>
	public void Init() {
		OGCrossSellConfig config = OG.Datastore.GetModel<OGCrossSellConfig>();
		OGCrossSellDb db = OG.Datastore.GetModel<OGCrossSellDb>();
		// Each config entry is paired with its db data by sku, and AppData adds data for new skus.
		// Two config entries with the same sku share one CsAppData, and data for skus dropped from
		// the config stays in the db.
		m_apps = config.appConfigs.ConvertAll(appConfig => new CsApp(AppData(db, appConfig.sku), appConfig));

		// The prefab is instantiated only once, even if Init runs again.
		if (m_prefabScript == null) {
			m_prefabScript = Singleton<OGEngine>.Instance.InstantiateEnginePrefab("CrossSellFullPageAdPrefab").GetComponent<OGCrossSellPrefabScript>();
		}
		if (m_logEnabled) Debug.LogFormat("[OGCrossSell] Init :: [ {0} ] apps in config.", m_apps.Count);

		// The downloads run as a coroutine. A ShowFullPageAd call before they finish skips the
		// apps whose image is not there yet.
		StartCoroutine(DownloadAdImagesIfNeeded());
	}

	/// <summary>
	/// Shows the full-page ad of the app whose turn it is: each app, in config order, is shown rotationLimit times before the next one.
	/// Apps without their image are skipped. Returns false when nothing is shown.
	/// </summary>
	public bool ShowFullPageAd() {
		if (OG.Datastore.GetModel<OGCrossSellDb>().isDisableFullAd) return false;

		// Only the app shown last has a nonzero count, because every showing zeroes the others.
		// With rotationLimit 2 for A and B, the showings go A, A, B, B, A and so on. A
		// rotationLimit of 0 or 1 shows each app once.
		int turn = m_apps.FindIndex(app => app.appData.currentRotationLimit > 0);
		if (turn >= 0 && m_apps[turn].appData.currentRotationLimit >= m_apps[turn].appConfig.rotationLimit) {
			m_apps[turn].appData.currentRotationLimit = 0;
			// When turn was the last index, the modulo below wraps it to 0.
			turn++;
		}
		for (int i = 0; i < m_apps.Count; i++) {
			// An app without its image hands its turn to the next one. Each app is tried at most
			// once per call.
			CsApp app = m_apps[(System.Math.Max(turn, 0) + i) % m_apps.Count];
			if (!HasFullAd(app)) continue;

			byte[] imgByte = File.ReadAllBytes(FullAdPath(app.appData));
			// The 2x2 size is only a start, since LoadImage resizes the texture to the image's
			// size.
			Texture2D texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
			texture.LoadImage(imgByte);
			// Textures and sprites made at runtime are not freed by the garbage collector. Without
			// these Destroy calls, each showing would leak one of each.
			if (m_adSprite != null) {
				Destroy(m_adSprite.texture);
				Destroy(m_adSprite);
			}
			m_adSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			m_prefabScript.SetAdImageSprite(m_adSprite);
			m_prefabScript.ShowAd();

			m_apps.ForEach(other => { if (other != app) other.appData.currentRotationLimit = 0; });
			app.appData.currentRotationLimit++;
			app.appData.impressionCount++;
			// The counters are saved so the rotation goes on across sessions.
			OG.Datastore.SaveModelToDisk<OGCrossSellDb>();
			m_shownApp = app;

			if (m_logEnabled) Debug.LogFormat("[OGCrossSell] ShowFullPageAd :: sku=[ {0} ], impressionCount=[ {1} ], rotation=[ {2}/{3} ]",
				app.appData.sku, app.appData.impressionCount, app.appData.currentRotationLimit, app.appConfig.rotationLimit);
			return true;
		}
		if (m_logEnabled) Debug.Log("[OGCrossSell] ShowFullPageAd :: No app has its full-ad image.");
		return false;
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
		CsAppData appData = AppData(OG.Datastore.GetModel<OGCrossSellDb>(), appConfig.sku);
		m_shownApp.appData = appData;
		appData.clickCount++;
		appData.status = CsAppStatus.Clicked;
		OG.Datastore.SaveModelToDisk<OGCrossSellDb>();

		if (m_logEnabled) Debug.LogFormat("[OGCrossSell] TickButtonClicked :: sku=[ {0} ], clickCount=[ {1} ], opening store: itunesAppId=[ {2} ], androidPackage=[ {3} ]",
			appData.sku, appData.clickCount, appConfig.itunesAppId, appConfig.androidPackage);

		// m_shownApp is cleared before the store opens, so a second tap only logs a warning and is
		// not counted twice.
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

	#region Full-ad images
	// Downloads the image of each app whose saved hash differs from the config's, or whose file is missing.
	private IEnumerator DownloadAdImagesIfNeeded() {
		// File.WriteAllBytes creates no folders, so this folder has to exist first.
		if (!Directory.Exists(FullAdFolderPath)) {
			Directory.CreateDirectory(FullAdFolderPath);
		}
		foreach (CsApp app in m_apps) {
			if (HasFullAd(app)) continue;

			// This must pick the same orientation as FullAdHash. After an orientation change no
			// hash matches, and every image is downloaded again.
			string imageUrl = OGKeyTech.isPortrait ? app.appConfig.fullAdPortraitUrl : app.appConfig.fullAdLandscapeUrl;
			if (string.IsNullOrEmpty(imageUrl)) {
				Debug.LogWarningFormat("[OGCrossSell] DownloadAdImagesIfNeeded :: imageUrl of [ {0} ] is empty in config.\nVerify OGServer cross sell config.", app.appConfig.sku);
				continue;
			}
			if (m_logEnabled) Debug.Log("[OGCrossSell] DownloadAdImagesIfNeeded :: Downloading [ " + imageUrl + " ]...");

			// Images download one at a time, in config order.
			using (WWW www = new WWW(imageUrl)) {
				yield return www;
				if (!string.IsNullOrEmpty(www.error)) {
					Debug.LogWarningFormat("[OGCrossSell] DownloadAdImagesIfNeeded :: [ {0} ] www.error = {1}", app.appConfig.sku, www.error);
					// A failed download is retried only on the next Init.
					continue;
				}
				// The name is the sku plus ".png" whatever the image format: sku "abc" gives
				// CrossSell/abc.png. The hash is saved only after the file is written, so a failed
				// write leaves HasFullAd false.
				app.appData.fullAdFilename = app.appConfig.sku + ".png";
				File.WriteAllBytes(FullAdPath(app.appData), www.bytes);
				app.appData.fullAdHash = FullAdHash(app.appConfig);
				OG.Datastore.SaveModelToDisk<OGCrossSellDb>();

				if (m_logEnabled) Debug.Log("[OGCrossSell] Image [ " + app.appData.fullAdFilename + " ] downloaded successfully.");
			}
		}
	}

	// The app has its image: the saved hash is the config's and the file is there.
	private bool HasFullAd(CsApp app) {
		// The null check on the filename must come before FullAdPath, because Path.Combine throws
		// on null.
		return app.appData.fullAdHash == FullAdHash(app.appConfig) && app.appData.fullAdFilename != null && File.Exists(FullAdPath(app.appData));
	}

	private static string FullAdHash(CsAppConfig appConfig) {
		return OGKeyTech.isPortrait ? appConfig.fullAdPortraitHash : appConfig.fullAdLandscapeHash;
	}

	private static string FullAdPath(CsAppData appData) {
		return Path.Combine(FullAdFolderPath, appData.fullAdFilename);
	}
	#endregion

	// The app's data in the db, added for a new sku.
	private static CsAppData AppData(OGCrossSellDb db, string sku) {
		// The first data with the sku wins.
		CsAppData appData = db.appData.Find(data => data.sku == sku);
		if (appData == null) {
			appData = new CsAppData();
			appData.sku = sku;
			db.appData.Add(appData);
		}
		return appData;
	}
}
