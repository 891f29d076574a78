// Stand-in for UnityEngine.Renderer: draws nothing; its bounds are a unit box at the object's
// position scaled by the object's world scale.
namespace UnityEngine
{
	public class Renderer : Component
	{
		bool isEnabled = true;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

		public Bounds bounds => new Bounds(transform.position, Collider.WorldScale(transform));
	}
}
