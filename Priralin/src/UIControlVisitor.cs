using UnityEngine;

namespace Priralin
{
	public enum VisitResult
	{
		Continue,
		SkipBranch,
		Abort
	}

	/// <summary>
	/// Walks a control tree through UIControl.Accept, parents before children.
	/// </summary>
	public interface UIControlVisitor
	{
		VisitResult Visit(UIControl c, int depth);
	}

	/// <summary>
	/// The union of the screen rects of every control visited, except the one it was made for.
	/// </summary>
	public class UIChildrenBounds : UIControlVisitor
	{
		public Rect bounds = new Rect(0, 0, 0, 0);
		UIControl owner;
		bool any = false;

		public UIChildrenBounds(UIControl owner)
		{
			this.owner = owner;
		}

		public VisitResult Visit(UIControl c, int depth)
		{
			if (c != owner)
			{
				Rect r = c.ComputeScreenRect();
				if (!any)
				{
					bounds = r;
					any = true;
				}
				else
				{
					float x = Mathf.Min(bounds.x, r.x);
					float y = Mathf.Min(bounds.y, r.y);
					bounds = new Rect(x, y, Mathf.Max(bounds.xMax, r.xMax) - x, Mathf.Max(bounds.yMax, r.yMax) - y);
				}
			}
			return VisitResult.Continue;
		}
	}
}
