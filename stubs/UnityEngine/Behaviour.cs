// Stand-in for UnityEngine.Behaviour: a component that can be enabled; enabling calls OnEnable/OnDisable.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				if (!awakened || destroyed || !go.activeInHierarchy) return;
				if (value) Scene.Enable(this);
				else Scene.Disable(this, false);
			}
		}
	}
}
