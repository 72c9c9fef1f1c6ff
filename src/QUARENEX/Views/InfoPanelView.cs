/*
 * Panel that shows one description string, which Init writes into the inspector-assigned text
 * field.
 */
using UnityEngine.UI;
using UnityEngine;
using Melsatra;

namespace QUARENEX.Views
{
	public class InfoPanelView : BasePanelView 
	{
		/************* Inspector variables *************/
		public Text DescriptionText;

		public InfoPanelView() {}

		public void Init(string description)
		{
			DescriptionText.text = description;
		}
	}
}
