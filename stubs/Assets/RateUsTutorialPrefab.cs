// Stand-in for the engine asset "OGRateUsTutorialPrefab" (Resources): the rate-us tutorial's canvas, panels, buttons and sprites,
// built as objects the way the prefab holds them, with OGRateUsTutorialController's fields pointing at them.
using UnityEngine;
using UnityEngine.UI;

public static class RateUsTutorialPrefab
{
	public static void Register()
	{
		Resources.Add("OGRateUsTutorialPrefab", Build);
	}

	static Object Build()
	{
		GameObject root = new GameObject("OGRateUsTutorialPrefab");
		OGRateUsTutorialController controller = root.AddComponent<OGRateUsTutorialController>();

		// OGRateUsTutorialPrefab
		//   Canvas
		//     ContainerPanel
		//       ImagePanel
		//         Image
		//           StarsIOS, StarsGoogleplay
		//       Header, Footer, Finger
		//       ActionPanel
		//         ActionPanelText
		//         ActionReplayBtn (Text)
		//         ActionGoAppStoreBtn (Text)
		GameObject canvas = UI("Canvas", root, 640, 1136);
		canvas.AddComponent<Canvas>();
		CanvasScaler scaler = canvas.AddComponent<CanvasScaler>();
		scaler.referenceResolution = new Vector2(640, 1136);
		scaler.matchWidthOrHeight = 0.5f;

		GameObject containerPanel = UI("ContainerPanel", canvas, 640, 1136);
		containerPanel.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.8f);

		GameObject imagePanel = UI("ImagePanel", containerPanel, 640, 1136);
		GameObject image = UI("Image", imagePanel, 640, 1136);
		image.AddComponent<Image>();
		GameObject starsIOS = UI("StarsIOS", image, 300, 60);
		starsIOS.AddComponent<Image>().sprite = Placeholder("stars_ios", 300, 60);
		starsIOS.SetActive(false);
		GameObject starsGoogleplay = UI("StarsGoogleplay", image, 300, 60);
		starsGoogleplay.AddComponent<Image>().sprite = Placeholder("stars_googleplay", 300, 60);
		starsGoogleplay.SetActive(false);

		GameObject header = UI("Header", containerPanel, 640, 100);
		header.AddComponent<Image>();
		GameObject footer = UI("Footer", containerPanel, 640, 100);
		footer.AddComponent<Image>();

		GameObject finger = UI("Finger", containerPanel, 120, 150);
		finger.AddComponent<Image>();

		GameObject actionPanel = UI("ActionPanel", containerPanel, 640, 1136);
		actionPanel.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.6f);
		actionPanel.SetActive(false);
		GameObject actionPanelText = UI("ActionPanelText", actionPanel, 560, 80);
		actionPanelText.AddComponent<Text>();
		actionPanelText.SetActive(false);
		GameObject actionReplayBtn = ButtonObject("ActionReplayBtn", actionPanel, "Replay", controller, "ActionReplayBtnClicked");
		actionReplayBtn.transform.localPosition = new Vector3(0f, 100f, 0f);
		GameObject actionGoAppStoreBtn = ButtonObject("ActionGoAppStoreBtn", actionPanel, "Go to Store", controller, "ActionGoAppStoreBtnClicked");
		actionGoAppStoreBtn.transform.localPosition = new Vector3(0f, -100f, 0f);

		controller.canvas = canvas;
		controller.containerPanel = containerPanel;
		controller.imagePanel = imagePanel;
		controller.image = image;
		controller.finger = finger;
		controller.actionPanel = actionPanel;
		controller.actionPanelText = actionPanelText;
		controller.actionReplayBtn = actionReplayBtn;
		controller.actionGoAppStoreBtn = actionGoAppStoreBtn;
		controller.starsIOS = starsIOS;
		controller.starsGoogleplay = starsGoogleplay;
		controller.header = header;
		controller.footer = footer;

		controller.spriteFinger = Placeholder("finger", 120, 150);
		controller.spriteFingerClicked = Placeholder("finger_clicked", 120, 150);
		controller.spriteIOS1 = Placeholder("ios_1", 640, 1136);
		controller.spriteIOS2 = Placeholder("ios_2", 640, 1136);
		controller.spriteIOS3 = Placeholder("ios_3", 640, 1136);
		controller.spriteGoogleplay = Placeholder("googleplay", 640, 1136);

		finger.GetComponent<Image>().sprite = controller.spriteFinger;
		image.GetComponent<Image>().sprite = controller.spriteGoogleplay;
		return root;
	}

	// A UI object: a RectTransform of the given size, under parent.
	static GameObject UI(string name, GameObject parent, float width, float height)
	{
		GameObject o = new GameObject(name);
		o.transform.parent = parent.transform;
		o.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
		return o;
	}

	// A button whose click calls method on target, with a child holding its label.
	static GameObject ButtonObject(string name, GameObject parent, string label, MonoBehaviour target, string method)
	{
		GameObject o = UI(name, parent, 400, 90);
		o.AddComponent<Image>();
		Button button = o.AddComponent<Button>();
		button.onClickTarget = target;
		button.onClickMethod = method;
		GameObject text = UI("Text", o, 400, 90);
		text.AddComponent<Text>().text = label;
		return o;
	}

	// A blank sprite standing in for the art.
	static Sprite Placeholder(string name, int width, int height)
	{
		Sprite sprite = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}
}
