/*
 * Drives a full-page cross-sell ad overlay. Awake hides the view and warns if the scene has no
 * EventSystem, Start sizes the canvas and ad image for portrait or landscape, and ShowAd pops the
 * image in with a bounce tween. The open and close buttons report to the OGCrossSell singleton and
 * then shrink the image away. isOpenClicked blocks repeat open taps until the close animation ends
 * or ShowAd runs again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class OGCrossSellPrefabScript : MonoBehaviour {

	private const float adImagefinalScale = 0.9f;
	public Canvas canvas;
	public GameObject view;
	public GameObject darkenPanel;
	public GameObject adImage;
	public Button closeBtn;
	public Button openBtn;

	bool isOpenClicked = false;

	private void Awake() {
		view.SetActive(false);
		var eventSystem = FindObjectsOfType(typeof(UnityEngine.EventSystems.EventSystem));
		if (eventSystem == null || eventSystem.Length == 0) {
			Debug.LogError("You need to have an EventSystem (GameObject) added in your scene for touches in CrossSellFullPageAdPrefab to work." +
				"Please add a EventSystem from [ Menu > GameObject > UI > Event System ] before proceeding.");
		}
	}

	/// <summary>
	/// The 640x1136 reference becomes 1136x640 in landscape. matchWidthOrHeight 1 scales by height
	/// in portrait and 0 scales by width in landscape. The ad image gets the same size, so it fills
	/// the reference canvas.
	/// </summary>
	private void Start() {
		CanvasScaler canvasScaler = canvas.GetComponent<CanvasScaler>();
		RectTransform adImageRectTransform = adImage.GetComponent<RectTransform>();

		if (OGKeyTech.isPortrait) {
			canvasScaler.referenceResolution = new Vector2(640, 1136);
			canvasScaler.matchWidthOrHeight = 1.0f;

			adImageRectTransform.sizeDelta = new Vector2(640, 1136);
		} else {
			canvasScaler.referenceResolution = new Vector2(1136, 640);
			canvasScaler.matchWidthOrHeight = 0.0f;

			adImageRectTransform.sizeDelta = new Vector2(1136, 640);
		}
	}

	public void SetAdImageSprite(Sprite sprite) {
		adImage.GetComponent<Image>().sprite = sprite;
	}
		
	public void ShowAd() {
		isOpenClicked = false;
		StartCoroutine(AnimateOpenAdImage());
	}

	/// <summary>
	/// The image is set to zero scale before the view is shown, so it never appears at full size
	/// first. After a 0.3 s pause it bounces up to 0.9 scale over 0.5 s.
	/// </summary>
	private IEnumerator AnimateOpenAdImage() {
		adImage.transform.localScale = new Vector3(0,0,1);

		view.SetActive(true);
		darkenPanel.SetActive(true);
		yield return new WaitForSeconds(0.3f);

		float timing = 0.5f; 
		LeanTween.scale(adImage, new Vector3(adImagefinalScale,adImagefinalScale,1), timing).setEase(LeanTweenType.easeOutBounce);
	}

	/// <summary>
	/// Repeated taps count once, and the close animation starts after a 0.5 s delay.
	/// </summary>
	public void OpenButtonClicked() {
		if (isOpenClicked == false) {
			isOpenClicked = true;
			Singleton<OGCrossSell>.Instance.TickButtonClicked();
			StartCoroutine(WaitAndCloseCanvas(0.5f));
		}
	}

	private IEnumerator WaitAndCloseCanvas(float seconds) {
		yield return new WaitForSeconds(seconds);
		StartCoroutine(AnimateCloseAdImage());
	}

	public void CloseButtonClicked() {
		Singleton<OGCrossSell>.Instance.CrossButtonClicked();
		StartCoroutine(AnimateCloseAdImage());
	}

	private IEnumerator AnimateCloseAdImage() {
		darkenPanel.SetActive(false);
		float timing = 0.2f; 
		LeanTween.scale(adImage, new Vector3(0,0,1), timing).setEase(LeanTweenType.easeInSine);
		yield return new WaitForSeconds(timing);

		isOpenClicked = false;
		view.SetActive(false);
	}
}
