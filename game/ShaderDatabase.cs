/*
 * Prewarms every loaded shader when this component, which requires a Camera, awakes.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof (Camera))]
public class ShaderDatabase : MonoBehaviour
{   
	public void Awake()
	{
		Shader.WarmupAllShaders();
	}

	public void Main()
	{
	}	
}
