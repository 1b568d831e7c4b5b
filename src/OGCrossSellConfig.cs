using UnityEngine;
using System.Collections.Generic;

// This class MUST exist in your game for changes you make in configuration to take effect.

public class OGCrossSellConfig {

	public string configSource = "local";
	/// <summary>
	/// Starts at 1 in a new instance; a value read from XML replaces it.
	/// </summary>
	public int configVersion = 1;
	// The order in the list will dictate the rotation sequence of cross promotion.
	[System.Xml.Serialization.XmlArrayItem("csAppConfig")]
	public List<CsAppConfig> appConfigs = new List<CsAppConfig>();

	public List<string> crossPriorities = new List<string>();
}

/// <summary>
/// Public fields and an implicit parameterless constructor let XmlSerializer read this type; inside
/// appConfigs each entry is written as a csAppConfig element.
/// </summary>
public class CsAppConfig {
	public string sku;
	public string appTitle;
	public string shortAppTitle;
	public string itunesAppId;
	public string androidPackage;
	public string deepLinkScheme;
	public string deepLinkSchemeIOS9Index; // marked as Index because it should be empty for most apps, but consist of alphabets only for some. If any alphabet, it indicates to the OGCrossSell that there could be other deeplink scheme configured in info.plist (by the game developer) for Device with iOS version >= 9.

	/// <summary>
	/// Kept in config only; CsAppData.currentRotationLimit holds the running per-app value.
	/// </summary>
	public int rotationLimit;

	// Do not assign in configuration. Only for portrait.
	public string fullAdPortraitUrl;
	public string fullAdPortraitHash;
	// Do not assign in configuration. Only for landscape.
	public string fullAdLandscapeUrl;
	public string fullAdLandscapeHash;
}
