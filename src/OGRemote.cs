/*
 * Keeps a remote config object for the app. Init loads the last downloaded XML from the persistent
 * data folder, or falls back to a default RemoteConfig, then asks for a live download when that
 * file is older than the refresh interval. DownloadAndLoadConfig fetches the XML for the sku,
 * decides whether it is a new version, swaps it into memory, writes the raw text back to disk and
 * tells the refresh delegate. Init must run first, since both download paths check
 * m_initCompleted, and m_isDownloading stops a second download from starting while one is in
 * flight. The underscore methods are debug actions that _RegisterBackdoor wires to backdoor
 * buttons.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class OGRemote : Singleton<OGRemote>, IOGRemote
{
	/// <summary>
	/// Receives true when the downloaded config replaced a local one or differs from the old one in
	/// source or version, and false when it matches.
	/// </summary>
	public delegate void OnRemoteConfigRefreshedDelegate(bool isNewVersion);

	public const string ConfigSourceLocal = "local";
	public const string ConfigSourceStaging = "staging";
	public const string ConfigSourceLive = "live";

	public bool LogEnabled { get { return m_logEnabled; } set { m_logEnabled = value; } }
	public RemoteConfig Config { get { return m_config; } }

	public OnRemoteConfigRefreshedDelegate onRemoteConfigRefreshedDelegate { get; set; }

	private bool m_logEnabled = false;
	private RemoteConfig m_config = null;
	private string m_sku = null;
	private string m_serverHost = null;
	private bool m_isDownloading = false;
	private bool m_initCompleted = false;
	/// <summary>
	/// Replaced in Init by the config's refresh rate, or by 0 when OGKeyTech.IsDebug is set.
	/// </summary>
	private int m_downloadConfigOnlyAfterXHours = 4; // don't download config from OGServer more than X hours can bug users

	private static readonly string PersistentPath = Application.persistentDataPath + "/OGRemote";
	private static readonly string ConfigFilePath = PersistentPath + "/RemoteConfig.xml";
	/// <summary>
	/// Prefixed to the sku to form the server key, so sku "abc" is requested as cc_abc.
	/// </summary>
	private static readonly string RemoteConfigKeyPrefix = "cc_";


	public void Init(string sku, string serverHost)
	{
		try
		{
			m_sku = sku;
			m_serverHost = serverHost;
			// Cleared before loading, so a failure caught below leaves both download paths
			// refusing to run.
			m_initCompleted = false;

			m_config = LoadConfigFromDiskOrCreateNew();

			// A rate of 0 makes IsConfigTooOld true at every check, so every call to
			// DownloadLiveConfigIfNeeded starts a download.
			m_downloadConfigOnlyAfterXHours = OGKeyTech.IsDebug ? 0 : m_config.OGRemoteConfigRefreshRateInHours;

			m_initCompleted = true;
			if(m_logEnabled)
			{
				Debug.Log ("[OGRemote] :: Init Successful! InReview=[ " + m_config.InReview + " ]\n");
			}

			// download live config below, if needed
			DownloadLiveConfigIfNeeded();
		}
		catch(Exception e)
		{
			Debug.LogError ("[OGRemote] :: Exception caught: " + e.ToString());
		}
	}
		
	/// <summary>
	/// Returns true only when it starts a download coroutine. It returns false when
	/// OGKey.EnableTech is off, Init has not finished, the cached file is still fresh, or an
	/// exception is caught. True does not mean the download succeeded, and the coroutine quits at
	/// once if another download is already running.
	/// </summary>
	public bool DownloadLiveConfigIfNeeded()
	{
		if(!OGKey.EnableTech)
		{
			return false;
		}

		if(!m_initCompleted)
		{
			Debug.LogWarning ("[OGRemote] :: Please call OGRemote.Instance.init() first before using.");
			return false;
		}

		try
		{
			// check if cache is too old, then download config again
			if(IsConfigTooOld())
			{
				StartCoroutine(DownloadAndLoadConfig(true));
				return true;
			}
		}
		catch(Exception e)
		{
			Debug.LogError ("[OGRemote] :: Exception caught: " + e.ToString());
		}
		return false;
	}
		

	// load config from persistent disk path, or create new one
	private RemoteConfig LoadConfigFromDiskOrCreateNew()
	{
		// A file that fails to parse comes back null and is handled like a missing one, giving a
		// default RemoteConfig; a read error propagates to the caller.
		RemoteConfig config = null;
		string xmlStr = null;

		// load previously downloaded config from device memory
		if(File.Exists(ConfigFilePath))
		{
			xmlStr = File.ReadAllText(ConfigFilePath);
			config = DeserializeXmlToConfig(xmlStr);
		}

		// if nothing found in disk, create new empty ogremote config.
		if(config == null)
		{
			config = new RemoteConfig();
			if(m_logEnabled)
			{
				Debug.LogFormat ("[OGRemote] :: Config not downloaded yet.\nSKU: [ {0} ], VERSION: [ {1}-v{2} ], InReview=[ " + config.InReview + " ]\n\n", m_sku, config.ConfigSource, config.ConfigVersion);
			}
		}
		else
		{
			if(m_logEnabled)
			{
				Debug.LogFormat ("[OGRemote] :: Config file read from disk!\nSKU: [ {0} ], VERSION: [ {1}-v{2} ], InReview=[ " + config.InReview + " ]\n\n", m_sku, config.ConfigSource, config.ConfigVersion);
			}
		}
		return config;
	}

	/// <summary>
	/// Returns null for null input or for XML that does not deserialize, logging the stack trace
	/// and the rejected text.
	/// </summary>
	private RemoteConfig DeserializeXmlToConfig(string xmlStr)
	{
		RemoteConfig config = null;
		if(xmlStr != null)
		{
			try
			{
				var serializer = new XmlSerializer(typeof(RemoteConfig));
				var stream = XmlReader.Create(new StringReader(xmlStr));
			
				// convert XML back to config object
				config = (RemoteConfig)serializer.Deserialize(stream);
			}
			catch(Exception e)
			{
				Debug.LogError("[OGRemote] :: DeserializeXmlToObject() - exception: " + e.StackTrace + 
						"\n\nFailed to serialize this xml:\n==========\n" + xmlStr + "\n==========\n");
			}
		}
		
		return config;
	}

	private IEnumerator DownloadAndLoadConfig(bool isLive)
	{
		if(m_isDownloading)
		{
			yield break;
		}

		m_isDownloading = true;

		if(m_serverHost == null && m_logEnabled)
		{
			Debug.Log ("[OGRemote] :: Downloading Config ... FAILED. ServerHost is null.");
		}

		// start downloading from cloud
		var environment = ConfigSourceLive;
		if(!isLive)
		{
			environment = ConfigSourceStaging;
		}

		// For sku "abc" on live this builds serverHost +
		// "/api/get-config?key=cc_abc&environment=live".
		var url = m_serverHost + "/api/get-config?key=" + RemoteConfigKeyPrefix + m_sku + "&environment=" + environment;
		if(m_logEnabled)
		{
			Debug.Log("[OGRemote] :: Starting to download config.\nURL=[ " + url + " ]\n");
		}
		var isSuccess = true;

		using (WWW www = new WWW(url))
		{
			yield return www;
			// Cleared as soon as the response arrives, before parsing, so the flag cannot stay set
			// if parsing throws; it is cleared again after the block.
			m_isDownloading = false;

			try
			{
				// get error code, if any
				if (!string.IsNullOrEmpty(www.error))
				{
					isSuccess = false;
					if(m_logEnabled)
					{
						Debug.LogWarning ("[OGRemote] :: DownloadAndLoadConfig - HTTP www.error = " + www.error);
					}
				}

				// check error
				if(isSuccess && www.text != null && www.text.StartsWith("Error:"))
				{
					isSuccess = false;

					Debug.LogWarningFormat
					(
						"[OGRemote] :: DownloadAndLoadConfig() :: Download Failed :: Remote Config with Sku [ {0} ] not found in OGServer. Error message=[ {1} ]\n\n",
						m_sku, www.text
					);
				}

				var isNewVersion = false;

				if(isSuccess)
				{
					// serialize from xml string to config object
					var tempConfig = DeserializeXmlToConfig(www.text);

					if(tempConfig == null)
					{
						Debug.LogWarning ("[OGRemote] :: DownloadAndLoadConfig() :: Download Failed :: Unable to deserialize remote config: \n\n" + www.text);
						isSuccess = false;
					}
					else
					{
						// check if it's new version
						if(m_config != null)
						{
							// With no previous config the result stays false. Cached local v3
							// gives true whatever arrives. Cached live v3 with downloaded live v4
							// gives true. Cached staging v4 with downloaded live v4 gives true.
							// Cached live v4 with downloaded live v4 gives false.
							if(m_config.ConfigSource == ConfigSourceLocal)
							{
								// if previous config version was local, it's always a new version (because we want to force update problem configs)
								isNewVersion = true;
							}
							else if(m_config.ConfigVersion != tempConfig.ConfigVersion)
							{
								isNewVersion = true;
							}
							else if(m_config.ConfigSource != tempConfig.ConfigSource)
							{
								// this can happen when a problem config source is local, but good version on server (we want to force update local configs)
								isNewVersion = true;
							}
						}

						// save to memory after all checkings
						m_config = tempConfig;

						// create directory if not exist
						if(!Directory.Exists(PersistentPath))
						{
							Directory.CreateDirectory(PersistentPath);
						}

						// write new config to persistent path for next time
						File.WriteAllText(ConfigFilePath, www.text);

						if(m_config != null && m_logEnabled)
						{
							Debug.Log("[OGRemote] :: Download Config from OGServer successful!\n");
						}
					}
				}

				// The delegate fires only after a download that parsed and saved without an
				// exception, whether or not the version changed.
				if(isSuccess && onRemoteConfigRefreshedDelegate != null)
				{
					// send log
					if(isNewVersion)
					{
						if(Singleton<OGRemote>.Instance.LogEnabled)
						{
							Debug.LogFormat
							(
								"<<<<< [CALLBACK OGRemote] OnRemoteConfigRefreshed :: New Version Available:\nOG.remote.configSource=[ {0}-v{1} ], inReview=[ {2} ]\n\n",
								OG.Remote.Config.ConfigSource, OG.Remote.Config.ConfigVersion, OG.Remote.Config.InReview
							);
						}
					}
					else
					{
						if(Singleton<OGRemote>.Instance.LogEnabled)
						{
							Debug.LogFormat ("<<<<< [CALLBACK OGRemote] OnRemoteConfigRefreshed :: No new config version.\n");
						}
					}

					// tell callback listeners
					onRemoteConfigRefreshedDelegate(isNewVersion);
				}
			}
			catch(Exception e)
			{
				Debug.LogError ("[OGRemote] :: Exception caught: " + e.ToString());
			}
		}

		m_isDownloading = false;

		yield return null;
	}

	/// <summary>
	/// With no file the time is DateTime.MinValue, so the answer is true; with a file written at
	/// 10:00 and a 4 hour rate, it turns true from 14:00 local time.
	/// </summary>
	private bool IsConfigTooOld()
	{
		var lastWriteTime = DateTime.MinValue;
		if(File.Exists(ConfigFilePath))
		{
			lastWriteTime = File.GetLastWriteTime(ConfigFilePath);
		}

		// compare timestamp and return if can download more config from server
		if(DateTime.Now >= lastWriteTime.AddHours(m_downloadConfigOnlyAfterXHours))
		{
			return true;
		}
		return false;
	}


	// ------------------------
	// debugging
	// ------------------------
	public void _LoadLocalConfig()
	{
		try
		{
			// Replaces the in-memory config with a default RemoteConfig and leaves the disk file
			// alone, so the file's age still decides the next automatic download.
			m_config = new RemoteConfig();
			
			if(m_logEnabled)
			{
				Debug.LogFormat
				(
					"[OGRemote] :: Local Remote Config read from disk: Version: [ {0}-v{1} ], InReview=[ " + m_config.InReview + " ]\n",
					m_config.ConfigSource, m_config.ConfigVersion
				); 
			}
			
			OGUtil.SendStatusToBackdoor("Config loaded from disk.");
		}
		catch(Exception e)
		{
			Debug.LogError ("[OGRemote] :: Exception caught: " + e.ToString());
		}
	}

	public void _ClearData()
	{
		// delete directory
		if(Directory.Exists(PersistentPath))
		{
			// Removing the folder deletes the cached file, so the next IsConfigTooOld check
			// returns true.
			Directory.Delete(PersistentPath, recursive: true);
		}
		
		// load local config
		_LoadLocalConfig();

		if(m_logEnabled)
		{
			Debug.Log ("[OGRemote] :: ClearData() :: Completed!");
		}
		OGUtil.SendStatusToBackdoor ("OGRemote Data Reset!");
	}

	public void _DownloadLiveConfig()
	{
		try
		{
			OGUtil.SendStatusWaitingToBackdoor();
			// Goes straight to a download without the age or OGKey.EnableTech checks, though Init
			// must still have completed.
			_DownloadConfig(true);
		}
		catch(Exception e)
		{
			Debug.LogError ("[OGRemote] :: Exception caught: " + e.ToString());
		}
	}

	public void _DownloadStagingConfig()
	{
		try
		{
			OGUtil.SendStatusWaitingToBackdoor();
			_DownloadConfig(false);
		}
		catch(Exception e)
		{
			Debug.LogError ("[OGRemote] :: Exception caught: " + e.ToString());
		}
	}

	public void _PrintConfig()
	{
		try
		{
			var xmlStr = OGUtil.ConvertObjectToXmlString(m_config, null, false);
			Debug.LogFormat
			(
				"[OGRemote] :: Current Config: server=[ {0} ], version=[ {1}-{2} ], inReview=[ {3} ]\nCONFIG FROM [ {1} ]:{4}",
				m_serverHost, Config.ConfigSource, Config.ConfigVersion, Config.InReview, xmlStr
			);
			OGUtil.SendStatusToBackdoor ("See log for remote config.");
		}
		catch(Exception e)
		{
			Debug.LogError ("[OGRemote] :: Exception caught: " + e.ToString());
		}
	}

	public void _PrintDiskConfig()
	{
		try
		{
			// Serializes a fresh default RemoteConfig, not the file on disk or the config in
			// memory.
			var tempConfig = new RemoteConfig();
			var xmlStr = OGUtil.ConvertObjectToXmlString(tempConfig, null, false);
			Debug.LogFormat ("[OGRemote] Copy and Paste following Remote Config XML to OGServer AddConfig:\n==================================\n{0}\n==================================\n\n", xmlStr);
			OGUtil.SendStatusToBackdoor ("Copy and Paste to OGServer.");
		}
		catch(Exception e)
		{
			Debug.LogError ("[OGRemote] :: Exception caught: " + e.ToString());
		}
	}

	private void _DownloadConfig(bool isLive)
	{
		if(!m_initCompleted)
		{
			Debug.LogWarning ("[OGRemote] :: Please call OGRemote.Instance.init() first before using.");
			return;
		}

		StartCoroutine(_DownloadConfigCoroutine(isLive));
	}

	private IEnumerator _DownloadConfigCoroutine(bool isLive)
	{
		// Waits for the download to end, then reports to the backdoor whether or not it succeeded.
		yield return StartCoroutine(DownloadAndLoadConfig(isLive));
		OGUtil.SendStatusToBackdoor("[OGRemote] :: Config downloaded.");
	}

	public void _OnApplicationPause(bool pauseStatus) 
	{
		// Unity does not call this by its underscore name, so it runs only when forwarded from a
		// pause callback; on resume it rechecks the config age.
		if (pauseStatus) 
		{
		} 
		else // unpaused
		{
			DownloadLiveConfigIfNeeded();
		}
	}

	// ---------------------
	// testing below
	// ---------------------
	public void _RegisterBackdoor()
	{
		OG.Backdoor.AddTitle("[ OGRemoteConfig ]");
		OG.Backdoor.AddButton
		(
			"Enable/Disable Logs", 
			() =>
			{
				OG.Remote.LogEnabled = !OG.Remote.LogEnabled;
				OGUtil.SendStatusToBackdoor("Remote Log Enabled = " + OG.Remote.LogEnabled);
			}
		);
		OG.Backdoor.AddButton ("Load Local", OG.Remote._LoadLocalConfig);
		OG.Backdoor.AddButton ("Download Staging", OG.Remote._DownloadStagingConfig);
		OG.Backdoor.AddButton ("Download Live", OG.Remote._DownloadLiveConfig);	
		OG.Backdoor.AddSpacing();
		OG.Backdoor.AddButton ("Copy Remote Config for Upload", OG.Remote._PrintDiskConfig);
		OG.Backdoor.AddButton ("Print Current Remote Config", OG.Remote._PrintConfig);
		OG.Backdoor.AddSpacing();
		OG.Backdoor.AddButton ("Reset Data", OG.Remote._ClearData);
	}
}
