using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the game's scene: builds it, runs frames, and turns typed commands into the player's input
/// and the physics' contacts. Commands, one a line: frames N, key NAME N, tap ITEM, press ITEM [X Y],
/// release ITEM, ball TARGET, pause, resume, show, quit.
/// </summary>
public static class Host
{
    public static void Main(string[] __args)
    {
        string lPrefs = Environment.GetEnvironmentVariable("GAME_PREFS") ?? "playerprefs.json";
        bool lSlider = false;
        for (int i = 0; i < __args.Length; i++)
        {
            if (__args[i] == "--prefs" && i + 1 < __args.Length)
                lPrefs = __args[++i];
            else if (__args[i] == "--slider")
                lSlider = true;
        }
        Start(lPrefs, lSlider);
        string lLine;
        while (!Engine.hasQuit && (lLine = Console.ReadLine()) != null)
            Execute(lLine);
        if (!Engine.hasQuit)
            Execute("quit");
    }

    /// <summary>
    /// A new scene, loaded; PlayerPrefs are kept in the file at __prefsPath.
    /// </summary>
    public static void Start(string __prefsPath, bool __slider = false)
    {
        Engine.Reset();
        PlayerPrefs.path = __prefsPath;
        Scene.Build(__slider);
        Engine.Load();
    }

    public static void Execute(string __line)
    {
        string[] lWords = __line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (lWords.Length == 0 || lWords[0].StartsWith("#"))
            return;
        Console.WriteLine("> " + string.Join(" ", lWords));
        try
        {
            switch (lWords[0])
            {
                case "frames":
                    Frames(int.Parse(lWords[1]));
                    break;
                case "key":
                    Input.Hold((KeyCode)Enum.Parse(typeof(KeyCode), lWords[1]), lWords.Length > 2 ? int.Parse(lWords[2]) : 1);
                    break;
                case "tap":
                    tk2dUIItem lItem = Item(lWords[1]);
                    lItem.Press(lItem.Touch.position);
                    Frames(1);
                    lItem.Release();
                    Frames(1);
                    break;
                case "press":
                    Vector2 lPoint = lWords.Length > 3 ? new Vector2(Number(lWords[2]), Number(lWords[3])) : Vector2.zero;
                    Item(lWords[1]).Press(lPoint);
                    break;
                case "release":
                    Item(lWords[1]).Release();
                    break;
                case "ball":
                    Contact(lWords[1]);
                    break;
                case "pause":
                case "resume":
                    foreach (GameObject lObject in Engine.objects.Where(o => o.activeInHierarchy))
                        lObject.SendMessage("OnApplicationPause", lWords[0] == "pause");
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    Application.Quit();
                    Frames(1);
                    break;
                default:
                    Console.WriteLine("unknown command: " + lWords[0]);
                    break;
            }
        }
        catch (Exception lException)
        {
            Engine.errors.Add(lException);
            Console.WriteLine("error: " + lException.Message);
        }
    }

    static float Number(string __text)
    {
        return float.Parse(__text, CultureInfo.InvariantCulture);
    }

    static void Frames(int __count)
    {
        for (int i = 0; i < __count && !Engine.hasQuit; i++)
            Engine.Frame();
    }

    static GameObject Active(string __name)
    {
        return Engine.objects.LastOrDefault(o => o.name == __name && o.activeInHierarchy);
    }

    static tk2dUIItem Item(string __name)
    {
        GameObject lObject = Active(__name);
        tk2dUIItem lItem = lObject == null ? null : lObject.GetComponent<tk2dUIItem>();
        if (lItem == null)
            throw new ArgumentException("no active item " + __name);
        if (lItem.collider != null && !lItem.collider.enabled)
            throw new ArgumentException("item " + __name + " is hidden: its collider is off");
        return lItem;
    }

    /// <summary>
    /// The newest ball is put on the target; a trigger gets OnTriggerEnter2D, any other collider
    /// OnCollisionEnter2D, unless the collider is off or the two layers ignore each other.
    /// </summary>
    static void Contact(string __target)
    {
        GameObject lBall = Engine.objects.LastOrDefault(o => o.tag == "Balls" && o.activeInHierarchy);
        GameObject lTarget = Active(__target);
        if (lBall == null || lTarget == null)
            throw new ArgumentException(lBall == null ? "no ball" : "no active target " + __target);
        lBall.transform.position = lTarget.transform.position;
        Collider2D lCollider = lTarget.collider2D;
        if (lCollider == null || !lCollider.enabled || Physics2D.GetIgnoreLayerCollision(lBall.layer, lTarget.layer))
        {
            Console.WriteLine("placed " + lBall.name + " on " + __target + " (no contact)");
            return;
        }
        if (lCollider.isTrigger)
            lTarget.SendMessage("OnTriggerEnter2D", lBall.collider2D);
        else
            lTarget.SendMessage("OnCollisionEnter2D", new Collision2D(lBall.collider2D));
    }

    static string Path(GameObject __object)
    {
        string lPath = __object.name;
        for (Transform lParent = __object.transform.parent; lParent != null; lParent = lParent.parent)
            lPath = lParent.name + "/" + lPath;
        return lPath;
    }

    /// <summary>
    /// The screen: every active text, sprite and material, the skeletons' animations, the balls and
    /// the zoom; an object whose renderer is off is not shown.
    /// </summary>
    static void Show()
    {
        foreach (GameObject lObject in Engine.objects.Where(o => o.activeInHierarchy && (o.renderer == null || o.renderer.enabled)))
        {
            if (lObject.renderer != null && lObject.renderer.material != null)
                Console.WriteLine("material " + Path(lObject) + ": " + lObject.renderer.material);
            tk2dTextMesh lText = lObject.GetComponent<tk2dTextMesh>();
            if (lText != null)
                Console.WriteLine("text " + Path(lObject) + ": " + lText.text);
            tk2dBaseSprite lSprite = lObject.GetComponent<tk2dBaseSprite>();
            if (lSprite != null && lObject.tag != "Balls")
                Console.WriteLine("sprite " + Path(lObject) + ": " + lSprite.spriteName);
            SkeletonAnimation lSkeleton = lObject.GetComponent<SkeletonAnimation>();
            if (lSkeleton != null)
            {
                Spine.TrackEntry lEntry = lSkeleton.state.GetCurrent(0);
                Console.WriteLine("skeleton " + Path(lObject) + " at " + lObject.transform.position + ": " + (lEntry == null ? "-" : lEntry.Animation.Name) + ", skin " + (lSkeleton.skeleton.skinName ?? "default"));
            }
            Ball lBall = lObject.GetComponent<Ball>();
            if (lBall != null)
                Console.WriteLine("ball " + lObject.name + " at " + lObject.transform.position + " velocity " + lObject.rigidbody2D.velocity + " last " + lBall.lastTouch
                    + (lBall.mGoldenBall ? " golden" : "") + (lObject.transform.FindChild("Trail").gameObject.activeSelf ? " trail" : ""));
        }
        Console.WriteLine("camera zoom " + GameObject.Find("tk2dCamera").GetComponent<tk2dCamera>().ZoomFactor.ToString("F2", CultureInfo.InvariantCulture));
    }
}
