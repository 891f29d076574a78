// Stand-in for UnityEngine.GUIElement, base of the legacy screen-space GUIText and GUITexture.
namespace UnityEngine
{
	public class GUIElement : Behaviour { }
}
