// Stand-in for UnityEngine.Debug: log lines go to Engine.LogLine; DrawLine draws in the editor only, so nothing shows here.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message + ""); }
		public static void LogWarning(object message) { Engine.Log("Warning: " + message); }
		public static void LogError(object message) { Engine.Log("Error: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
