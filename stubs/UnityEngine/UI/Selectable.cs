// Stand-in for the Unity engine: UnityEngine.UI's Selectable, Button, InputField, Scrollbar and ScrollRect (nothing is dragged).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
	}

	// Clicks reach the On…Click handlers through the host, as scene data wires them in Unity.
	public class Button : Selectable
	{
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";

		public TouchScreenKeyboardType keyboardType { get; set; }
	}

	public class Scrollbar : Selectable
	{
	}

	public class ScrollRect : UIBehaviour
	{
		public Scrollbar horizontalScrollbar { get; set; }

		public Scrollbar verticalScrollbar { get; set; }

		public virtual void OnBeginDrag(PointerEventData eventData) { }

		public virtual void OnEndDrag(PointerEventData eventData) { }

		public void StopMovement() { }
	}
}
