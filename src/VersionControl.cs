/*
 * On Start it downloads versionURL once and compares the trimmed text with version. Static flags
 * record that the check ended, whether the download worked, and whether this build is at least
 * that version.
 */
using UnityEngine;
using System.Collections;

public class VersionControl : MonoBehaviour {
    public static bool isDownloadVersion = false;
    public static bool isDownloadOK = false;
    public static bool isVersionOK = false;

    public string versionURL;
    // this build's version, the one ConnectMenu gives Photon as "v2.4"
    public string version = "2.4";

    void Start() {
        StartCoroutine(checkVersion());
    }

    IEnumerator checkVersion() {
        WWW www = new WWW(versionURL);
        yield return www;
        isDownloadOK = www.error == null;
        if (isDownloadOK) {
            // Compared numerically: a server "2.10" makes 2.4 older.
            isVersionOK = new System.Version(version) >= new System.Version(www.text.Trim());
        }
        isDownloadVersion = true;
    }
}
