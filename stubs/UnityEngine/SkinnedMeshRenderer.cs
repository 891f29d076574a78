// Stand-in for UnityEngine.SkinnedMeshRenderer.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer { }
}
