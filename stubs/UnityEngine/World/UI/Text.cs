// Stand-in for UnityEngine.UI.Text: a UI label; the host shows the text of active ones.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
	}
}
