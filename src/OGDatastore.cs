using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// OGDatastore is for normal Unity games only, so no need for Native IL2CPP stuffs.
/// </summary>
public class OGDatastore : Singleton<OGDatastore>, IOGDatastore {

	/// <summary>
	/// Each model is one file named after its class, e.g. GameDb is stored at
	/// Datastores/GameDb.xml. The class name is also the cache key, so two models with the same
	/// name share both.
	/// </summary>
	private static readonly string DsDirectory = Application.persistentDataPath + "/Datastores";
	private static readonly string DsFilepathFormat = DsDirectory + "/{0}.xml";

	// Caches of models
	private Dictionary<string, object> datamodels = new Dictionary<string, object>();

	/// <summary>
	/// These stats update only while logging is on; the stopwatch is never started otherwise.
	/// </summary>
	private double m_maxDiskAccessTimeInMs = 0.0;
	private string m_maxDiskAccessModelName;
	private bool m_maxDiskAccessIsWrite = true;

	private bool m_logEnabled;
	private int m_writeToDiskCount;

	public double maxDiskAccessTimeInMs {
		get { return m_maxDiskAccessTimeInMs; }
	}

	public string maxDiskAccessModelName {
		get { return m_maxDiskAccessModelName; }
	}

	public GameDb GameDb {
		get {
			return GetModel<GameDb>();
		}
	}

	public bool LogEnabled {
		get { return m_logEnabled; }
		set { m_logEnabled = value; }
	}


#region Public Methods

	public void Init() {
		if (m_logEnabled) UnityEngine.Debug.LogFormat("OGDatastore :: Init() Successful!\n");
	}

	/// <summary>
	/// The first call per type loads from disk or creates a new T, then caches it. A file that
	/// fails to parse returns null and caches nothing, so the next call reads the file again.
	/// </summary>
	public T GetModel<T>() where T : class, new() {
		string modelName = typeof(T).Name;

		if (datamodels.ContainsKey(modelName)) {
			return (T)datamodels[modelName];
		} else {
			return (T)LoadModelFromDisk<T>();
		}
	}


	private object LoadModelFromDisk<T>() where T : class, new() {

		Stopwatch stopwatch = new Stopwatch();
		if (m_logEnabled) stopwatch.Start();

		string modelName = typeof(T).Name;
		string filePath = string.Format(DsFilepathFormat, modelName);

		object datamodel = null;
		if (File.Exists(filePath)) {
			string xmlString = System.IO.File.ReadAllText(filePath);
			
			XmlSerializer xmlSerializer = new XmlSerializer (typeof(T));
			XmlReader reader = XmlReader.Create(new StringReader(xmlString));
			try {
				datamodel = xmlSerializer.Deserialize(reader);
			} catch (Exception e) {
				UnityEngine.Debug.LogErrorFormat("Failed to deserialize DB. Probably db XML contains type that cannot be cast to type in Model." +
					"\nCheck if you have changed your data type for your db schema. Error:\n" + e.Message);
				// Returns before caching and timing, so the broken file stays on disk and is not
				// replaced by defaults here.
				return null;
			}
		} else {
			// A fresh model is not written to disk until something saves it.
			datamodel = new T();

			// In debug mode, try Serializing the models
			if (OGKeyTech.IsDebug) {
				// Debug builds serialize the fresh model once, so a type XmlSerializer cannot
				// handle is reported on load rather than on the first save.
				try {
					XmlSerializer xmlSerializer = new XmlSerializer(datamodel.GetType());
					StringWriter writer = new StringWriter();
					xmlSerializer.Serialize(writer, datamodel);
				} catch (Exception e) {
					UnityEngine.Debug.LogError("[OGDatastore] LoadModelFromDisk() :: Unable to serialize model [ " + modelName + " ], error=" + e.Message);
				}
			}
		}

