// Stand-in of the 2D Toolkit plug-in (tk2d): sprites hold their sprite name, colour, scale and clip rect, text
// meshes their text (Commit makes it the shown one), and a camera anchor places its object at its pixel offset
// from its anchor point (the centre unless set) of its camera each frame. Nothing is drawn.
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("host")]
[assembly: InternalsVisibleTo("Balao.Tests")]

public class tk2dBaseSprite : MonoBehaviour
{
    internal string spriteName = "";
    public Color color = new Color(1f, 1f, 1f, 1f);
    public Vector3 scale = new Vector3(1f, 1f, 1f);

    internal enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

    public bool SetSprite(string name)
    {
        spriteName = name;
        return true;
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    internal Vector2 clipBottomLeft = Vector2.zero;
    public Vector2 clipTopRight = new Vector2(1f, 1f);

    public Rect ClipRect
    {
        get => new Rect(clipBottomLeft.x, clipBottomLeft.y, clipTopRight.x - clipBottomLeft.x, clipTopRight.y - clipBottomLeft.y);
        set
        {
            clipBottomLeft = new Vector2(value.x, value.y);
            clipTopRight = new Vector2(value.x + value.width, value.y + value.height);
        }
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = new Color(1f, 1f, 1f, 1f);
    internal string shownText = "";

    public void Commit() => shownText = text;
}

public class tk2dCameraAnchor : MonoBehaviour
{
    public Camera AnchorCamera;
    public Vector2 AnchorOffsetPixels;
    internal tk2dBaseSprite.Anchor AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;

    void Start() => place();

    void LateUpdate() => place();

    void place()
    {
        if (AnchorCamera == null)
            return;
        float depth = AnchorCamera.WorldToScreenPoint(transform.position).z;
        transform.position = AnchorCamera.ScreenToWorldPoint(new Vector3(Screen.width * ((int)AnchorPoint % 3) / 2f + AnchorOffsetPixels.x,
            Screen.height * ((int)AnchorPoint / 3) / 2f + AnchorOffsetPixels.y, depth));
    }
}
