// Stand-in for the Unity engine: UnityEngine.UI's layout components (nothing is laid out).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutGroup : UIBehaviour
	{
	}

	public class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public int constraintCount { get; set; } = 2;
	}

	public class LayoutElement : UIBehaviour
	{
	}
}
