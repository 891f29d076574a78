// Stand-in for UnityEngine.Camera: a perspective view described by its transform, field of view,
// clip planes and viewport rect (nothing is rendered).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		public float aspect => Screen.width * rect.width / (Screen.height * rect.height);

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects)
					if (go.tag == "MainCamera" && go.activeInHierarchy)
						foreach (Camera c in go.GetComponents<Camera>())
							if (c.enabled) return c;
				return null;
			}
		}
	}
}
