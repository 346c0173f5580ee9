/*
 * Each OnGUI pass can outline the chosen control's subtree and log its text form once;
 * traceSubtree is cleared after every pass, even with no control set.
 */
using UnityEngine;

namespace Priralin {
	public class UIDebug : MonoBehaviour
	{
		public bool debugRender;
		public int debugRenderMinDepth;
		public int debugRenderMaxDepth; /// <= 0 is to infinity;
		public bool traceSubtree = false;
		public UIControl control = null;
		
		public UIDebug ()
		{
		}
		
		void OnGUI()
		{
			if (control != null) {
				if (debugRender) {
					UIDebugRender udr = new UIDebugRender(debugRenderMinDepth, debugRenderMaxDepth);
					control.Accept(udr);
				}
				
				if (traceSubtree) {
					Debug.Log(control.ToString());
				}
			}
			traceSubtree = false;
		}
	}
}
