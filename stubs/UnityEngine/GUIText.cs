// Stand-in for UnityEngine.GUIText: a legacy on-screen text; the host shows the text of active ones.
namespace UnityEngine
{
	public class GUIText : GUIElement
	{
		public string text = "";
		public Color color = Color.white;
		public Vector2 pixelOffset;
		public int fontSize;
	}
}
