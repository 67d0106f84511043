// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture), UIPanel, UIButton and
// UIScrollView. Nothing is drawn here: each keeps the values that the game and its views give it.
using UnityEngine;

public class UIWidget : MonoBehaviour { }

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; } = "";
}

public class UITexture : UIWidget { }

public class UIPanel : MonoBehaviour { }

public class UIButton : MonoBehaviour
{
    private string normal;

    /// <summary>The sprite of the normal state; setting it shows it at once on this object's
    /// UISprite, as the button is not pressed or hovered here.</summary>
    public string normalSprite
    {
        get { return normal; }
        set
        {
            normal = value;
            var sprite = GetComponent<UISprite>();
            if (sprite != null) sprite.spriteName = value;
        }
    }
}

/// <summary>A scrolled area; its rows are the children of its object.</summary>
public class UIScrollView : MonoBehaviour { }
