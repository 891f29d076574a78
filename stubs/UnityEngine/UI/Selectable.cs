// Stand-in for UnityEngine.UI.Selectable: a UI control that can be made non-interactable.
namespace UnityEngine.UI
{
	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}
}
