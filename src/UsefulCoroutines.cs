using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class UsefulCoroutines {
						
	/********* Technical *********/
    public static void DelayAction(float delay, Action action, MonoBehaviour coroutineOwner)
    {
        if (coroutineOwner == null)
        {
            Debug.LogWarning("Null coroutine owner. Delayed action will not execute.");
            return;
        }

        coroutineOwner.StartCoroutine(Delay(delay, action));
    }

    public static void DelayActionByAFrame(Action action, MonoBehaviour coroutineOwner)
    {
        if (coroutineOwner == null)
        {
            Debug.LogWarning("Null coroutine owner. Delayed action will not execute.");
            return;
        }

        coroutineOwner.StartCoroutine(Delay(action));
    }

    static IEnumerator Delay(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        if (action != null)
        {
            action();
        }
    }

    static IEnumerator Delay(Action action)
    {
        yield return null;
        if (action != null)
        {
            action();
        }
    }

    public static void DelayActionUntil(Action action, Func<bool> condition, MonoBehaviour coroutineOwner)
    {
        if (!coroutineOwner)
        {
            Debug.LogWarning("Null coroutine owner. Delayed action will not execute.");
            return;
        }
        coroutineOwner.StartCoroutine(DelayUntil(action, condition));
    }

    static IEnumerator DelayUntil(Action action, Func<bool> condition)
    {
        yield return new WaitUntil(condition);
        if (action != null)
        {
            action();
        }
    }

    public static void CaptureScreenshot(int SSRatio)
    {
        var date = DateTime.Now;
        var filename = string.Format("{0}.{1}.{2}scrshot.png", date.Hour,date.Minute,date.Second);
        Application.CaptureScreenshot(filename, SSRatio);
    }

    /* Saving from and to streaming assets on Android is not directly possible:
           - http://answers.unity3d.com/questions/396979/android-how-do-i-access-files-in-streaming-assets.html
           - http://forum.unity3d.com/threads/save-to-streaming-assets-is-it-possible-android.198626/
           
           So saving is only supported on the other platforms, and on Android the
           files are read through WWW.
     */

    
    private static void Save(string s, string relativePath) {
		string fullPath = Application.streamingAssetsPath + "/" + relativePath;
		File.WriteAllText(fullPath, s);
	}

    public static void SaveStringToStreamingAssets(string s, string relativePath) {
	    if (s == null || relativePath == null || relativePath.Length == 0) {
	        Debug.LogError("Invalid arguments; cannot save to streaming assets.");
	        return;
	    }
#if (UNITY_IOS  || UNITY_IPHONE || UNITY_EDITOR || UNITY_STANDALONE_WIN || UNITY_STANDALONE_OSX) && !UNITY_ANDROID
	    Save(s, relativePath);
#else
       Debug.LogError("Saving on android is not supported.");
#endif
    }
    
    private static string LoadFromAndroid(string relativePath) {
        string fullPath = Application.streamingAssetsPath + "/" + relativePath;

        WWW reader = new WWW(fullPath);
        while (!reader.isDone) { }

        using (MemoryStream ms = new MemoryStream(reader.bytes))
        using (StreamReader sr = new StreamReader(ms))
        {
            return sr.ReadToEnd();
        }
    }

    private static string Load(string relativePath)
    {
        string fullPath = Application.streamingAssetsPath + "/" + relativePath;

        using (FileStream fs = File.OpenRead(fullPath))
        using (StreamReader sr = new StreamReader(fs))
        {
            return sr.ReadToEnd();
        }
    }

    public static string LoadStringFromStreamingAssets(string relativePath)
    {
        if (relativePath == null || relativePath.Length == 0)
        {
            Debug.LogError("Invalid parameters in load from streaming assets; cannot load string.");
            return null;
        }
#if (UNITY_IOS  || UNITY_IPHONE || UNITY_EDITOR || UNITY_STANDALONE_WIN || UNITY_STANDALONE_OSX) && !UNITY_ANDROID
        return Load(relativePath);
#else
       return LoadFromAndroid(relativePath);
#endif
    }
}
