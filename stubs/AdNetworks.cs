// Stand-in for the ad networks Admob, Chartboost and Unity Ads, which are ad services not rebuilt: each network here loads, shows and closes ads at once, in memory, and tells its subscriber (the OG ad class that drives it) what happened.
// The host or a test plays the network's and the player's part: NoFill makes loads answer no-fill; Close, ClickBanner and FinishVideo are the player's actions. No timing, no randomness.
using System;
using System.Collections.Generic;

/// <summary>The ad formats a network serves.</summary>
public enum AdFormat { Banner, Interstitial, Video }

/// <summary>What a network tells its subscriber: a load filled or not, a full-screen ad opened or closed, the banner was clicked, a video earned its reward.</summary>
public enum AdEvent { Loaded, FailedToLoad, Opened, Clicked, Closed, Rewarded }

/// <summary>One ad network: one ad of each format it serves is loaded (ready) or not; one full-screen ad shows at a time; the banner is shown or hidden.</summary>
public class AdNetwork
{
	public readonly string Name;
	public readonly AdFormat[] Formats;
	/// <summary>Set by the host or a test: every load answers no-fill.</summary>
	public bool NoFill;
	/// <summary>The id the game started the network with.</summary>
	public string AppId;
	/// <summary>Every load asked for, every ad that appeared (a banner each time it appears with an ad in it), and the unit id of each format's last load.</summary>
	public readonly List<AdFormat> Loads = new List<AdFormat>();
	public readonly List<AdFormat> Shown = new List<AdFormat>();
	public readonly Dictionary<AdFormat, string> UnitIds = new Dictionary<AdFormat, string>();
	/// <summary>The full-screen ad that shows (interstitial or video), or null.</summary>
	public AdFormat? Showing { get; private set; }
	/// <summary>The game shows the banner view; an ad is in it when a banner is loaded.</summary>
	public bool BannerVisible { get; private set; }
	public bool BannerOnScreen { get { return BannerVisible && IsReady(AdFormat.Banner); } }
	/// <summary>format, event, detail (no-fill reason, reward amount, or empty).</summary>
	public event Action<AdFormat, AdEvent, string> Events;

	readonly HashSet<AdFormat> m_ready = new HashSet<AdFormat>();

	public AdNetwork(string name, params AdFormat[] formats)
	{
		Name = name;
		Formats = formats;
	}

	// The game's side.
	public void Start(string appId)
	{
		AppId = appId;
	}

	public void Load(AdFormat format, string unitId)
	{
		Check(format);
		Loads.Add(format);
		UnitIds[format] = unitId;
		if (NoFill)
		{
			m_ready.Remove(format);
			Send(format, AdEvent.FailedToLoad, "No fill");
			return;
		}
		m_ready.Add(format);
		if (format == AdFormat.Banner && BannerVisible) Shown.Add(format);
		Send(format, AdEvent.Loaded, string.Empty);
	}

	public bool IsReady(AdFormat format)
	{
		return m_ready.Contains(format);
	}

	/// <summary>Shows the banner view (the ad appears when one is loaded), or opens a loaded full-screen ad, which uses it up. False when no ad appeared.</summary>
	public bool Show(AdFormat format)
	{
		Check(format);
		if (format == AdFormat.Banner)
		{
			BannerVisible = true;
			if (!IsReady(format)) return false;
			Shown.Add(format);
			return true;
		}
		if (Showing != null || !IsReady(format)) return false;
		m_ready.Remove(format);
		Showing = format;
		Shown.Add(format);
		Send(format, AdEvent.Opened, string.Empty);
		return true;
	}

	public void HideBanner()
	{
		BannerVisible = false;
	}

	// The player's side (host or test); each is false when there was nothing to act on.
	public bool ClickBanner()
	{
		if (!BannerOnScreen) return false;
		Send(AdFormat.Banner, AdEvent.Clicked, string.Empty);
		return true;
	}

	/// <summary>The player closes the full-screen ad (a video closed before its end earns nothing).</summary>
	public bool Close()
	{
		if (Showing == null) return false;
		AdFormat format = Showing.Value;
		Showing = null;
		Send(format, AdEvent.Closed, string.Empty);
		return true;
	}

	/// <summary>The player watches the showing video to its end: the reward, then the close.</summary>
	public bool FinishVideo(int reward = 1)
	{
		if (Showing != AdFormat.Video) return false;
		Send(AdFormat.Video, AdEvent.Rewarded, reward.ToString());
		return Close();
	}

	public virtual void Reset()
	{
		NoFill = false;
		AppId = null;
		Loads.Clear();
		Shown.Clear();
		UnitIds.Clear();
		m_ready.Clear();
		Showing = null;
		BannerVisible = false;
		Events = null;
	}

	void Check(AdFormat format)
	{
		if (Array.IndexOf(Formats, format) < 0) throw new ArgumentException(Name + " serves no " + format);
	}

	void Send(AdFormat format, AdEvent adEvent, string detail)
	{
		if (Events != null) Events(format, adEvent, detail);
	}
}

/// <summary>Admob: banner and interstitial; the banner view sits where the game put it.</summary>
public class AdmobNetwork : AdNetwork
{
	public string BannerPosition;

	public AdmobNetwork() : base("Admob", AdFormat.Banner, AdFormat.Interstitial) { }

	public override void Reset()
	{
		base.Reset();
		BannerPosition = null;
	}
}

/// <summary>Chartboost: interstitial and video; started with an app id and a signature, and told when the app pauses and resumes.</summary>
public class ChartboostNetwork : AdNetwork
{
	public string Signature;
	public bool Paused { get; private set; }

	public ChartboostNetwork() : base("Chartboost", AdFormat.Interstitial, AdFormat.Video) { }

	public void Start(string appId, string signature)
	{
		Start(appId);
		Signature = signature;
	}

	public void Pause(bool paused)
	{
		Paused = paused;
	}

	public override void Reset()
	{
		base.Reset();
		Signature = null;
		Paused = false;
	}
}

/// <summary>The networks the game reaches; Reset makes them new, as a new install finds them.</summary>
public static class AdNetworks
{
	public static readonly AdmobNetwork Admob = new AdmobNetwork();
	public static readonly ChartboostNetwork Chartboost = new ChartboostNetwork();
	public static readonly AdNetwork UnityAds = new AdNetwork("UnityAds", AdFormat.Video);

	public static void Reset()
	{
		Admob.Reset();
		Chartboost.Reset();
		UnityAds.Reset();
	}
}
