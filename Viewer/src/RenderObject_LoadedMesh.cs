/*
 * Instantiates a prefab from Resources by meshName. It then names the object and gives it a new
 * material built from the Shaders/Tex shader, the TextureName texture and color, and it turns
 * shadows off.
 */
using UnityEngine;

public class RenderObject_LoadedMesh : RenderObject
{
	protected float lastScale;
	public string meshName;
	
	public RenderObject_LoadedMesh(string meshName)
	{
		if(meshName==null || meshName.Length==0)
		{
			Debug.LogError("RenderObject_LoadedMesh: meshName is null");
		}
		this.meshName = meshName;
	}
	public override GameObject CreateGameObject()
	{
		// The result is null if the resource is missing or is not a GameObject.
		return Object.Instantiate(Resources.Load (meshName)) as GameObject;
	}
	protected virtual string TextureName()
	{
		return "Graphics/BlankWhite";
	}
	/// <summary>
	/// Unlike the base, this requires CreateGameObject to have returned an object with a
	/// MeshRenderer.
	/// </summary>
	public override void StartRendering()
	{
		base.StartRendering();
		gameObject.name = meshName;
        MeshRenderer meshRenderer = (MeshRenderer)gameObject.GetComponent("MeshRenderer");
        meshRenderer.renderer.material = LoadMaterial(TextureName());
		meshRenderer.castShadows = false;
		meshRenderer.receiveShadows = false;
	}
	public override void Update ()
	{
		base.Update ();
	}
	protected virtual Shader LoadShader()
	{
		return Resources.Load("Shaders/Tex") as Shader;
	}
	/// <summary>
	/// Logs an error and returns null if the shader or the texture fails to load. Each call creates
	/// a new Material.
	/// </summary>
	public virtual Material LoadMaterial(string texName)
	{
		Shader myShader = LoadShader();
		if(myShader!=null)
		{
	        Texture tex = (Texture)Resources.Load(texName);
			if(tex!=null)
			{
				Material mat = new Material(myShader);
				mat.mainTexture = tex;
				mat.color = color;
				return mat;
			}
			else
			{
				Debug.LogError("Error loading texture "+texName);
			}
		}
		else
		{
			Debug.LogError("Error loading shader");
		}
		return null;
	}
}
