/*
 * Rescales legacy GUITexture and GUIText pixel values authored for a 1280 by 800 screen to the
 * current screen. Horizontal values are halved when NetGameGui.vr is set.
 */
using System;
using UnityEngine;

[Serializable]
public class Resize
{
    public static Vector2 editorResolutoin = new Vector2(1280, 800);
    public static bool vrIsOn;

    /// <summary>
    /// Scales all four values by screen width alone, keeping proportions. On a 1920-wide screen, an
    /// x of 100 becomes 1920 / (1280 / 100) = 150. A zero value divides 1280 by zero to infinity
    /// and maps back to zero. With resize true the result is written back, so calling again scales
    /// the already scaled values.
    /// </summary>
    public static Rect WidthRelative(Transform item, bool resize)
    {
        vrIsOn = NetGameGui.vr;
        GUITexture tex = item.GetComponent<GUITexture>();
	    float x = (Screen.width / (editorResolutoin.x / tex.pixelInset.x));
	    float y = (Screen.width / (editorResolutoin.x / tex.pixelInset.y));
	    float width = (Screen.width / (editorResolutoin.x / tex.pixelInset.width));
	    float height = (Screen.width / (editorResolutoin.x / tex.pixelInset.height));

        if (vrIsOn)
        {
            x *= 0.5f;
            width *= 0.5f;
        }

	    Rect editInset = new Rect(x, y, width, height);
        if(resize)
            tex.pixelInset = editInset;
        
	    return editInset;
	}

    /// <summary>
    /// Works like WidthRelative, but y and height scale by screen height over 800.
    /// </summary>
    public static Rect ScreenRelative(Transform item, bool resize)
    {
        vrIsOn = NetGameGui.vr;
        GUITexture tex = item.GetComponent<GUITexture>();
        float x = (Screen.width / (editorResolutoin.x / tex.pixelInset.x));
        float y = (Screen.height / (editorResolutoin.y / tex.pixelInset.y));
        float width = (Screen.width / (editorResolutoin.x / tex.pixelInset.width));
        float height = (Screen.height / (editorResolutoin.y / tex.pixelInset.height));

        if (vrIsOn)
        {
            x *= 0.5f;
            width *= 0.5f;
        }

        Rect editInset = new Rect(x, y, width, height);
        if (resize)
            tex.pixelInset = editInset;

        return editInset;
    }

    public static void CenteredPosition(Transform item, Vector2 position)
    {
        vrIsOn = NetGameGui.vr;
        GUITexture tex = item.GetComponent<GUITexture>();
        // Centres the rect on position; for example, (640, 400) with a 200 by 100 inset gives
        // (540, 350) before any VR halving.
        float x = (position.x  - tex.pixelInset.width/2);
        float y = (position.y - tex.pixelInset.height/2);

        if (vrIsOn)
        {
            x *= 0.5f;
        }

        tex.pixelInset = new Rect(x, y, tex.pixelInset.width, tex.pixelInset.height);
    }

    /// <summary>
    /// Reads and overwrites the offset and font size on each call, so repeated calls compound. The
    /// size is truncated to an int.
    /// </summary>
    public static void Text(Transform item)
    {
        vrIsOn = NetGameGui.vr;
        GUIText tex = item.GetComponent<GUIText>();
        float x = (Screen.width / (editorResolutoin.x / tex.pixelOffset.x));
        float y = (Screen.height / (editorResolutoin.y / tex.pixelOffset.y));

        if (vrIsOn)
        {
            x *= 0.5f;
        }
        
        Vector2 editOffset = new Vector2(x, y);
        float size = (Screen.width / (editorResolutoin.x / tex.fontSize));

        tex.pixelOffset = editOffset;
        tex.fontSize = (int)size;
    }
}
