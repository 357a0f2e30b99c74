/*
 * Fills a slider at DownloadSpeed per second until it reaches 1, then 0.7 s later swaps the slider
 * for a finished label. Each bar finds three siblings named Pro_Download1 to Pro_Download3 and
 * reads their Finished flags, which turn true the moment their sliders fill. When a bar's delayed
 * finish runs and all three report finished, it enables the sibling logout button and hides any
 * object named File Transfer Down.
 */
using UnityEngine;

public class HackingdownloadBar : MonoBehaviour {

	public UISlider Slider;
	public GameObject FinishedLabel;
	public float DownloadSpeed = 1;
	
	bool mDownloadFinished;
	HackingdownloadBar DownloadBar1;
	HackingdownloadBar DownloadBar2;
	HackingdownloadBar DownloadBar3;
	
	public bool Finished {
		get {
			return mDownloadFinished;
		}
	}

	// Use this for initialization
	void OnEnable () {
		FinishedLabel.SetActive(false);
		Slider.gameObject.SetActive(true);
		// The slider value is not reset here, so a bar re-enabled while already full finishes
		// again on its next Update.
		mDownloadFinished = false;
	}
	
	void Awake() {
		DownloadBar1 = transform.parent.FindChild("Pro_Download1").GetComponent<HackingdownloadBar>();
		DownloadBar2 = transform.parent.FindChild("Pro_Download2").GetComponent<HackingdownloadBar>();
		DownloadBar3 = transform.parent.FindChild("Pro_Download3").GetComponent<HackingdownloadBar>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Slider.value < 1) {
			Slider.value += Time.deltaTime * DownloadSpeed;
		} else {
			// The flag schedules DownloadFinished once, not every frame the slider stays full.
			if (!mDownloadFinished) {
				mDownloadFinished = true;
				Invoke("DownloadFinished", 0.7f);
			}
		}
	}
	
	void DownloadFinished() {
		FinishedLabel.SetActive(true);
		Slider.gameObject.SetActive(false);
		
		// Every bar whose delayed finish runs after all three flags are set repeats this step.
		if (DownloadBar1.Finished && DownloadBar2.Finished && DownloadBar3.Finished) {
			GameObject logoutButton = transform.parent.FindChild("Btn_Logout").gameObject;
			logoutButton.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true); // workaround for artistic nightmare
			logoutButton.SetActiveRecursively(true);
			logoutButton.collider.enabled = true;
			
			GameObject fileTransferDown = GameObject.Find("File Transfer Down");
			if (fileTransferDown != null) {
				fileTransferDown.SetActive(false);
			}
		}
	}
}
