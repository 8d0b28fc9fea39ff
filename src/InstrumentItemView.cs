using UnityEngine;

/// <summary>
/// One instrument style in the styles list. A tap on an unlocked one selects it.
/// </summary>
public class InstrumentItemView : MonoBehaviour
{
    public bool isThisInstrumentUnlock;
    public UISprite border;
    public UILabel lbSelect;
    public UISprite sprButtonSelect;
    [SerializeField] private InstrumentManager instrumentManager;

    private void Start()
    {
        instrumentManager.AddInstrumentItem(this);
    }

    public void OnClickItem()
    {
        if (isThisInstrumentUnlock)
        {
            instrumentManager.ReSelectItemInstrument(this);
        }
    }
}
