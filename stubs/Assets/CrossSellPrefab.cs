// Stand-in for the engine asset "CrossSellFullPageAdPrefab": the objects of the full-page cross-sell ad that OGCrossSellPrefabScript's fields name, built as the editor's prefab holds them.
using UnityEngine;
using UnityEngine.UI;

public static class CrossSellPrefab {
	public static void Register() {
		Resources.Add("CrossSellFullPageAdPrefab", Build);
	}

	// CrossSellFullPageAdPrefab (OGCrossSellPrefabScript)
	//   Canvas (Canvas, CanvasScaler)
	//     View
	//       DarkenPanel (Image)
	//       AdImage (Image)
	//         OpenBtn (Image, Button: OpenButtonClicked), over the whole ad
	//         CloseBtn (Image, Button: CloseButtonClicked), at the top right corner
	static Object Build() {
		GameObject root = new GameObject("CrossSellFullPageAdPrefab");
		OGCrossSellPrefabScript script = root.AddComponent<OGCrossSellPrefabScript>();

		GameObject canvas = UiObject("Canvas", root, new Vector2(640, 1136));
		script.canvas = canvas.AddComponent<Canvas>();
		canvas.AddComponent<CanvasScaler>();

		script.view = UiObject("View", canvas, new Vector2(640, 1136));

		script.darkenPanel = UiObject("DarkenPanel", script.view, new Vector2(640, 1136));
		script.darkenPanel.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.7f);

		script.adImage = UiObject("AdImage", script.view, new Vector2(640, 1136));
		script.adImage.AddComponent<Image>();

		GameObject openBtn = UiObject("OpenBtn", script.adImage, new Vector2(640, 1136));
		script.openBtn = Button(openBtn, script, "OpenButtonClicked");
		openBtn.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);

		GameObject closeBtn = UiObject("CloseBtn", script.adImage, new Vector2(80, 80));
		closeBtn.transform.localPosition = new Vector3(270, 518, 0);
		script.closeBtn = Button(closeBtn, script, "CloseButtonClicked");

		return root;
	}

	static GameObject UiObject(string name, GameObject parent, Vector2 size) {
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent.transform;
		obj.AddComponent<RectTransform>().sizeDelta = size;
		return obj;
	}

	static Button Button(GameObject obj, MonoBehaviour target, string method) {
		obj.AddComponent<Image>();
		Button button = obj.AddComponent<Button>();
		button.onClickTarget = target;
		button.onClickMethod = method;
		return button;
	}
}
