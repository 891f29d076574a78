// Stand-in for UnityEngine.GUITexture: a legacy on-screen picture placed by pixelInset (screen pixels).
namespace UnityEngine
{
	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}
}
