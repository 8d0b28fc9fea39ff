// Replacement for the NGUI widgets the game uses: widgets with colour and alpha, labels, sprites, textures, bars and the root.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIProgressBar : MonoBehaviour
{
    public float value;
}

public class UISlider : UIProgressBar
{
}

public class UIRoot : MonoBehaviour
{
    public int activeHeight = 1920;
}
