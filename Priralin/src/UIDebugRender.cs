/*
 * Visitor that outlines each visible control and labels it with its id in green. It skips
 * invisible branches and, when maxDepth is positive, branches at or beyond maxDepth. Controls
 * shallower than minDepth are traversed but not drawn.
 */
using UnityEngine;

namespace Priralin {
	public class UIDebugRender : UIControlVisitor
	{
		int maxDepth;
		int minDepth;
	
		public UIDebugRender (int minDepth, int maxDepth)
		{
			this.minDepth = minDepth;
			this.maxDepth = maxDepth;
		}
	
		public static void Do (UIControl control, int minDepth, int maxDepth)
		{
			control.Accept (new UIDebugRender (minDepth, maxDepth));
		}
	
		public VisitResult Visit (UIControl c, int depth)
		{
			if (maxDepth > 0)
			if (depth >= maxDepth)
				return VisitResult.SkipBranch;

			if (c == null || !c.visible)
				return VisitResult.SkipBranch;

			if (depth < minDepth)
				return VisitResult.Continue;

			Rect screenRect = c.ComputeScreenRect ();
			DebugGUI.DebugRenderRect (screenRect);
			if (c.id != null && c.id.Length > 0) {
				DebugGUI.Label (screenRect, c.id, Color.green, Color.black);
			}
		
			return VisitResult.Continue;
		}
	}
}
