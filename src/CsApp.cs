/*
 * Pairs one app's saved cross-sell data with its configuration entry.
 */
using UnityEngine;

public class CsApp
{
	public CsAppData appData;
	public CsAppConfig appConfig;

	public CsApp() {}
	public CsApp(CsAppData appData, CsAppConfig appConfig) {
		this.appData = appData;
		this.appConfig = appConfig;
	}
}
