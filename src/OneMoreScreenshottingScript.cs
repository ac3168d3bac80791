/*
 * Saves a PNG of the screen under Application.dataPath whenever S is pressed, and keeps itself
 * alive across scene loads.
 */
using UnityEngine;

public class OneMoreScreenshottingScript : MonoBehaviour {

    private const KeyCode SCREENSHOTTING_KEY = KeyCode.S;

    void Update () {
        DontDestroyOnLoad(this);
        if (Input.GetKeyDown(SCREENSHOTTING_KEY)) {
            TakeScreenshot();
        }
    }

    void TakeScreenshot() {
        var now = System.DateTime.Now;
        // Fields are not zero-padded, so two captures in the same second share one path.
        string filename = string.Format("screenshot_{0}_{1}_{2}__{3}_{4}_{5}.png", now.Day, now.Month, now.Year, now.Hour, now.Minute, now.Second);
        string path = Application.dataPath + "/" + filename;

        Debug.Log("Saving screenshot to path: " + path);
        Application.CaptureScreenshot(path);
    }
}
