// Stand-ins for Unity's asset types: TextAsset, Texture, Texture2D, Sprite, AudioClip (placeholders named after their path).
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class Sprite : Object { }

	public class AudioClip : Object
	{
		public float length { get; set; }
	}
}
