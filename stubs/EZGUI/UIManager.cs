// Stand-in for EZ GUI's UIManager: the component that dispatches pointer input to controls.
// Here it only holds blockInput; while any live manager has it set, no control takes a tap.
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public bool blockInput = false;

	static List<UIManager> managers = new List<UIManager>();

	void Awake()
	{
		managers.Add(this);
	}

	void OnDestroy()
	{
		managers.Remove(this);
	}

	public static bool IsInputBlocked
	{
		get
		{
			foreach (UIManager m in managers)
			{
				if (m != null && m.blockInput)
					return true;
			}
			return false;
		}
	}
}
