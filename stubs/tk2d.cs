// Replacement for the 2D Toolkit plug-in (tk2d*, global namespace), written from what the game's
// scripts call. Sprites and text meshes keep what they show (there is no renderer); UI items are
// pressed and released by the host; the UI manager raises its input update once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField]
    private string mSpriteName;

    public Color color = Color.white;

    public Vector3 scale = Vector3.one;

    public string spriteName
    {
        get { return mSpriteName; }
    }

    public void SetSprite(string __spriteName)
    {
        mSpriteName = __spriteName;
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dTiledSprite : tk2dBaseSprite
{
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";

    public Color color = Color.white;
}

public struct tk2dUITouch
{
    public Vector2 position;
}

/// <summary>
/// A press and a release come from the host; releasing a pressed item is a click.
/// </summary>
public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown;
    public event Action OnUp;
    public event Action OnClick;
    public event Action<tk2dUIItem> OnDownUIItem;
    public event Action<tk2dUIItem> OnUpUIItem;
    public event Action<tk2dUIItem> OnClickUIItem;

    public bool IsPressed { get; private set; }

    public tk2dUITouch Touch;

    public void Press(Vector2 __position)
    {
        Touch.position = __position;
        IsPressed = true;
        if (OnDown != null)
            OnDown();
        if (OnDownUIItem != null)
            OnDownUIItem(this);
    }

    public void Release()
    {
        bool lWasPressed = IsPressed;
        IsPressed = false;
        if (OnUp != null)
            OnUp();
        if (OnUpUIItem != null)
            OnUpUIItem(this);
        if (lWasPressed && OnClick != null)
            OnClick();
        if (lWasPressed && OnClickUIItem != null)
            OnClickUIItem(this);
    }
}

public class tk2dUICamera : MonoBehaviour
{
    public int FilteredMask = -1;

    public Camera HostCamera
    {
        get { return GetComponent<Camera>(); }
    }

    void Awake()
    {
        tk2dUIManager.allCameras.Add(this);
    }
}

public class tk2dUIManager : MonoBehaviour
{
    public static tk2dUIManager Instance { get; private set; }

    public static List<tk2dUICamera> allCameras = new List<tk2dUICamera>();

    public bool UseMultiTouch;

    public event Action OnInputUpdate;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (OnInputUpdate != null)
            OnInputUpdate();
    }
}

public class tk2dCameraSettings
{
    public float orthographicSize = 1;
}

public class tk2dCamera : MonoBehaviour
{
    [SerializeField]
    private float mZoomFactor = 1;

    public tk2dCameraSettings CameraSettings = new tk2dCameraSettings();

    public float ZoomFactor
    {
        get { return mZoomFactor; }
        set { mZoomFactor = value; }
    }
}
