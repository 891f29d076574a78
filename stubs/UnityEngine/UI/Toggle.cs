// Stand-in for UnityEngine.UI.Toggle: an on/off switch; a change fires onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();

		bool on = true;

		public bool isOn
		{
			get { return on; }
			set
			{
				if (value == on) return;
				on = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
