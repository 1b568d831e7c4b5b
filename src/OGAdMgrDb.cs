/// <summary>
/// The model of OGAdMgr, saved through OGDatastore.
/// </summary>
public class OGAdMgrDb
{
    // The remove-ads purchase: set by OGAdMgr.DisableBannerAndInterstitial.
    public bool isDisableBannerAndInterstitial = false;
}
