/*
 * Turns mouse and touch input into pressed and clicked states for a container. It shows one of
 * three child looks: normal, down or disabled. Each Update resets the per-frame flags, runs either
 * the enabled or the disabled logic, and then updates auto-repeat. A click is reported, and the
 * handlers' OnClick is called, when the pointer is released while still over the button.
 * Auto-repeat works by forcing a release, so holding the button fires repeated clicks.
 */
using UnityEngine;


namespace Priralin
{
	public class UIControl_Button : UIControl_Container
	{		
		protected UIControl controlNormal;
		protected UIControl controlDown;
		protected UIControl controlDisabled;
		
		protected bool firstUpdate = true;
		
	    protected bool isPressed = false;
	    protected bool isPressedOnce = false;
	    public bool enabled = true;
		protected bool wasPressed = false;
		protected bool wasDown = false;
		
		protected bool clickedOnce = false;
		
		protected bool disabled = false;
		
		protected Vector2 pressPosition = Vector2.zero;
		protected bool shouldCancelClick = false;
		
		protected float autoRepeatTimer = 0.0f;
		protected bool autoRepeatUnclick = false;
		
		/// <summary>
		/// Hides all three looks and then shows only c. A null c leaves them all hidden.
		/// </summary>
		protected void SetActiveControl(UIControl c)
		{
			if(controlNormal != null)
			{ controlNormal.visible = false; }
			if(controlDown != null)
			{ controlDown.visible = false; }
			if(controlDisabled != null)
			{ controlDisabled.visible = false; }
			if(c != null)
			{ c.visible = true; }
		}
		
		public override void Init(UIControlInfo info)
		{
			// State controls named by id in info are created and added as children before
			// base.Init. Any that are missing are looked up among the children by the names
			// "normal", "down" and "disabled".
			controlNormal = UISystem.CreateControl<UIControl>(info.normalControlId);
			controlDown = UISystem.CreateControl<UIControl>(info.downControlId);
			controlDisabled = UISystem.CreateControl<UIControl>(info.disabledControlId);
			
			if(controlNormal != null) { this.Add(controlNormal); }
			if(controlDown != null) { this.Add(controlDown); }
			if(controlDisabled != null) { this.Add(controlDisabled); }
			
			base.Init(info);
			
			if(controlNormal == null) { controlNormal = this.FindControl<UIControl>("normal", true); }
			if(controlDown == null) { controlDown = this.FindControl<UIControl>("down", true); }
			if(controlDisabled == null) { controlDisabled = this.FindControl<UIControl>("disabled", true); }
		
			// The normal look is shown on the first Update rather than here.
			firstUpdate = true;
		}
		
		protected virtual void OnClick()
		{
			if(this.handlers != null)
			{
				for(int th = 0; th < this.handlers.Count; ++th)
				{
					UIControlHandler h = this.handlers[th];
					if(h != null)
					{
						h.OnClick();
					}
				}
			}
		}
		
		public bool Clicked()
		{ return (visible && wasPressed && !shouldCancelClick); }
		
		public bool ClickedOnce()
		{
			// Returns true at most once per frame, however many callers ask.
			if(Clicked())
			{
				if(!clickedOnce)
				{
					clickedOnce = true;
					return true;
				}
			}
			return false;
		}
		
		public bool IsPressedOnce()
		{ return isPressedOnce; }
		public bool IsPressed()
		{ return isPressed; }
		
		public override void Update()
		{
			base.Update();
			
			if(firstUpdate == true)
			{
				SetActiveControl(controlNormal);
				firstUpdate = false;
			}
			
			wasPressed = false;
		    isPressedOnce = false;
			clickedOnce = false;	// have we clicked this frame?
			
			if(enabled == true)
			{
				Update_Enabled();
			}
			else
			{
				Update_Disabled();
			}
			Update_AutoRepeat();
		}
		
		void Update_Disabled()
		{
			if(disabled == false)
			{
				disabled = true;
				isPressed = false;
				wasPressed = false;
				SetActiveControl(controlDisabled);
			}
		}
		
