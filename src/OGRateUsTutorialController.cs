/*
 * Plays an animated on-screen guide to rating the app, then leads into the store. ShowAnimation
 * resets the panel pieces to off-screen start positions and starts the Android sequence. That
 * sequence slides the panel in, moves a finger sprite to the rating spot, taps it, pops in the
 * stars and starts the action panel. The action panel counts down, then calls
 * OGRateUs.__OpenAppStore and hides itself; its store button cuts the countdown short and its
 * replay button restarts the guide. The inspector fields must be assigned in the prefab, because
 * Awake and ShowAnimation read them directly.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class OGRateUsTutorialController : MonoBehaviour {

	public GameObject 	canvas;
	public GameObject	containerPanel;
	public GameObject 	imagePanel;
	public GameObject 	image;
	public GameObject	finger;
	public GameObject	actionPanel;
	public GameObject	actionPanelText;
	public GameObject 	actionReplayBtn;
	public GameObject 	actionGoAppStoreBtn;
	public GameObject	starsIOS;
	public GameObject	starsGoogleplay;
	public GameObject   header;
	public GameObject   footer;

	public Sprite		spriteFinger;
	public Sprite		spriteFingerClicked;

	public Sprite		spriteIOS1;
	public Sprite		spriteIOS2;
	public Sprite		spriteIOS3;

	public Sprite		spriteGoogleplay;

	private RectTransform canvasRTransform;
	private RectTransform headerRTransform;

	/// <summary>
	/// Hidden until ShowAnimation is called; the rect transforms are cached for the position maths.
	/// </summary>
	void Awake() {
		containerPanel.SetActive(false);
		canvasRTransform	= this.canvas.GetComponent<RectTransform>();
		headerRTransform	= this.header.GetComponent<RectTransform>();
	}

	public void ShowAnimation() {
		
		containerPanel.SetActive(true);
		
		// Init
		actionPanel		.SetActive(false);
		actionPanelText	.SetActive(false);
		starsIOS		.SetActive(false);
		starsGoogleplay	.SetActive(false);

		// Start positions come from the canvas size so that AnimatePanel can slide the pieces into
		// place. The image starts one canvas width to the right, the header starts its own height
		// above the top edge, and the footer mirrors the header below. Example: a canvas height of
		// 1920 and a header height of 200 put the header at y=1160 and the footer at y=-1160.
		finger.transform.localPosition = new Vector3(
			canvasRTransform.rect.width,
			-canvasRTransform.rect.height,
			0f);

		header.transform.localPosition = new Vector3(
			0f,
			canvasRTransform.rect.height / 2f + headerRTransform.rect.height,
			0f
			);

		footer.transform.localPosition = new Vector3(
			0f,
			-(canvasRTransform.rect.height / 2f + headerRTransform.rect.height),
			0f
			);

		image.transform.localPosition = new Vector3(
			canvasRTransform.rect.width,
			0f,
			0f);

		// ShowAnimation always runs the Google Play variant with its single sprite.
		image.GetComponent<Image>().sprite = this.spriteGoogleplay;
		StartCoroutine (AnimateAndroidTutorial());
  	}

	/// <summary>
	/// The image slides to the centre in 0.5 s and the header and footer reach the canvas edges
	/// (±height/2) in 0.6 s. A 1.5 s pause follows before the finger moves.
	/// </summary>
	private IEnumerator AnimatePanel() {
		float timing;
		
		// animate image panel
		timing = .5f;
		LeanTween.moveLocal(image, new Vector3(0f,0f,0f), timing).setEase(LeanTweenType.easeInOutSine);
		
		// animate header and footer
		
		timing = .6f;
		LeanTween.moveLocal (header, new Vector3 (0f, canvasRTransform.rect.height / 2f, 0f), timing).setEase (LeanTweenType.easeOutSine);
		LeanTween.moveLocal (footer, new Vector3 (0f, -canvasRTransform.rect.height / 2f, 0f), timing).setEase (LeanTweenType.easeOutSine);
		
		yield return new WaitForSeconds(1.5f);
	}


	private IEnumerator AnimateAndroidTutorial() {
		float timing;	

		yield return StartCoroutine(AnimatePanel());
		
		// move finger
		timing = .4f;
		// Finger targets are fixed local coordinates, so they do not scale with the canvas size.
		LeanTween.moveLocal(finger, new Vector3(243f,-353f,0f), timing).setEase(LeanTweenType.easeOutSine);
		
		yield return new WaitForSeconds(timing);
		
		// wait a bit
		timing = .4f;
		yield return new WaitForSeconds(timing);


		// finger click
		yield return StartCoroutine(this.FingerClick());


		// show stars
		timing = .10f;
		yield return new WaitForSeconds(timing);
		starsGoogleplay.SetActive(true);

		timing = .15f;
		// Pops the stars to 1.2 times their size over 0.15 s, then back to normal size.
		LeanTween.scale(starsGoogleplay, new Vector3(1.2f,1.2f,1f), timing).setEase(LeanTweenType.easeOutSine);
		yield return new WaitForSeconds(timing);
		LeanTween.scale(starsGoogleplay, new Vector3(1f,1f,1f), timing);

    	// wait a bit
		timing = .4f;
		yield return new WaitForSeconds(timing);	
		
		// show action Panel
		StartCoroutine("ShowActionPanel");
		
	}

	/// <summary>
	/// Three-step iOS variant: the finger taps through spriteIOS2 and spriteIOS3, the iOS stars pop
	/// to 1.4 times their size, and one more tap comes before the action panel.
	/// </summary>
	private IEnumerator AnimateiOSTutorial() {
		float timing;

		yield return StartCoroutine(AnimatePanel());
		
		// move finger
		timing = .4f;
		LeanTween.moveLocal(finger, new Vector3(45f,114f,0f), timing).setEase(LeanTweenType.easeOutSine);
		
		yield return new WaitForSeconds(timing);
		
		// wait a bit
		timing = .4f;
		yield return new WaitForSeconds(timing);
		

		// finger click
		yield return StartCoroutine(this.FingerClick());
		
		// show image 2
		image.GetComponent<Image>().sprite = this.spriteIOS2;
		
		// wait a bit
		timing = .4f;
		yield return new WaitForSeconds(timing);
		
		
		// move finger
		timing = .4f;
		LeanTween.moveLocal(finger, new Vector3(-100f,-407f,0f), timing).setEase(LeanTweenType.easeOutSine);
		
		yield return new WaitForSeconds(timing);
		
		// wait a bit
		timing = .4f;
		yield return new WaitForSeconds(timing);
		
		
		// finger click
		yield return StartCoroutine(this.FingerClick());
		
		// show image 3
		image.GetComponent<Image>().sprite = this.spriteIOS3;
		
		
		
		// wait a bit
		timing = .4f;
		yield return new WaitForSeconds(timing);
		
		
		// move finger
		timing = .4f;
		LeanTween.moveLocal(finger, new Vector3(170f,312f,0f), timing).setEase(LeanTweenType.easeOutSine);
		
		yield return new WaitForSeconds(timing);
		
		
		// finger click
		yield return StartCoroutine(this.FingerClick());


		// show stars
		starsIOS.SetActive(true);
		
		timing = .10f;
		LeanTween.scale(starsIOS, new Vector3(1.4f,1.4f,1f), timing).setEase(LeanTweenType.easeOutSine);
		yield return new WaitForSeconds(timing);
		LeanTween.scale(starsIOS, new Vector3(1f,1f,1f), timing).setEase(LeanTweenType.linear);
		yield return new WaitForSeconds(timing);
		
		// wait a bit
		timing = .4f;
		yield return new WaitForSeconds(timing);



		// move finger
		timing = .4f;
		LeanTween.moveLocal(finger, new Vector3(280f,394f,0f), timing).setEase(LeanTweenType.easeOutSine);
		
		yield return new WaitForSeconds(timing);
		
		
		// finger click
		yield return StartCoroutine(this.FingerClick());


		// wait a bit
		timing = .4f;
		yield return new WaitForSeconds(timing);
		
		
		// show action panel
		StartCoroutine("ShowActionPanel");
		
	}
	
	/// <summary>
	/// One tap: the pressed sprite appears after 0.2 s and stays for 0.3 s, so each tap takes 0.5
	/// s.
	/// </summary>
	private IEnumerator FingerClick() {
		yield return new WaitForSeconds(.2f);
		finger.GetComponent<Image>().sprite = this.spriteFingerClicked;
		yield return new WaitForSeconds(.3f);
		finger.GetComponent<Image>().sprite = this.spriteFinger;
	}
	
	/// <summary>
	/// The buttons appear 0.3 s apart, then a four-second countdown and 1 s of cycling dots follow.
	/// The store opens on its own after about 5.9 s in all.
	/// </summary>
	private IEnumerator ShowActionPanel() {
		
		actionGoAppStoreBtn.SetActive(false);
		actionReplayBtn.SetActive(false);
		yield return new WaitForSeconds(.3f);

		
		actionPanel.SetActive(true);
		yield return new WaitForSeconds(.3f);
		
		actionReplayBtn.SetActive(true);
		yield return new WaitForSeconds(.3f);
		
		actionGoAppStoreBtn.SetActive(true);
		
		actionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store";
		yield return new WaitForSeconds(1.0f);
		actionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store (3)";
		yield return new WaitForSeconds(1.0f);
		actionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store (2)";
		yield return new WaitForSeconds(1.0f);
		actionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store (1)";
		yield return new WaitForSeconds(1.0f);
		actionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store now .";
		float timing = 0.2f;
		yield return new WaitForSeconds(timing);
		actionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store now ..";
		yield return new WaitForSeconds(timing);
		actionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store now ...";
		yield return new WaitForSeconds(timing);
		actionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store now .";
		yield return new WaitForSeconds(timing);
		actionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store now ..";
		yield return new WaitForSeconds(timing);
		actionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store now ...";

		// Reaching the end opens the store automatically and hides the tutorial.
		Singleton<OGRateUs>.Instance.__OpenAppStore();
		containerPanel.SetActive(false);

		yield return null;

	}
	
	public void ActionGoAppStoreBtnClicked() {
		// ShowActionPanel is started by name so that this string overload can stop it; Unity stops
		// by name only coroutines that were started by name.
		this.StopCoroutine("ShowActionPanel");
		StartCoroutine(ShowRedirectText());
	}
	
	public void ActionReplayBtnClicked() {
		this.StopCoroutine("ShowActionPanel");
		// Replay starts again from the reset in ShowAnimation, which repositions every piece.
		this.ShowAnimation();
	}

	/// <summary>
	/// Hides both buttons, then shows "Opening Google Play now" with cycling dots for about 1.2 s
	/// before opening the store.
	/// </summary>
	private IEnumerator ShowRedirectText() {
		actionGoAppStoreBtn.SetActive(false);
		actionReplayBtn.SetActive(false);
		float timing = 0.2f;
		yield return new WaitForSeconds(timing);
	
		string storeName = "Google Play";

		actionPanelText.GetComponent<Text>().text = string.Empty;
		actionPanelText.SetActive(true);

		timing = 0.2f;
		actionPanelText.GetComponent<Text>().text = string.Format("Opening {0} now .", storeName);
		yield return new WaitForSeconds(timing);
		actionPanelText.GetComponent<Text>().text = string.Format("Opening {0} now ..", storeName);
		yield return new WaitForSeconds(timing);
		actionPanelText.GetComponent<Text>().text = string.Format("Opening {0} now ...", storeName);
		yield return new WaitForSeconds(timing);
		actionPanelText.GetComponent<Text>().text = string.Format("Opening {0} now .", storeName);
		yield return new WaitForSeconds(timing);
		actionPanelText.GetComponent<Text>().text = string.Format("Opening {0} now ..", storeName);
		yield return new WaitForSeconds(timing);
		actionPanelText.GetComponent<Text>().text = string.Format("Opening {0} now ...", storeName);

		Singleton<OGRateUs>.Instance.__OpenAppStore();
		containerPanel.SetActive(false);
	}



}
