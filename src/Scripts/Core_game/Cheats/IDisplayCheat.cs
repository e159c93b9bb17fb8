using System.Collections.Generic;

namespace BelmeZa
{
	/// <summary>
	/// The script on the cheat screen that shows the cheats the AbstractCheatManager found.
	/// </summary>
	public interface IDisplayCheat
	{
		void SetContent(List<AbstractCheatManager.MethodCheat> aMethods);
		void ShowContent();
		void HideContent();
	}
}
