/*
 * Base for anything drawn as a Unity GameObject. StartRendering builds the object through the
 * virtual CreateGameObject, parents it under GetRoot, and resets its transform; StopRendering
 * destroys it. Subclasses change the object, its parent or its material.
 */
using UnityEngine;

public class RenderObject
{
	public GameObject gameObject=null;
	public Color color = Color.white;
	private static GameObject sRenderObjectRoot=null;
	
	/// <summary>
	/// Created on first use. Its scale of 100 carries to every child, because children keep a local
	/// scale of 1.
	/// </summary>
	public static GameObject renderObjectRoot
	{
		get 
		{ 
			if(sRenderObjectRoot==null)
			{
				sRenderObjectRoot = new GameObject("RenderObjects");
				sRenderObjectRoot.transform.localScale = new Vector3(100,100,100);
			}
			return sRenderObjectRoot;
		}
	}
	
	public RenderObject()
	{
	}
	public virtual void Update()
	{
	}
	public virtual GameObject GetRoot()
	{
		return renderObjectRoot;
	}
	public virtual GameObject CreateGameObject()
	{
		return new GameObject();
	}
	public virtual void StartRendering()
	{
		gameObject = CreateGameObject();
		if(gameObject!=null)
		{
			gameObject.transform.parent = GetRoot().transform;
			gameObject.transform.position = new Vector3(0,0,0);
			gameObject.transform.localScale = new Vector3(1,1,1);
			gameObject.transform.localPosition = new Vector3(0,0,0);
			// Every object is tilted -90 degrees about x relative to its parent.
			gameObject.transform.localEulerAngles = new Vector3(-90,0,0);
		}
	}
	public virtual void StopRendering()
	{
		if(gameObject!=null)
		{
			GameObject.Destroy(gameObject);
			gameObject = null;
		}
	}
	public GameObject GetGameObject() {return gameObject;}
}
