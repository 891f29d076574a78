// Stand-in for UnityEngine.UI.Text: a UI label; the host shows the text of active ones. Set to
// null, it keeps an empty string, as the engine's label does.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public int fontSize = 14;
	}
}
