using UnityEngine;

public class PELNEZAApp
{
    public PELNEZAApp()
    {
        
    }

    public static void Quit()
    {
#if UNITY_ANDROID

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call<bool>("moveTaskToBack", true);

#else

        UnityEngine.Application.Quit();

#endif

    }

    public static void ForceQuit()
    {
        Application.Quit();

    }

} //public class PELNEZAApp
