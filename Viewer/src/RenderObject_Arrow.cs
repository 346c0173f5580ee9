/*
 * Arrow mesh parented to a tooth's enamel or dentine object, depending on arrowType, and scaled by
 * sc.
 */
using UnityEngine;

public class RenderObject_Arrow : RenderObject_LoadedMesh
{
	public const int ARROWTYPE_NONE = 0;
	public const int ARROWTYPE_ENAMEL = 1;
	public const int ARROWTYPE_DENTINE = 2;

	Tooth		theTooth;
	int			arrowType=0;
	float		scale = 0.5f;

	public const float ARROW_SCALE = 0.5f;
	
	public RenderObject_Arrow(Tooth tooth, int type, float sc = 0.5f) : base("Models/Arrow")
	{
		theTooth = tooth;
		arrowType = type;
		scale = sc;
	}

	/// <summary>
	/// Any type other than ARROWTYPE_DENTINE, including ARROWTYPE_NONE, attaches to the enamel
	/// object. theTooth must therefore have the chosen render object started.
	/// </summary>
	public override GameObject GetRoot()
	{
		if(arrowType==ARROWTYPE_DENTINE)
		{
			return theTooth.dentineObject.gameObject;
		}
		else
		{
			return theTooth.enamelObject.gameObject;
		}
	}

	/// <summary>
	/// Returns the stored Mat_Dentine material asset instead of building one from LoadShader and
	/// texName.
	/// </summary>
	public override Material LoadMaterial(string texName)
	{
		return Resources.Load("Materials/Mat_Dentine") as Material;
	}

	public override void StartRendering()
	{
		base.StartRendering();
		if(gameObject!=null)
		{
			// Replaces the unit local scale set by the base, so the arrow is sized relative to the
			// tooth part.
			gameObject.transform.localScale = new Vector3(scale,scale,scale);
		}
	}
	protected override string TextureName()
	{
		return "Textures/Dentine_Diffuse";
	}
	public override void Update()
	{
		base.Update();
	}
}
