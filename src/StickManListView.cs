using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The performer list: selecting one item switches the performer and clears the other items.
/// </summary>
public class StickManListView : MonoBehaviour
{
    [SerializeField] private List<StickManItemView> listItem;

    public void SelectedItem(int index)
    {
        SingletonMono<HelloStarManager>.instance.helloStarControler.SelectNewChar(index);
        for (int i = 0; i < listItem.Count; i++)
        {
            if (listItem[i].index != index)
            {
                listItem[i].objSelect.SetActive(false);
            }
        }
    }
}
