/*
 * Brings the given transforms in front of this popup by setting each world z to 200 units less
 * than the popup's, after recording their local positions; Hide restores those positions by index.
 */
using UnityEngine;
using System.Collections.Generic;
using Priririo.EZGUIExtension;

public class TutorialHighLightGUI : GUIPopup 
{
	private List<Transform> _originalObjects = new List<Transform>();
	private List<Vector3> _originalPositions = new List<Vector3>();

	public void Show(List<Transform> originalObjects)
	{
		_originalObjects = originalObjects;

		foreach(Transform o in _originalObjects)
		{
			_originalPositions.Add(o.localPosition);
		}
		
		foreach(Transform o in _originalObjects)
		{
			o.position = new Vector3(o.position.x, o.position.y, this.transform.position.z - 200f);
		}

		BlackGUIBehind();
	}
	
	public void Hide()
	{
		for(int i = 0; i < _originalObjects.Count; i++)
		{
			_originalObjects[i].transform.localPosition = _originalPositions[i];
		}
	}
}
