using UnityEngine;

/// <summary>
/// One theme in the styles list. A tap on an unlocked theme selects and applies it; a locked one
/// is only previewed.
/// </summary>
public class ThemeItemView : MonoBehaviour
{
    public int themeIndex;
    public bool isThisThemeUnlock;
    public UISprite border;
    public UILabel lbSelect;
    public UISprite sprButtonSelect;

    private void Start()
    {
        ThemeManager.Instance.AddThemeItemView(this);
    }

    public void OnClickItem()
    {
        if (isThisThemeUnlock)
        {
            ThemeManager.Instance.ReSelectThemeItem(this);
            ThemeManager.Instance.ChangeTheme(themeIndex);
        }
        else
        {
            ThemeManager.Instance.ShowThemeDemo(themeIndex);
        }
    }
}