		protected virtual void Update_Enabled()
		{
			if(disabled == true)
			{
				SetActiveControl(controlNormal);
				isPressed = false;
				wasPressed = false;
				disabled = false;
			}
			
			bool isOver = IsMouseOrTouchOver();
			
			if(isOver == true)
			{
				bool fu = ForceUnclick();
				
				if(fu == false && IsMouseButtonPressed())
				{
					// button went down
					if(!(isPressed == false && wasDown == true))
					{
						if(isPressed == false)
						{
							isPressed = true;
							isPressedOnce = true;
							SetActiveControl(controlDown);
							pressPosition = GetMouseOrTouchPosition();
							shouldCancelClick = false;
						}
						else
						{
							if(info != null && info.scrollSensitive == true)
							{
								// With scrollSensitive, dragging more than 50 pixels from the
								// press point cancels the click and shows the normal look again. The
								// squared distance is compared to 2500 to avoid a square root.
								if((pressPosition - GetMouseOrTouchPosition()).sqrMagnitude > (50 * 50))
								{
									SetActiveControl(controlNormal);
									shouldCancelClick = true;
									isPressed = false;
								}
							}
						}
					}
				}
				else
				// button came up
				{
					if(isPressed == true)
					{
						SetActiveControl(controlNormal);
						isPressed = false;
					    wasPressed = true;
						// A drag past the scroll threshold sets shouldCancelClick. In that case,
						// the release reports wasPressed but no handler OnClick runs.
						if(!shouldCancelClick)
							OnClick();
					}
				}
			}
			else
			{
				// Moving off the button while pressed cancels without a click.
				if(isPressed == true)
				{
					SetActiveControl(controlNormal);
					isPressed = false;
				    wasPressed = false;
				}
			}
			
			// Recorded at the end of the frame for the next frame's slide-on check. A forced
			// unclick makes it false, so the next frame can start a fresh press.
			wasDown = ((!ForceUnclick() && Input.touchCount > 0) ||
				 (!ForceUnclick() && Input.GetMouseButton(0)) ||
				 (!ForceUnclick() && Input.GetMouseButton(1)));
		}
	
		void Update_AutoRepeat()
		{
			// When auto-repeat is off, ForceUnclick is always false.
			if(!info.autoRepeat)
			{
				autoRepeatUnclick = false;
				return;
			}
			
			bool isOver = IsMouseOrTouchOver();
			if(isOver == true && IsMouseButtonPressed())
			{
				autoRepeatTimer += Time.deltaTime;
				
				// After 0.7 s held, this forces a release, and the handlers' OnClick runs on the
				// next frame. Resetting the timer to 0.6 makes later repeats fire about every 0.1
				// s.
				if(autoRepeatTimer > 0.7f)
				{
					autoRepeatUnclick = true;
					autoRepeatTimer = 0.6f;
				}
				else
				{
					autoRepeatUnclick = false;
				}
			}
			else
			{
				autoRepeatTimer = 0.0f;
				autoRepeatUnclick = false;
			}
		}
	
	    bool ForceUnclick()
		{
			return autoRepeatUnclick;
		}
	
		bool HasActiveTouch()
		{
            if(Input.touchCount > 0)
            {
                foreach(Touch t in Input.touches)
                {
                    Vector2 v = t.position;
                    // Input positions have a bottom-left origin. Flipping y gives the top-left
                    // origin that Collide is given here.
                    v.y = Screen.height - v.y;
				
                    if(this.Collide(v))
                    {
						// Ended or canceled touches do not count as holding the button.
						if(t.phase == TouchPhase.Began ||
						   t.phase == TouchPhase.Stationary ||
						   t.phase == TouchPhase.Moved)
						{
                        	return true;
						}
                    }
                }
            }
			return false;
		}
		
		protected bool IsMouseButtonPressed()
		{
			return Input.GetMouseButton(0) || Input.GetMouseButton(1) || HasActiveTouch();
		}
		
		protected Vector2 GetMouseOrTouchPosition()
		{
            // Uses the first touch if there is one; otherwise it uses the mouse.
            foreach(Touch t in Input.touches)
            {
                Vector2 tv = t.position;
                tv.y = Screen.height - tv.y;
                return tv;
            }
			
            Vector2 v = Input.mousePosition;
            v.y = Screen.height - v.y;
			return v;
		}
		
		protected bool IsMouseOrTouchOver()
		{
            if(Input.touchCount > 0)
            {
                foreach(Touch t in Input.touches)
                {
                    Vector2 tv = t.position;
                    tv.y = Screen.height - tv.y;
                    if(this.Collide(tv))
                    {
                        return true;
                    }
                }
            }
			
            // Also reached when touches exist but none hit, so the mouse position is still tested.
            Vector2 v = Input.mousePosition;
            v.y = Screen.height - v.y;
            return this.Collide(v);
		}
	}
}
