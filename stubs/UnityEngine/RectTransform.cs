// Stand-in for UnityEngine.RectTransform: the Transform of a UI element (AddComponent<RectTransform>() replaces the Transform).
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		RectTransform() { }
	}
}
