// Stand-in for the NGUI 2.x plug-in: the widgets (UIWidget, UILabel, UISprite, UITexture) and UIFont.
// Widgets hold their data; nothing is drawn.
using System.Text.RegularExpressions;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
        Vector3 scale = transform.localScale;
        transform.localScale = new Vector3(Mathf.Round(scale.x), Mathf.Round(scale.y), scale.z);
    }
}

public class UILabel : UIWidget
{
    public string text = "";
    public UIFont font;
    public int lineWidth;
    public int maxLineCount;
    public float maxScaleWhenShrinkToFit = 1f;
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Material material;
}

public class UIFont : MonoBehaviour
{
    public enum SymbolStyle
    {
        None
    }

    /// <summary>Advance of one glyph, as a fraction of the font size.</summary>
    public float glyphWidth = 0.5f;

    /// <summary>Size of the text in font-size units: x = longest line, y = number of lines.</summary>
    public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
    {
        if (encoding)
            text = Regex.Replace(text, @"\[([0-9a-fA-F]{6}|-)\]", "");
        string[] lines = text.Split('\n');
        int longest = 0;
        foreach (string line in lines)
            longest = Mathf.Max(longest, line.Length);
        return new Vector2(longest * glyphWidth, lines.Length);
    }
}
