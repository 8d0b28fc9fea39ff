using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evvezo.PianoChallenge
{
    /// <summary>
    /// Switches the home screen's panels (one per GroupHomeSceneType, in enum order) and tells
    /// listeners which panel opens.
    /// </summary>
    public class GroupHomeSceneManager : SingletonMono<GroupHomeSceneManager>
    {
        [SerializeField] private List<GameObject> listPanel;

        public GroupHomeSceneType lastPanel;

        public event Action<GroupHomeSceneType> onPanelChange;

        public void OpenPanel(GroupHomeSceneType panel)
        {
            lastPanel = panel;
            if (onPanelChange != null)
            {
                onPanelChange(panel);
            }

            for (int i = 0; i < listPanel.Count; i++)
            {
                listPanel[i].SetActive(i == (int)panel);
            }
        }
    }
}
