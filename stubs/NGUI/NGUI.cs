// Stand-in for NGUI's widgets: labels, sprites, textures, tweeners and inputs that hold their state
// so the host can print the screen as text. Nothing is drawn. Not the real library.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
}

public class UITexture : UIWidget
{
    public Texture2D mainTexture;
}

public class UIInput : MonoBehaviour
{
    public string value = string.Empty;
}

// Shows or hides its widget: PlayForward shows it, PlayReverse hides it.
public class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    public bool shown { get; private set; }

    public void PlayForward()
    {
        shown = true;
    }

    public void PlayReverse()
    {
        shown = false;
    }
}
