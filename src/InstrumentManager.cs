/*
 * Tracks the instrument item views registered through AddInstrumentItem, highlights the one passed
 * to ReSelectItemInstrument, and writes the unlocked-to-total count into the title label. Start
 * must run before ReSelectItemInstrument, or the button captions are set to empty strings.
 */
using Evvezo.PianoChallenge;
using System.Collections.Generic;
using UnityEngine;

public class InstrumentManager : MonoBehaviour
{
    [HideInInspector]
    public bool centering;
    [HideInInspector]
    public List<InstrumentItemView> listInstrumentItem = new List<InstrumentItemView>(100);
    private int countInstrumentUnlock = 0;
    private int countInstrumentTotal = 0;
    [SerializeField]private UILabel lbInstrumentName;
    private string select = string.Empty;
    private string selected = string.Empty;

    /// <summary>
    /// Swapped with white between caption text and button sprite to set the selected item apart
    /// from the rest.
    /// </summary>
    private Color32 blue = new Color32(61, 196, 247, 255);

    public UIThemeInstrumentControl uiThemeInstrumentControl;

    private void Start()
    {
        select = Localization.Get("select");
        selected = Localization.Get("selected");
    }

    public void AddInstrumentItem(InstrumentItemView item)
    {
        if (item != null)
            listInstrumentItem.Add(item);
    }

    public void ReSelectItemInstrument(InstrumentItemView item)
    {
        if (listInstrumentItem == null) return;
        // Every registered item is restyled on each call, so only the given item keeps the border
        // and the selected caption; an item not in the list leaves all of them unselected.
        for (int i = 0; i < listInstrumentItem.Count; i++)
        {
            if (listInstrumentItem[i] != item)
            {
                listInstrumentItem[i].border.enabled = false;
                listInstrumentItem[i].lbSelect.text = select;
                listInstrumentItem[i].lbSelect.color = Color.white;
                listInstrumentItem[i].sprButtonSelect.color = blue;
            }
            else if (listInstrumentItem[i] == item)
            {
                listInstrumentItem[i].border.enabled = true;
                listInstrumentItem[i].lbSelect.text = selected;
                listInstrumentItem[i].lbSelect.color = blue;
                listInstrumentItem[i].sprButtonSelect.color = Color.white;
            }
        }
    }

    public void ShowInstrumentLabel(string name)
    {
        // Both counts are recomputed from the list on each call; with 5 items of which 3 are
        // unlocked the label reads Select your styles (3/5).
        countInstrumentTotal = listInstrumentItem.Count;
        countInstrumentUnlock = 0;
        for (int i = 0; i < listInstrumentItem.Count; i++)
        {
            if (listInstrumentItem[i].isThisInstrumentUnlock)
                countInstrumentUnlock++;
        }
        lbInstrumentName.text = "Select your styles (" + countInstrumentUnlock + "/" + countInstrumentTotal + ")";
    }
}
