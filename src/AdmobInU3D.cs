/*
 * Sets up the AdMob banner through AdmobControl once per run, using the trimmed banner ID, and
 * shows the banner each time this component starts.
 */
using UnityEngine;

public class AdmobInU3D : MonoBehaviour {
    public string ADMOB_BANNER_ID = "YOUR_ADMOB_BANNER_ID";
    public string ADMOB_BIG_ID = "YOUR_ADMOB_INTERSTITIAL_ID";

    public static bool isInitAdmob = false;

    void Awake() {
    }

    void Start() {
        if (!isInitAdmob) {
            AdmobControl.Instance.initBannerADInfo(ADMOB_BANNER_ID.Trim(), false, true, false);
            isInitAdmob = true;
        }
        AdmobControl.Instance.showBanner();
    }

    // Update is called once per frame
    void Update() {

    }

    void OnGUI() {
    }
}
