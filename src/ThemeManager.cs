/*
 * Loads the sprites for a gameplay theme by index and exposes them as public fields, keeping the
 * theme list UI in step. Start reads the theme index from PlayerPrefs. ChangeTheme loads the
 * sprites, notifies OnThemeChange subscribers and saves the index; ShowThemeDemo does the same
 * without saving. Any sprite missing for an index falls back to theme 0's asset. Theme item views
 * register through AddThemeItemView, so ReSelectThemeItem and ShowThemeUnlock can restyle them and
 * count the unlocked ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ThemeManager : SingletonMono<ThemeManager>
{
	public event Action<int> OnThemeChange;

	private void Start()
	{
		currentTheme = PlayerPrefs.GetInt("indexBackGroundGamePlay", 0);
		GetResourceTheme(currentTheme);
		select = Localization.Get("select");
		selected = Localization.Get("selected");
	}

	public void ChangeTheme(int themeIndex)
	{
		// Nothing is loaded, raised or saved unless at least one handler is subscribed.
		if (OnThemeChange != null)
		{
			GetResourceTheme(themeIndex);
			OnThemeChange(themeIndex);
			PlayerPrefs.SetInt("indexBackGroundGamePlay", themeIndex);
		}
	}

	public void ShowThemeDemo(int themeIndex)
	{
		GetResourceTheme(themeIndex);
		// The index is not written to PlayerPrefs, so Start still restores the last theme saved by
		// ChangeTheme.
		OnThemeChange(themeIndex);
	}

	public void GetResourceTheme(int themeIndex)
	{
		// Every note sprite follows the same rule: it loads from
		// Resources/ImageBackground/<part>/<index>, or from that part's 0 asset when the load
		// returns null.
		Sprite longNote = Resources.Load<Sprite>("ImageBackground/LongNote/" + themeIndex);
		if (longNote != null)
		{
			sprLongNote = longNote;
		}
		else
		{
			sprLongNote = Resources.Load<Sprite>("ImageBackground/LongNote/0");
		}
		Sprite simpleNote = Resources.Load<Sprite>("ImageBackground/character/" + themeIndex);
		if (simpleNote != null)
		{
			sprNoteSimple = simpleNote;
		}
		else
		{
			sprNoteSimple = Resources.Load<Sprite>("ImageBackground/character/0");
		}
		Sprite blink = Resources.Load<Sprite>("ImageBackground/LongNote/Blink/" + themeIndex);
		if (blink != null)
		{
			sprBlink = blink;
		}
		else
		{
			sprBlink = Resources.Load<Sprite>("ImageBackground/LongNote/Blink/0");
		}
		Sprite blinkAura = Resources.Load<Sprite>("ImageBackground/LongNote/BlinkAura/" + themeIndex);
		if (blinkAura != null)
		{
			sprBlinkAura = blinkAura;
		}
		else
		{
			sprBlinkAura = Resources.Load<Sprite>("ImageBackground/LongNote/BlinkAura/0");
		}
		Sprite line = Resources.Load<Sprite>("ImageBackground/LongNote/Line/" + themeIndex);
		if (line != null)
		{
			sprLine = line;
		}
		else
		{
			sprLine = Resources.Load<Sprite>("ImageBackground/LongNote/Line/0");
		}
		Sprite tail = Resources.Load<Sprite>("ImageBackground/LongNote/Tail/" + themeIndex);
		if (tail != null)
		{
			sprTail = tail;
		}
		else
		{
			sprTail = Resources.Load<Sprite>("ImageBackground/LongNote/Tail/0");
		}
		Sprite head = Resources.Load<Sprite>("ImageBackground/LongNote/Head/" + themeIndex);
		if (head != null)
		{
			sprHead = head;
		}
		else
		{
			sprHead = Resources.Load<Sprite>("ImageBackground/LongNote/Head/0");
		}
		Sprite dot = Resources.Load<Sprite>("ImageBackground/LongNote/Dot/" + themeIndex);
		if (dot != null)
		{
			sprDot = dot;
		}
		else
		{
			sprDot = Resources.Load<Sprite>("ImageBackground/LongNote/Dot/0");
		}
		// A per-index background image wins. Without one, an abBackGround flag of "B" selects the
		// inspector-assigned bgMain, and any other flag value selects ImageBackground/0.
		Sprite background = Resources.Load<Sprite>("ImageBackground/" + themeIndex);
		if (background != null)
		{
			sprBgMain.sprite = background;
		}
		else if (FireBaseMessInit.instance.abBackGround == "B")
		{
			sprBgMain.sprite = bgMain;
		}
		else
		{
			sprBgMain.sprite = Resources.Load<Sprite>("ImageBackground/0");
		}
		// For theme 0 under "B", the main background and both star renderers take the inspector
		// sprites. This is the only place the star renderers change.
		if (themeIndex == 0 && FireBaseMessInit.instance.abBackGround == "B")
		{
			sprBgMain.sprite = bgMain;
			sprBgStar1.sprite = bgStar1;
			sprBgStar2.sprite = bgStar2;
		}
	}

	public void AddThemeItemView(ThemeItemView item)
	{
		if (item != null)
		{
			listThemeItem.Add(item);
		}
	}

	public void ReSelectThemeItem(ThemeItemView item)
	{
		if (listThemeItem == null)
		{
			return;
		}
		for (int i = 0; i < listThemeItem.Count; i++)
		{
			// The given item gets its border and "selected" text in blue on a white button. Every
			// other item is reset to "select" text in white on a blue button.
			if (listThemeItem[i] != item)
			{
				listThemeItem[i].border.enabled = false;
				listThemeItem[i].lbSelect.text = select;
				listThemeItem[i].lbSelect.color = Color.white;
				listThemeItem[i].sprButtonSelect.color = blue;
			}
			else if (listThemeItem[i] == item)
			{
				listThemeItem[i].border.enabled = true;
				listThemeItem[i].lbSelect.text = selected;
				listThemeItem[i].lbSelect.color = blue;
				listThemeItem[i].sprButtonSelect.color = Color.white;
			}
		}
	}

	public void ShowThemeUnlock()
	{
		// With 3 of 10 registered items unlocked, the label reads "(3/10)".
		int count = listThemeItem.Count;
		int unlocked = 0;
		for (int i = 0; i < listThemeItem.Count; i++)
		{
			if (listThemeItem[i].isThisThemeUnlock)
			{
				unlocked++;
			}
		}
		lbThemeName.text = "Select your styles (" + unlocked + "/" + count + ")";
	}

	public Sprite sprNoteSimple;

	public Sprite sprLongNote;

	public Sprite sprBlink;

	public Sprite sprBlinkAura;

	public Sprite sprLine;

	public Sprite sprTail;

	public Sprite sprHead;

	public Sprite sprDot;

	public SpriteRenderer sprBgMain;

	public SpriteRenderer sprBgStar1;

	public SpriteRenderer sprBgStar2;

	public Sprite bgMain;

	public Sprite bgStar1;

	public Sprite bgStar2;

	[HideInInspector]
	public bool centering;

	public int currentTheme;

	[SerializeField]
	private UILabel lbThemeName;

	[HideInInspector]
	public List<ThemeItemView> listThemeItem = new List<ThemeItemView>(100);

	private Color32 blue = new Color32(61, 196, 247, 255);

	/// <summary>
	/// Filled with localized text in Start and empty until then.
	/// </summary>
	private string select = string.Empty;

	private string selected = string.Empty;
}