		if (datamodel != null) {
			if (datamodels.ContainsKey(modelName)) {
				datamodels[modelName] = datamodel;
			} else {
				datamodels.Add(modelName, datamodel);
			}
		}

		if (m_logEnabled) {
			stopwatch.Stop();
			double readTimeInMs = stopwatch.Elapsed.TotalMilliseconds;
			if (readTimeInMs > m_maxDiskAccessTimeInMs) {
				m_maxDiskAccessTimeInMs = readTimeInMs;
				m_maxDiskAccessModelName = modelName;
				m_maxDiskAccessIsWrite = false;
			}
		}
		return datamodel;
	}

	private void SaveModelToDisk(object datamodel) {
		if (datamodel == null) {
			if (m_logEnabled) UnityEngine.Debug.Log("[OGDatastore] SaveDataModelToDisk() - datamodel is null");
			return;
		}

		Stopwatch stopwatch = new Stopwatch();
		if (m_logEnabled) stopwatch.Start();

		string modelName = datamodel.GetType().Name;
		// The folder is created only when the first save happens.
		if (!Directory.Exists(DsDirectory)) {
			Directory.CreateDirectory(DsDirectory);
		}
		string filePath = string.Format(DsFilepathFormat, modelName);

		// Try Serializing the models
		try {
			XmlSerializer xmlSerializer = new XmlSerializer(datamodel.GetType());
			StringWriter writer = new StringWriter();
			xmlSerializer.Serialize(writer, datamodel);

			// The file is written only after serialization succeeds, so a failure leaves the
			// previous file in place.
			System.IO.File.WriteAllText(filePath, writer.ToString());

			// Counts successful writes only.
			m_writeToDiskCount++;
		} catch (Exception e) {
			UnityEngine.Debug.LogError("[OGDatastore] SaveModelToDisk() :: Unable to serialize model [ " + modelName + " ], error=" + e.Message);
		}

		if (m_logEnabled) {
			stopwatch.Stop();
			double writeTimeInMs = stopwatch.Elapsed.TotalMilliseconds;
			if (writeTimeInMs > m_maxDiskAccessTimeInMs) {
				m_maxDiskAccessTimeInMs = writeTimeInMs;
				m_maxDiskAccessModelName = modelName;
				m_maxDiskAccessIsWrite = true;
			}
		}
	}

	public void SaveGameDbToDisk() {
		// The GameDb getter goes through GetModel, so this may load or create GameDb before saving
		// it.
		SaveModelToDisk(GameDb);
	}

	public void SaveAllModelsToDisk() {
		foreach (string key in datamodels.Keys) {
			SaveModelToDisk(datamodels[key]);
		}
	}

	/// <summary>
	/// Writes only a model that is already cached; an unloaded model is skipped.
	/// </summary>
	public void SaveModelToDisk<T>() {
		foreach (string key in datamodels.Keys) {
			if (key.Equals(typeof(T).Name)) {
				SaveModelToDisk(datamodels[key]);
				break;
			}
		}
	}

	/// <summary>
	/// Reads the file, not the cache, so unsaved changes are not included.
	/// </summary>
	public string __ReadModelFromDiskAsXmlString<T>() where T : class {
		string modelName = typeof(T).Name;
		string filePath = string.Format(DsFilepathFormat, modelName);

		if (File.Exists(filePath)) {
			return System.IO.File.ReadAllText(filePath);
		} else {
			return null;
		}
	}

	/// <summary>
	/// Joins every file in the folder with blank lines between; null if the folder is missing or
	/// empty.
	/// </summary>
	public string _ReadAllModelsFromDiskAsXmlString() {
		// Check if directory exists
		if (!Directory.Exists(DsDirectory)) {
			return null;
		}

		string[] filepaths = Directory.GetFiles(DsDirectory);
		string xmlStringsOfModels = null;
		if (filepaths != null) {
			// Read from file
			foreach (string filePath in filepaths) {
				if (xmlStringsOfModels == null) {
					xmlStringsOfModels = System.IO.File.ReadAllText(filePath);
				} else {
					xmlStringsOfModels = (xmlStringsOfModels + "\n\n\n" + System.IO.File.ReadAllText(filePath));
				}
			}
		}

		return xmlStringsOfModels;
	}

