// Plain stand-in for the analytics wrapper: no service is reached; each report prints one line with
// the event and its values. Stages and shirts are the game's own types, read by name here.
using System;

public class Anal
{
    private static Anal sInstance;

    public static Anal instance
    {
        get
        {
            if (sInstance == null)
                sInstance = new Anal();
            return sInstance;
        }
    }

    private void Report(string __event, params object[] __values)
    {
        Console.WriteLine("analytics: " + __event + " " + string.Join(" ", __values));
    }

    public void ReportGameLength(float __length) { Report("GameLength", __length.ToString("F1")); }
    public void ReportMenuEnter(string __menu) { Report("MenuEnter", __menu); }
    public void ReportTutorialStartMainMenu() { Report("TutorialStartMainMenu"); }
    public void ReportStageUnlocked(dynamic __stage) { Report("StageUnlocked", (string)__stage.name); }
    public void ReportShirtUnlocked(dynamic __shirt) { Report("ShirtUnlocked", (string)__shirt.shirt); }
    public void ReportChangeStage(dynamic __stage, string __from) { Report("ChangeStage", (string)__stage.name, __from); }
    public void ReportChangeShirt(dynamic __shirt, string __from) { Report("ChangeShirt", (string)__shirt.shirt, __from); }
}
