using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The styles screen's tabs: category 0 shows the theme panel, category 1 the instrument panel.
/// While it is open it listens to ThemeManager's theme changes and shows that theme's tiles in
/// its demo.
/// </summary>
public class UIThemeInstrumentControl : MonoBehaviour
{
    [SerializeField] private List<ItemCategory> listCategory;
    [SerializeField] private GameObject panelTheme;
    [SerializeField] private GameObject panelInstrument;
    [SerializeField] private InstrumentManager instrumentManager;
    [SerializeField] private SpriteRenderer demoSimpleNote;
    [SerializeField] private SpriteRenderer demoLongNote;

    private void OnEnable()
    {
        ThemeManager.Instance.OnThemeChange += ShowThemeDemo;
    }

    private void OnDisable()
    {
        ThemeManager.Instance.OnThemeChange -= ShowThemeDemo;
    }

    private void ShowThemeDemo(int themeIndex)
    {
        demoSimpleNote.sprite = ThemeManager.Instance.sprNoteSimple;
        demoLongNote.sprite = ThemeManager.Instance.sprLongNote;
    }

    public void SelectCategory(int index)
    {
        for (int i = 0; i < listCategory.Count; i++)
        {
            if (listCategory[i].categoryIndex == index)
            {
                listCategory[i].activeButton();
            }
            else
            {
                listCategory[i].inActiveButton();
            }
        }

        panelTheme.SetActive(index == 0);
        panelInstrument.SetActive(index == 1);
        if (index == 0)
        {
            ThemeManager.Instance.ShowThemeUnlock();
        }
        else
        {
            instrumentManager.ShowInstrumentLabel(string.Empty);
        }
    }
}
