/*
 * Component exposing a serialized list of shaders, editable in the inspector, with no logic.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shaders : MonoBehaviour 
{
	public List<Shader> shaders = new List<Shader>();

}
