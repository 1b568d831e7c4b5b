using System.Collections.Generic;

/// <summary>
/// OGCrossSellDb is for normal Unity games only, so no need for Native IL2CPP stuffs.
/// </summary>
public class OGCrossSellDb
{
	public int dbCrossSellDsVersion;
	/// <summary>
	/// Defaults to false, so full ads stay on unless stored data says otherwise.
	/// </summary>
	public bool isDisableFullAd = false;
	/// <summary>
	/// Created non-null so a fresh db can be appended to at once.
	/// </summary>
	public List<CsAppData> appData = new List<CsAppData>();
}

public class CsAppData {
	public string sku;
	public int impressionCount;
	public int currentRotationLimit;
	public int clickCount;
	public CsAppStatus status;

	// Check for the FullAd hash and download a new one if not match with config.
	public string fullAdHash;
	// Use this filename to verify if the assets file contains a FullAd for this app. 
	public string fullAdFilename;
}
