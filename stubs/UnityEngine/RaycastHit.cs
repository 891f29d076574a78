// Stand-in for UnityEngine.RaycastHit: what a Physics cast found.
namespace UnityEngine
{
	/// <summary>
	/// Unity's rigidbody, textureCoord and barycentricCoordinate are absent.
	/// </summary>
	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point, m_Normal;
		internal float m_Distance;

		public Collider collider => m_Collider;
		public Vector3 point { get => m_Point; set => m_Point = value; }
		public Vector3 normal { get => m_Normal; set => m_Normal = value; }
		public float distance { get => m_Distance; set => m_Distance = value; }
		public Transform transform => m_Collider != null ? m_Collider.transform : null;
	}
}
