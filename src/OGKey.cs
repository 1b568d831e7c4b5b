/*
 * Static switches and settings for the OG tech, read as plain fields. OGKey.EnableTech is the
 * master switch. OGKeyTech holds the debug flags, the game's sku and server host, store and ad
 * network ids, the rate-us prompt texts and the retry intervals. All are mutable public static
 * fields, so code can change them at run time, and a change matters only if it comes before the
 * value is read. OGKeyUtil.PrintOGConstant gathers the current values by reflection for logging.
 */
using System.Reflection;
using System.Text;

/// <summary>
/// The switch of the OG tech.
/// </summary>
public static class OGKey {
	public static bool EnableTech = true;
}

/// <summary>
/// Settings of the OG tech: the game's ids, the OG server and the texts of the prompts.
/// </summary>
public static class OGKeyTech {
	public static bool IsDebug = false;
	public static bool SimulateWeakInternet = false;
	public static bool isPortrait = true;

	// OGRemote, OGRateUs: the game's sku and the OG server (this machine)
	public static string Sku = "ogdemo";
	/// <summary>
	/// OGEngine passes this host to both OGRemote.Init and OGRateUs.Init, and the sku above goes to
	/// both as well.
	/// </summary>
	public static string OGServerHost = "http://localhost:5080";

	// OGRateUs: store ids and prompts
	public static string AppleAppId = "1000000001";
	public static string AndroidPackageName = "com.og.demo";
	/// <summary>
	/// Passed to OGRateUs.Init along with the twelve ask and thank texts below.
	/// </summary>
	public static int MaxNumOfFeedbackPrompt = 1;
	public static string FeedbackPrefillMessage = "Tell us how to make the game better...";
	public static string RateUsAskTitleInReview = "Enjoying the game?";
	public static string RateUsAskMessageInReview = "Would you rate us in the store?";
	public static string RateUsThankTitleInReview = "Thank you!";
	public static string RateUsThankMessageInReview = "Thanks for rating us!";
	public static string RateUsAskTitleNonIncent = "Love the game?";
	public static string RateUsAskMessageNonIncent = "Rate us 5 stars in the store!";
	public static string RateUsThankTitleNonIncent = "Thank you!";
	public static string RateUsThankMessageNonIncent = "Your rating helps us a lot!";
	public static string RateUsAskTitleIncent = "Free coins!";
	public static string RateUsAskMessageIncent = "Rate us 5 stars and get a reward!";
	public static string RateUsThankTitleIncent = "Thank you!";
	public static string RateUsThankMessageIncent = "Here is your reward!";

	// OGFacebook
	public static string FacebookAppID = "100000000000001";
	public static string FacebookAppNamespace = "ogdemo";

	// OGAdMgr
	public static string AdmobBannerId = "ca-app-pub-0000000000000000/1000000001";
	public static string AdmobInterstitialId = "ca-app-pub-0000000000000000/1000000002";
	public static string ChartboostAppId = "000000000000000000000001";
	public static string ChartboostSignature = "0000000000000000000000000000000000000001";
	public static string UnityAdsGameId = "1000001";
	public static int InterstitialFailReloadTimeIntervalInSecs = 30;
	/// <summary>
	/// OGAdUnity passes this to OnFailedToReceiveVideo after a failed video load. The base class
	/// then waits this many seconds before loading again.
	/// </summary>
	public static int VideoFailReloadTimeIntervalInSecs = 30;
}

public static class OGKeyUtil {
	public static string PrintOGConstant() {
		StringBuilder sb = new StringBuilder("========== OG Constants ==========\n");
		foreach (System.Type type in new System.Type[] { typeof(OGKey), typeof(OGKeyTech) }) {
			// Only public static fields are listed, and reflection does not guarantee their order.
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static)) {
				// GetValue(null) reads a static field. A null value prints as empty brackets, and
				// a set value prints as, for example, "OGKeyTech.Sku=[ ogdemo ]".
				sb.AppendFormat("{0}.{1}=[ {2} ]\n", type.Name, field.Name, field.GetValue(null));
			}
		}
		return sb.ToString();
	}
}
