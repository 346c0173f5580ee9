/*
 * Keeps a prefab loaded from Resources alive only while this control's branch is visible. Each
 * Update centres the instance on the control's rectangle, and the instance is destroyed when the
 * branch hides or the control is removed.
 */
using UnityEngine;

namespace Priralin {
	[System.Serializable]
	public class UIControl_Prefab : UIControl
	{
		public GameObject prefabInstance;
		
		public UIControl_Prefab ()
		{
		}
		
		public override void OnRemove ()
		{
			base.OnRemove ();
			GameObject.Destroy (prefabInstance);
		}
		
		private void UpdateTransform ()
		{
			if (prefabInstance != null) {
				Rect r = dimensions;
				Vector2 gameObjectPosition = ComputeGameObjectPosition ();
				prefabInstance.transform.localPosition = new Vector3 (gameObjectPosition.x + r.width / 2f,
					gameObjectPosition.y + r.height / 2f,
					CalcZOffset ());
				// The scale equals the control's pixel size with y negated, so a unit-sized prefab
				// fills the rectangle mirrored vertically.
				prefabInstance.transform.localScale = new Vector3 (r.width, -r.height, 1f);
				prefabInstance.transform.rotation = Quaternion.identity;
			}
		}
		
		public override void Update ()
		{
			base.Update ();
			bool isVisible = BranchVisible ();
			if (isVisible && prefabInstance == null && info.resourcePath != null) {
				Object prefab = Resources.Load (info.resourcePath);
				prefabInstance = GameObject.Instantiate (prefab) as GameObject;
				GameObject parent = FindBestParentGameObject ();
				if (parent != null) {
					prefabInstance.transform.parent = parent.transform;
				}
			} else if (!isVisible && prefabInstance != null) {
				Object.Destroy (prefabInstance);	
			}
			UpdateTransform ();
		}
	}
}
