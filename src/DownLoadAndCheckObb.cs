/*
 * Fetches a list of asset bundle URLs, then downloads that bundle while a splash screen shows
 * progress. Once a second has passed since Start, Update launches checkURLProcess, which reads the
 * first reachable check URL and fills obbDownloadURLs and nowVersionNum. When isAlreadyGetURLS is
 * set, Update launches downloadObbFile, which tries each download URL in order. On success it
 * saves a PlayerPrefs flag, clears isSmallPackage so Update stops, and loads the next level. If
 * every URL fails, errStr asks for a tap, and a tap restarts the whole sequence from the first
 * check URL.
 */
using UnityEngine;
using System.Collections;

public class DownLoadAndCheckObb : MonoBehaviour {
    public string[] checkURLS;
    private int checkURLSIndex = 0;
    private bool isAlreadyGetURLS = false;
    private bool isStartDownloadCheckURL = false;
    private WWW checkURLSWWW;
    private WWW obbWWW;

    public static bool isLoadFileComplete = false;
    private float startTime;

    private bool isStartDownloadObb = false;
    public string[] obbDownloadURLs;
    private int nowDownloadUrlIndex = 0;
    private int nowVersionNum;

    //ui
    private string errStr = string.Empty;
    private float tmpProgress = 0;
    public Texture2D splashImg;
    public GUISkin guiSKin;
    private float fadeValue;

    private Rect loadingRect;
    private Rect screenRect;

    public static bool isSmallPackageVersion = true;
    public static bool isSmallPackage = true;
    // Use this for initialization
    void Start() {
        startTime = Time.time;
        // Centres a 200-wide label horizontally near the bottom: on a 1280-pixel screen x is 640 -
        // 100 = 540, and y is 85% of the height.
        loadingRect = new Rect((Screen.width >> 1) - 100, Screen.height * .85f, 200, 50);
        screenRect = new Rect(0, 0, Screen.width, Screen.height);
    }

    // Update is called once per frame
    void Update() {
        if (isSmallPackage) {
            if (Time.time - startTime >= 1 && !isStartDownloadCheckURL) {
                StartCoroutine(checkURLProcess());
                isStartDownloadCheckURL = true;
            }

            // The URL list from checkURLProcess must arrive first, and isStartDownloadObb keeps a
            // second download from starting.
            if (Time.time - startTime >= 1 && !isStartDownloadObb && isAlreadyGetURLS) {
                StartCoroutine(downloadObbFile());
                isStartDownloadObb = true;
            }
            
            if (!isLoadFileComplete && obbWWW != null) {
                tmpProgress = obbWWW.progress;
                // Caps the shown progress at 98 percent.
                if (obbWWW.progress >= .98f)
                    tmpProgress = .98f;
            }

            // errStr is non-empty only after every URL has failed, and the reset lets Update start
            // a new download once fresh URLs arrive.
            if (!errStr.Trim().Equals(string.Empty) && Input.GetMouseButtonDown(0)) {
                nowDownloadUrlIndex = 0;
                checkURLSIndex = 0;

                isAlreadyGetURLS = false;
                isStartDownloadObb = false;

                StartCoroutine(checkURLProcess());
                errStr = string.Empty;
            }
        }
    }

    void OnGUI() {
        if (isSmallPackageVersion) {
            GUI.skin = guiSKin;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), splashImg);
            GUI.Label(loadingRect, "更新数据中 " + Mathf.Round(tmpProgress * 100) + " %");
        }
    }

    IEnumerator downloadObbFile() {
        print(obbDownloadURLs.Length + ":" + nowDownloadUrlIndex);
        // nowVersionNum is the cache version, so a raised number makes Unity download again
        // instead of using the cached copy.
        obbWWW = WWW.LoadFromCacheOrDownload(obbDownloadURLs[nowDownloadUrlIndex].Trim(), nowVersionNum);
        yield return obbWWW;

        if (obbWWW.error == null) {
            AssetBundle ab = obbWWW.assetBundle;
            PlayerPrefs.SetInt("isLoadFileComplete", 1);
            PlayerPrefs.Save();
            isLoadFileComplete = true;

            isStartDownloadObb = true;
            isSmallPackage = false;
            Application.LoadLevelAsync("Bunker (Multiplayer)");
        }
        else {
            errStr = obbWWW.error;
            // With three URLs, failures at index 0 and 1 move on to the next URL, while a failure
            // at index 2 leaves the retry message.
            if (nowDownloadUrlIndex < obbDownloadURLs.Length - 1) {
                nowDownloadUrlIndex++;
                errStr = string.Empty;
                StartCoroutine(downloadObbFile());
                yield break;
            }
            else {
                print("clound not download obb");
                errStr = "error: Touch screen to download again";
            }
        }
    }

    IEnumerator checkURLProcess() {
        checkURLSWWW = new WWW(checkURLS[checkURLSIndex].Trim());
        yield return checkURLSWWW;
        if (checkURLSWWW.error == null) {
            string[] obbPatchURLS = Tools.splitStrByLine(checkURLSWWW.text);
            obbDownloadURLs = new string[obbPatchURLS.Length];

            for (int i = 0; i < obbDownloadURLs.Length; i++) {
                if (obbPatchURLS[i].Contains("|")) {
                    // Each line holds a URL and a version separated by '|', as in x|3, and only
                    // the URL part is kept.
                    obbDownloadURLs[i] = obbPatchURLS[i].Split('|')[0];
                }
                if (i == 0) {
                    // Only the first line's version, 3 in that example, is used for the download.
                    nowVersionNum = System.Convert.ToInt32(obbPatchURLS[i].Split('|')[1]);
                }
            }

            isAlreadyGetURLS = true;
            yield break;
        }
        else {
            errStr = checkURLSWWW.error;
            if (checkURLSIndex < checkURLS.Length - 1) {
                checkURLSIndex++;
                errStr = string.Empty;
                StartCoroutine(checkURLProcess());
                yield break;
            }
            else {
                errStr = "error: Touch screen to download again";
                yield break;
            }
        }
    }
}
