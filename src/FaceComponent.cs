/*
 * Unity MonoBehaviour that keeps two private Material references for its game object.
 */
using UnityEngine;

public class FaceComponent : MonoBehaviour 
{
	Material colorMaterial;
	Material borderMaterial;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	public void setColor()
	{
	}

	public void setBorder()
	{
	}
}
