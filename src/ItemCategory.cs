/*
 * Highlights or dims a category tab by recoloring its label and showing or hiding its underline.
 */
using UnityEngine;

public class ItemCategory : MonoBehaviour {

	public int categoryIndex;

	[SerializeField]
	private UILabel lbCategory;

	[SerializeField]
	private GameObject line;

	public void activeButton()
	{
		lbCategory.color = new Color32(253, 75, 149, 255);
		line.SetActive(true);
	}

	public void inActiveButton()
	{
		lbCategory.color = new Color32(184, 184, 184, 255);
		line.SetActive(false);
	}
}
