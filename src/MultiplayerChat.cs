using UnityEngine;

public class MultiplayerChat : MonoBehaviour {
    // the forbidden-word list split on '\r', so the keys carry '\n'
    public static string[] forbidenKeys;

    public static bool isHaveForbidenWord(string str) {
        foreach (string key in forbidenKeys) {
            if (key.Trim() != string.Empty && str.Contains(key.Trim())) {
                return true;
            }
        }
        return false;
    }
}
