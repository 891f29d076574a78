// Stand-in for UnityEngine.UI.Graphic: a UI element's colour on its RectTransform (nothing is drawn).
namespace UnityEngine.UI
{
	public abstract class Graphic : Behaviour
	{
		public Color color = Color.white;

		// A Graphic requires a RectTransform, as in Unity: the plain Transform is replaced on first use.
		public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
	}

	public abstract class MaskableGraphic : Graphic { }
}
