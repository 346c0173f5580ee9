/*
 * Lets the user drag a container's direct children with mouse or touch, then lets them coast with
 * decaying momentum after release. A three-state machine runs each Update before the base update.
 * A press inside the pane starts scrolling, and a press outside is ignored until it ends. Every
 * move is followed by clamping the children's bounds against the pane's screen rect.
 */
using UnityEngine;

namespace Priralin {
	[System.Serializable]
	public class UIControl_ScrollPane : UIControl_Container
	{
		private enum State {
			Idle,
			Scrolling,
			NotScrolling
		}
		
		Vector2 previousPos;
		public UIAxis allowedMovement = UIAxis.XY;
		Vector2 lastDelta;
		State state;
		
		
		public UIControl_ScrollPane ()
		{
		}
		
		private void Update_Scrolling()
		{
			if (allowedMovement == UIAxis.invalid) return;
			
			switch (state) {
			case State.Idle:{
					Vector2 pos;
					if (GetMouseOrTouchPosition(out pos)) {
						if (Collide(pos)) {
							previousPos = pos;
							state = State.Scrolling;
						} else {
							state = State.NotScrolling;
						}
					}
					
					// While idle, the last drag delta is multiplied by info.momentumFactor each
					// frame and applied until its squared length drops to 0.0001. For example,
					// with a factor of 0.9 a delta of 10 becomes 9, then 8.1.
					if (lastDelta.sqrMagnitude > 0.0001f) {
						float momentumFactor = info.momentumFactor;
						lastDelta *= momentumFactor;
						ScrollContents(lastDelta);
					}
					
					break;
				}
				
			// Ignore touch/mouse until it ends.
			case State.NotScrolling:{
					Vector2 pos;
					if (!GetMouseOrTouchPosition(out pos)) {
						state = State.Idle;
					}
					
					break;
				}
				
			case State.Scrolling:{
					Vector2 pos;
					if (GetMouseOrTouchPosition(out pos)) {
						Vector2 delta = pos - previousPos;
						if (delta.sqrMagnitude > lastDelta.sqrMagnitude) {
							lastDelta = delta;
						} else {
							// Faster moves replace the momentum at once, while slower ones ease it
							// 30% toward the new delta; for example, lastDelta 10 and delta 4 give
							// 8.2.
							lastDelta = lastDelta + (delta - lastDelta) * 0.3f;
						}
						previousPos = pos;
						
						// Move the scrollpane's children
						ScrollContents(delta);
						
					} else {
						state = State.Idle;
					}
					
					break;
				}
			}
		}
		
		public void ScrollContents(Vector2 delta)
		{
			ScrollChildren(delta);
			RestrainChildrenToExtents();
		}
		
		private void RestrainChildrenToExtents()
		{
			Rect pr = ComputeScreenRect();
			UIChildrenBounds visitor = new UIChildrenBounds(this);
			Accept(visitor);
			Rect cb = visitor.bounds;
			Vector2 adjust = Vector2.zero;
			
			if (cb.yMax < pr.yMax) {
				adjust.y = pr.yMax - cb.yMax;
			}
			
			if (cb.xMax < pr.xMax) {
				adjust.x = pr.xMax - cb.xMax;
			}
			
			// These checks run after the bottom/right ones and overwrite them on the same axis, so
			// content smaller than the pane aligns to its top or left edge.
			if (cb.y > pr.y) {
				adjust.y = pr.y - cb.y;
			}
			
			if (cb.x > pr.x) {
				adjust.x = pr.x - cb.x;
			}
			
			if (adjust.sqrMagnitude > 0.0001f) {
				ScrollChildren(adjust);
			}
		}
		
		private void ScrollChildren(Vector2 delta) {
			
			if (allowedMovement == UIAxis.X) delta.y = 0f;
			else if (allowedMovement == UIAxis.Y) delta.x = 0f;
			
			
			
			foreach (UIControl child in children) {
				child.position += delta;	
			}
		}
		
		public override void Update ()
		{
			Update_Scrolling();
			base.Update ();
		}
		
		private bool GetMouseOrTouchPosition(out Vector2 pos)
		{
			
	        foreach (Touch touch in Input.touches) {
				pos = touch.position; 
				pos.y = Screen.height - pos.y;
				return true;
	        }
			if (Input.GetMouseButton (0) || Input.GetMouseButton (1)) {
				pos = Input.mousePosition; 
				pos.y = Screen.height - pos.y;
				return true;
			}
			pos = Vector2.zero;
			return false;
		}
		
		public override void Init (UIControlInfo info)
		{
			base.Init (info);
			if (info.axis != null) {
				allowedMovement = UIAxis.FromString(info.axis);
			}
		}
	}
}
