/*
 * Fills one stage entry each time it is enabled, using HelloStarManager and its controller. It
 * sets the background sprite and stage name from the controller's list, the value label from
 * listStageValue, and a current, locked or unlocked state by comparing index with indexStage.
 */
using UnityEngine;
using Evvezo.PianoChallenge;

public class StageItemView : MonoBehaviour
{
    public int index;

    [SerializeField] private UILabel lbUnlock;
    [SerializeField] private UILabel lbStageName;
    [SerializeField] private UILabel lbValue;
    [SerializeField] private GameObject objValue;
    [SerializeField] private GameObject objLocked;
    [SerializeField] private UI2DSprite sprBackGround;

    private HelloStarController helloController;

    private void OnEnable()
    {
        helloController = SingletonMono<HelloStarManager>.instance.helloStarControler;
        // With no controller the method returns before Init, so the labels and sprite keep
        // whatever they showed before.
        if(helloController == null)
        {
            return;
        }
        Init();
    }

    private void Init()
    {
        if(index < helloController.listBGHello.Count)
        {
            sprBackGround.sprite2D = helloController.listBGHello[index];
            lbStageName.text = sprBackGround.sprite2D.name;
        }

        // Values are read at index minus one, so only indices 1 to Count get a value. For example,
        // with Count 3, index 3 reads entry 2, while index 0 and index 4 leave the label as it
        // was.
        if(index <= SingletonMono<HelloStarManager>.instance.listStageValue.Count && index > 0)
        {
            lbValue.text = SingletonMono<HelloStarManager>.instance.listStageValue[index -1].ToString();
        }
        

        
        // For example, with indexStage 2, entry 2 is current, entry 3 is locked and shows both its
        // value and its lock, and entry 1 is unlocked.
        if(index == SingletonMono<HelloStarManager>.instance.indexStage)
        {
            lbUnlock.text = Localization.Get("current_1");
            objValue.SetActive(false);
            objLocked.SetActive(false);
        }
        else if( index > SingletonMono<HelloStarManager>.instance.indexStage)
        {
            lbUnlock.text = Localization.Get("locked_1");
            objValue.SetActive(true);
            objLocked.SetActive(true);
        }
        else
        {
            lbUnlock.text = Localization.Get("unlocked_1");
            objValue.SetActive(false);
            objLocked.SetActive(false);
        }
    }
}
