// Stand-in for the engine assets (prefabs) that src/ loads from Resources: built as objects and registered, as the editor would ship them.
public static class OGAssets {
	public static void Register() {
		RateUsTutorialPrefab.Register();
		CrossSellPrefab.Register();
	}
}
