/*
 * Holds what a message popup shows and the actions its buttons run; the constructors set only text
 * and callbacks, so the two sprites are always assigned field by field.
 */
using System;
using UnityEngine;

namespace Evvezo.PianoChallenge
{
    /// <summary>
    /// What a message popup shows and what its Yes and No buttons do.
    /// </summary>
    public class MessageBoxDataModel
    {
        public string message;
        public string yesText;
        public string noText;
        public Sprite sprite;
        public Sprite spritePiano;
        public Action OnYesButtonClicked;
        public Action OnNoButtonClicked;

        public MessageBoxDataModel()
        {
        }

        /// <summary>
        /// Leaves yesText, noText and OnNoButtonClicked null, for a popup with only a Yes action.
        /// </summary>
        public MessageBoxDataModel(string message, Action onYes)
        {
            this.message = message;
            OnYesButtonClicked = onYes;
        }

        /// <summary>
        /// Sets every field except the two sprites.
        /// </summary>
        public MessageBoxDataModel(string message, string yesText, Action onYes, string noText, Action onNo)
        {
            this.message = message;
            this.yesText = yesText;
            OnYesButtonClicked = onYes;
            this.noText = noText;
            OnNoButtonClicked = onNo;
        }
    }
}
