// Plain stand-in for the ad service wrapper: no ad is ever open, so the back button is never
// handled here, and Quit quits the application.
using UnityEngine;

public class CBWrapper
{
    private static CBWrapper sInstance;

    public static CBWrapper instance
    {
        get
        {
            if (sInstance == null)
                sInstance = new CBWrapper();
            return sInstance;
        }
    }

    public bool HandleBackButton()
    {
        return false;
    }

    public void Quit()
    {
        Application.Quit();
    }
}
