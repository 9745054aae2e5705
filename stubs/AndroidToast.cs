// Plain stand-in for the Android toast plug-in: the toast's text is printed.
using System;

public static class AndroidToast
{
    public static void ShowToastNotification(string __text, int __duration)
    {
        Console.WriteLine("toast: " + __text);
    }
}
