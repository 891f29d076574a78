// Stand-in for UnityEngine.UI.Image: a UI picture with its fill amount (0..1).
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public Sprite sprite;

		float fill = 1f;

		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}
}
