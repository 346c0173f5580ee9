using UnityEngine;
using System.Collections.Generic;

namespace Priralin {
	// Only one ControlToggleButton in a group can be active
	// at a time. The active toggle button is the last one pressed.


	[System.Serializable]
	public class UIControl_ToggleButton : UIControl_Button
	{
		public bool selected = false;
		
		
		public UIControl_ToggleButton ()
		{
		}
		
		protected override void Update_Enabled ()
		{
			if (disabled) {
				SetActiveControl (controlNormal);
				disabled = false;
			}

			bool isOver = IsMouseOrTouchOver ();
			// Reacts only on the frame the press begins, using wasDown. The parent's toggle
			// buttons, including this one, are cleared first, so exactly one stays selected.
			if (isOver && IsMouseButtonPressed () && !wasDown) {
				// Try to unselect the previously selected button.
				UIControl_Container parent = this.parent;
				if (parent != null) {
				
					List<UIControl_ToggleButton> buttons = 
							new List<UIControl_ToggleButton>
							(parent.FindControls<UIControl_ToggleButton>(null, false));
					// Reset to unselected until we deem otherwise.
					foreach (UIControl_ToggleButton b in buttons) {
						if (b.selected) {
							b.selected = false;
							if (b.enabled) {
								b.SetActiveControl (b.controlNormal);
							} else {
								b.SetActiveControl (b.controlDisabled);
							}
						}
					}
				}


				OnClick ();
				SetActiveControl (controlDown);
				selected = true;
			}
			
			wasDown = (Input.touchCount > 0 || Input.GetMouseButton (0) || Input.GetMouseButton (1));
		}
	}
}
