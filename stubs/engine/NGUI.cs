// Stand-in for NGUI: widgets that hold what they would draw (a label's text, a sprite's name and fill),
// a one-column table, click listeners that the host's clicks call, and two tweens that play once when
// enabled. Sprites are blank placeholders with no size of their own.
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public float alpha = 1;
    public virtual int height => 100;
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 20;

    /// <summary>Worked out from the text: the longest line and the number of lines at the font size.</summary>
    public int width => text.Split('\n').Max(line => line.Length) * fontSize;
    public override int height => text.Split('\n').Length * fontSize;
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1;

    /// <summary>A placeholder sprite has no pixel size, so only the scale goes back to one.</summary>
    public void MakePixelPerfect() => transform.localScale = Vector3.one;
}

public class UITable : MonoBehaviour
{
    /// <summary>Lays the active children out in one column, top down.</summary>
    public void Reposition()
    {
        float y = 0;
        foreach (var child in transform.children.Where(c => c.gameObject.activeSelf))
        {
            child.localPosition = new Vector3(0, -y, 0);
            y += child.GetComponent<UIWidget>()?.height ?? 100;
        }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go) => go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
}

public static class NGUITools
{
    public static void DestroyChildren(Transform t)
    {
        foreach (var child in t.children) Object.Destroy(child.gameObject);
    }
}

/// <summary>Plays from the start once each time it is enabled, then disables itself.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1;
    float factor;

    void Update()
    {
        factor = System.Math.Min(1, factor + Time.deltaTime / duration);
        Sample(factor);
        if (factor < 1) return;
        factor = 0;
        enabled = false;
    }

    protected abstract void Sample(float factor);
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;

    protected override void Sample(float factor)
    {
        var renderer = GetComponent<SpriteRenderer>();
        if (renderer) renderer.color = Color.Lerp(from, to, factor);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void Sample(float factor) => transform.localPosition = Vector3.Lerp(from, to, factor);
}
