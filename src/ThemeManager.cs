using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the sprites for the current theme. Any sprite missing for a theme index falls back to the
/// one for index 0.
/// </summary>
public class ThemeManager : SingletonMono<ThemeManager>
{
	public event Action<int> OnThemeChange;

	private void Start()
	{
		// Shares the PlayerPrefs key with ChangeTheme, which writes the chosen index.
		this.currentTheme = PlayerPrefs.GetInt("indexBackGroundGamePlay", 0);
		this.GetResourceTheme(this.currentTheme);
		this.select = Localization.Get("select");
		this.selected = Localization.Get("selected");
	}

	public void ChangeTheme(int themeIndex)
	{
		// With no subscribers this does nothing at all. The theme is neither applied nor saved.
		if (this.OnThemeChange != null)
		{
			this.GetResourceTheme(themeIndex);
			this.OnThemeChange(themeIndex);
			PlayerPrefs.SetInt("indexBackGroundGamePlay", themeIndex);
		}
	}

	/// <summary>
	/// Previews a theme without saving it. This needs at least one OnThemeChange subscriber, or
	/// invoking the event throws.
	/// </summary>
	public void ShowThemeDemo(int themeIndex)
	{
		this.GetResourceTheme(themeIndex);
		this.OnThemeChange(themeIndex);
	}

	public void GetResourceTheme(int themeIndex)
	{
		Sprite sprite = Resources.Load<Sprite>("ImageBackground/LongNote/" + themeIndex);
		if (sprite != null)
		{
			this.sprLongNote = sprite;
		}
		else
		{
			this.sprLongNote = Resources.Load<Sprite>("ImageBackground/LongNote/0");
		}
		Sprite sprite2 = Resources.Load<Sprite>("ImageBackground/character/" + themeIndex);
		if (sprite2 != null)
		{
			this.sprNoteSimple = sprite2;
		}
		else
		{
			this.sprNoteSimple = Resources.Load<Sprite>("ImageBackground/character/0");
		}
		Sprite sprite3 = Resources.Load<Sprite>("ImageBackground/LongNote/Blink/" + themeIndex);
		if (sprite3 != null)
		{
			this.sprBlink = sprite3;
		}
		else
		{
			this.sprBlink = Resources.Load<Sprite>("ImageBackground/LongNote/Blink/0");
		}
		Sprite sprite4 = Resources.Load<Sprite>("ImageBackground/LongNote/BlinkAura/" + themeIndex);
		if (sprite4 != null)
		{
			this.sprBlinkAura = sprite4;
		}
		else
		{
			this.sprBlinkAura = Resources.Load<Sprite>("ImageBackground/LongNote/BlinkAura/0");
		}
		Sprite sprite5 = Resources.Load<Sprite>("ImageBackground/LongNote/Line/" + themeIndex);
		if (sprite5 != null)
		{
			this.sprLine = sprite5;
		}
		else
		{
			this.sprLine = Resources.Load<Sprite>("ImageBackground/LongNote/Line/0");
		}
		Sprite sprite6 = Resources.Load<Sprite>("ImageBackground/LongNote/Tail/" + themeIndex);
		if (sprite6 != null)
		{
			this.sprTail = sprite6;
		}
		else
		{
			this.sprTail = Resources.Load<Sprite>("ImageBackground/LongNote/Tail/0");
		}
		Sprite sprite7 = Resources.Load<Sprite>("ImageBackground/LongNote/Head/" + themeIndex);
		if (sprite7 != null)
		{
			this.sprHead = sprite7;
		}
		else
		{
			this.sprHead = Resources.Load<Sprite>("ImageBackground/LongNote/Head/0");
		}
		Sprite sprite8 = Resources.Load<Sprite>("ImageBackground/LongNote/Dot/" + themeIndex);
		if (sprite8 != null)
		{
			this.sprDot = sprite8;
		}
		else
		{
			this.sprDot = Resources.Load<Sprite>("ImageBackground/LongNote/Dot/0");
		}
		Sprite sprite9 = Resources.Load<Sprite>("ImageBackground/" + themeIndex);
		if (sprite9 != null)
		{
			this.sprBgMain.sprite = sprite9;
		}
		else if (FireBaseMessInit.instance.abBackGround == "B")
		{
			this.sprBgMain.sprite = this.bgMain;
		}
		else
		{
			this.sprBgMain.sprite = Resources.Load<Sprite>("ImageBackground/0");
		}
		// Theme 0 in group "B" always uses the serialized backgrounds, even if ImageBackground/0
		// exists. The star renderers are only assigned here.
		if (themeIndex == 0 && FireBaseMessInit.instance.abBackGround == "B")
		{
			this.sprBgMain.sprite = this.bgMain;
			this.sprBgStar1.sprite = this.bgStar1;
			this.sprBgStar2.sprite = this.bgStar2;
		}
	}

	public void AddThemeItemView(ThemeItemView item)
	{
		if (item != null)
		{
			this.listThemeItem.Add(item);
		}
	}

	/// <summary>
	/// Highlights only the given item and resets all the others. Passing null deselects every item.
	/// </summary>
	public void ReSelectThemeItem(ThemeItemView item)
	{
		if (this.listThemeItem == null)
		{
			return;
		}
		for (int i = 0; i < this.listThemeItem.Count; i++)
		{
			if (this.listThemeItem[i] != item)
			{
				this.listThemeItem[i].border.enabled = false;
				this.listThemeItem[i].lbSelect.text = this.select;
				this.listThemeItem[i].lbSelect.color = Color.white;
				this.listThemeItem[i].sprButtonSelect.color = this.blue;
			}
			else if (this.listThemeItem[i] == item)
			{
				this.listThemeItem[i].border.enabled = true;
				this.listThemeItem[i].lbSelect.text = this.selected;
				this.listThemeItem[i].lbSelect.color = this.blue;
				this.listThemeItem[i].sprButtonSelect.color = Color.white;
			}
		}
	}

	public void ShowThemeUnlock()
	{
		// Counts unlocked items among the registered views only. For example, 3 unlocked of 10
		// gives "(3/10)".
		int count = this.listThemeItem.Count;
		int num = 0;
		for (int i = 0; i < this.listThemeItem.Count; i++)
		{
			if (this.listThemeItem[i].isThisThemeUnlock)
			{
				num++;
			}
		}
		this.lbThemeName.text = string.Concat(new object[]
		{
			"Select your styles (",
			num,
			"/",
			count,
			")"
		});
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

	private string select = string.Empty;

	private string selected = string.Empty;
}
