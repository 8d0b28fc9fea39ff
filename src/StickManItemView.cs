/*
 * Shows one character slot when enabled. It copies the sprite from the controller's listStickMan,
 * dims and locks slots past maxCurrentChar, and marks the slot matching currentChar as selected.
 * TrySelect accepts a tap only on an unlocked, unselected slot and reports its index to the owning
 * list view.
 */
using UnityEngine;

public class StickManItemView : MonoBehaviour
{
    public int index;
    [SerializeField] private UI2DSprite sprStickMan;
    [SerializeField] private GameObject objLocked;
    public GameObject objSelect;
    public StickManListView listView;

    private HelloStarController helloController;

    private Color unlockColor = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Black at alpha 150 tints the sprite dark and half see-through for locked slots.
    /// </summary>
    private Color lockColor = new Color32(0, 0, 0, 150);

    private void OnEnable()
    {
        helloController = SingletonMono<HelloStarManager>.instance.helloStarControler;
        Init();
    }

    private void Init()
    {
        if(helloController == null)
        {
            return;
        }

        if(index < helloController.listStickMan.Count)
        {
            sprStickMan.sprite2D = helloController.listStickMan[index].GetComponent<UI2DSprite>().sprite2D;
        }

        // Indices up to and including maxCurrentChar are open. For example, with maxCurrentChar 2,
        // slots 0 to 2 are unlocked and slot 3 is locked.
        if(index <= helloController.maxCurrentChar)
        {
            sprStickMan.color = unlockColor;
            objLocked.SetActive(false);
        }
        else
        {
            sprStickMan.color = lockColor;
            objLocked.SetActive(true);
        }

        if(index == helloController.currentChar)
        {
            objSelect.SetActive(true);
        }
        else
        {
            objSelect.SetActive(false);
        }
    }

    public void TrySelect()
    {
        // Because activeInHierarchy is checked, an object under an inactive parent counts as not
        // shown.
        if(objLocked.activeInHierarchy || objSelect.activeInHierarchy)
        {
            return;
        }
        objSelect.SetActive(true);
        listView.SelectedItem(index);
    }
}