	/// <summary>
	/// Also wipes every PlayerPrefs key, not just datastore files. Callers holding a model keep
	/// their instance, but GetModel will create new ones.
	/// </summary>
	public void __DeleteAllModelsFromDisk() {
		if (Directory.Exists(DsDirectory)) {
			Directory.Delete(DsDirectory, recursive: true);
		}
		datamodels.Clear();
		PlayerPrefs.DeleteAll();
	}

	public void __DeleteModelFromDisk<T>() where T : class {
		if (Directory.Exists(DsDirectory)) {
			string modelName = typeof(T).Name;
			string filePath = string.Format(DsFilepathFormat, modelName);

			if (File.Exists(filePath)) {
				File.Delete(filePath);
			}
		}
		// Drops the cache entry even when no file existed.
		datamodels.Remove(typeof(T).Name);
	}
#endregion


#region OGBackdoor methods
	/// <summary>
	/// Prints only a model already in the cache.
	/// </summary>
	public void _PrintModelFromCache<T>() {
		foreach (string key in datamodels.Keys) {
			if (key.Equals(typeof(T).Name)) {
				object datamodel = datamodels[key];

				OGUtil.ConvertObjectToXmlString<T>(datamodel, key, true);
				break;
			}
		}
	}

	public void _PrintAllData() {
		UnityEngine.Debug.Log("[OGDatastore] All Data on disk:\n\n" + _ReadAllModelsFromDiskAsXmlString() + "\n\n");

		OGUtil.SendStatusToBackdoor("Data printed on log. See log.");
	}

	public void _DeleteAllData() {
		__DeleteAllModelsFromDisk();
		OGUtil.SendStatusToBackdoor("[OGDatastore] All data reset. Please restart app.");
	}
	#endregion OGBackdoor methods

	public void _RegisterBackdoor() {
		OG.Backdoor.AddTitle("[ OGDatastore ]");
		OG.Backdoor.AddButton("Enable/Disable Logs", delegate {
			// Each flag flips on its own, and the status message reports the datastore flag only.
			OG.Datastore.LogEnabled = !OG.Datastore.LogEnabled;
			OG.Stats.LogEnabled = !OG.Stats.LogEnabled;
			OGUtil.SendStatusToBackdoor("Datastore Log Enabled = " + OG.Datastore.LogEnabled);
		});
		OG.Backdoor.AddButton("Print all Db", OG.Datastore._PrintAllData);
		OG.Backdoor.AddButton("Print OG Stats", OG.Stats.PrintStats);
		OG.Backdoor.AddSpacing();
		OG.Backdoor.AddButton("Reset all Data", OG.Datastore._DeleteAllData);
	}

	public void _OnApplicationPause(bool pauseStatus) {
		// On pause, every cached model is saved; resuming saves nothing.
		if (pauseStatus) {
			SaveAllModelsToDisk();

			if (m_logEnabled) {
				// The summary appears only past 50 writes since the last logged pause.
				if (m_writeToDiskCount > 50) {
				UnityEngine.Debug.LogFormat("[OGDatastore] Session WriteToDiskCount = [ {0} ] times\n" +
					"(If this number is too large, write to disk might be called too many times.)\n\n" + 
					"Longest disk Access: Time=[ {1:0}ms ], Model=[ {2} ], Access=[ {3} ]\n",
					m_writeToDiskCount, m_maxDiskAccessTimeInMs, m_maxDiskAccessModelName, (m_maxDiskAccessIsWrite ? "write" : "read"));
				}

				// Reset only while logging, so with logs off the count keeps growing across
				// pauses.
				m_writeToDiskCount = 0;
			}
		}
	}
}
