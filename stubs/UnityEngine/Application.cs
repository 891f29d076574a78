// Stand-ins for UnityEngine.Application, RuntimePlatform, Screen, Cursor, CursorLockMode, QualitySettings.
namespace UnityEngine
{
	public static class Application
	{
		internal static int level;

		/// <summary>
		/// This stub reports LinuxPlayer and never the editor, whatever it runs on; Unity reports
		/// the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static string dataPath { get { return Engine.DataPath; } }
		public static int targetFrameRate { get; set; } = -1;
		public static int loadedLevel { get { return level; } }

		public static void LoadLevel(int index) { Scene.pendingLevel = index; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 800;

		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor
	{
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; } = true;
	}

	public static class QualitySettings
	{
		public static int GetQualityLevel() { return level; }
		static int level;

		/// <summary>
		/// The second argument is ignored and only the index is stored; Unity applies that level's
		/// quality settings.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}
}
