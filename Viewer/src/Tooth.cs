using UnityEngine;

/// <summary>
/// One tooth: its enamel and dentine meshes and its geometry. The enamel lifts off the dentine
/// along the tooth's up direction as the explode level rises; a dropped tooth is hidden.
/// </summary>
public class Tooth
{
	// In the render root's units, which it scales by 100.
	public const float EXPLODE_DISTANCE = 0.08f;

	public RenderObject_LoadedMesh enamelObject;
	public RenderObject_LoadedMesh dentineObject;
	public ToothInfo info;

	public Tooth(int idx, ToothInfo info)
	{
		this.info = info;
		enamelObject = new RenderObject_LoadedMesh("Models/Enamel_" + idx);
		dentineObject = new RenderObject_LoadedMesh("Models/Dentine_" + idx);
		enamelObject.StartRendering();
		dentineObject.StartRendering();
	}

	public void Update(float explodeLevel, bool dropped)
	{
		enamelObject.gameObject.SetActive(!dropped);
		dentineObject.gameObject.SetActive(!dropped);
		enamelObject.gameObject.transform.localPosition = info.upDirection * (explodeLevel * EXPLODE_DISTANCE);
	}
}
