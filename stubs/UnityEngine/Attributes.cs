// Stand-ins for the inspector attributes the scripts carry (they only describe fields; SerializeField also marks what Instantiate copies).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
}

// The namespace some scripts import.
namespace UnityEngine.Internal
{
	[AttributeUsage(AttributeTargets.Method)]
	public class ExcludeFromDocsAttribute : Attribute { }
}
