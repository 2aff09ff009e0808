/*
 * A singleton giving access to shared resources. The controller cursor is instantiated once on
 * first use and destroyed with the singleton. The prefab properties load from Resources on every
 * access.
 */
using System;

using UnityEngine;

public class Storage : MonoBehaviour
{
	public static Storage Instance;

	[NonSerialized] public GameObject	_go_controller_cursor = null;
	/// <summary>
	/// Created on first read and parented under the singleton, then reused.
	/// </summary>
	public GameObject 		go_controller_cursor
	{
		get 
		{			
			if(_go_controller_cursor == null)
			{
				GameObject go_prefab = Resources.Load<GameObject>("ControllerCursor");
				_go_controller_cursor = Instantiate(go_prefab) as GameObject;
				_go_controller_cursor.transform.parent = transform;
			}
			return _go_controller_cursor;
		}
	}

	/// <summary>
	/// Returns the prefab asset itself, not an instance; callers must instantiate it.
	/// </summary>
	public GameObject	p_go_tutorialArrow { get {return	Resources.Load<GameObject>("TutorialArrow");} }
	public NotificationGUI p_NotificationGUI { get { return Resources.Load<NotificationGUI>("NotificationGUI"); } }

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if(_go_controller_cursor != null)
		{
			// Destroyed immediately and the field cleared, so a later read would build a new one.
			DestroyImmediate(_go_controller_cursor);
			_go_controller_cursor = null;
		}
	}
}
