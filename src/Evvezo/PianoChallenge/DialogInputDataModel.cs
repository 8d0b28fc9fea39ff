using System;

namespace Evvezo.PianoChallenge
{
	/// <summary>
	/// Data of the dialog that asks for a text (a room code): yes gets what was typed.
	/// </summary>
	public class DialogInputDataModel
	{
		public string message;
		public string yesText;
		public string noText;
		public Action<string> OnYesButtonClicked;
		public Action OnNoButtonClicked;

		public DialogInputDataModel(string message, string yesText, Action<string> onYes, string noText, Action onNo)
		{
			this.message = message;
			this.yesText = yesText;
			this.OnYesButtonClicked = onYes;
			this.noText = noText;
			this.OnNoButtonClicked = onNo;
		}
	}
}
