/*
 * Horizontal slider made of two sprites in normalised screen units. Each Update reads a press
 * inside its rectangle, or a forced target, as a percentage. It moves the knob toward that value
 * at most maxSpeed per second and reports each step through PercChanged.
 */
using UnityEngine;
using Priralin;

public class Slider
{
	public float width = 1.0f;
	public float height = 0.0625f;
	public float border = 0.125f;
	public float lastPerc = 0;
	public Vector2 position = Vector2.zero;
	public float maxSpeed = 1.5f;
	public float forcePos = -1; //<0 for use mouse
	
	/// <summary>
	/// Shared by all sliders and rewritten by each UpdateMotion, so it reflects only the slider
	/// updated last.
	/// </summary>
	public static bool sliderHit = false;
	
	private UISpriteHelper sliderBackground = new UISpriteHelper();
	private UISpriteHelper sliderTop = new UISpriteHelper();
	
	public Slider()
	{
	}
	
	public void AddControls()
	{
		sliderBackground.AddSpriteCustom("Graphics/UI/UI_ExplodeScrollBar", -10);
		sliderBackground.width = (100.0f*width)+"%sw";
		sliderBackground.height = (100.0f*height)+"%sw";
		sliderBackground.position = position;
		sliderTop.AddSpriteCustom("Graphics/UI/UI_ExplodeScrollslider", -20);
		sliderTop.width = (50*height)+"%sw";
		sliderTop.height = (100.0f*height)+"%sw";
		sliderTop.position = position;
		SetPositionFromPerc(lastPerc);
	}
	public void RemoveControls()
	{
		sliderBackground.RemoveSprite();
		sliderTop.RemoveSprite();
	}

	/// <summary>
	/// Returns -1 when there is no press or the press is outside the rectangle. With width 1 and
	/// border 0.125, x 0.5 gives (0.5-0.125)/0.75 = 0.5. Any x below 0.125 gives 0, and any x above
	/// 0.875 gives 1.
	/// </summary>
	public virtual float CheckPressPosition()
	{
		float ret = -1;
		if(Input.GetMouseButton(0) ||
			Input.touchCount>0)
		{
			Vector2 pos = game.GetMouseOrTouchPositionNormalised();
			pos -= position;
			if(pos.x>0 && pos.x<width && pos.y>0 && pos.y<height)
			{
				ret = (pos.x / width);
				if(ret>1.0f-border)
				{
					ret = 1.0f-border;
				}
				ret -= border;
				if(ret<0)
				{
					ret = 0;
				}
				ret /= (1.0f - 2.0f*border);
			}
		}
		return ret;
	}
	public virtual void PercChanged(float perc)
	{
		
	}
	public void SetPositionFromPerc(float perc)
	{
		float px = border*width;
		// The knob is half the height wide, so subtracting 0.25*height centres it on the track
		// point. With width 1, border 0.125 and perc 0, the knob sits at 0.125 - 0.25*height.
		sliderTop.position = position + new Vector2(px+perc*(width-2*px)-0.25f*height,0);
		PercChanged(perc);
		lastPerc = perc;
	}
	public void UpdateMotion(float elapsed)
	{
		float cp = CheckPressPosition();
		if(forcePos>=0)
		{
			cp = forcePos;
		}
		
		sliderHit = false;
		if(cp>=0 && cp!=lastPerc)
		{
			// With elapsed 0.1 and maxSpeed 1.5, the step is 0.15. A jump from 0.2 to 0.9 moves
			// only to 0.35 on this frame.
			float mv = elapsed*maxSpeed;
			float diff = cp-lastPerc;
			float useP = cp;
			if(diff>mv)
			{
				useP = lastPerc+mv;
			}
			else if(diff<-mv)
			{
				useP = lastPerc-mv;
			}
			else
			{
				if(forcePos >= 0)
				{
					// The target is reached within one step, so control returns to the pointer.
					forcePos = -1;
				}
			}
			SetPositionFromPerc(useP);
		}
		else
		{	
			if(forcePos >= 0)
			{
				forcePos = -1;
			
			}
		}
		
		
		if(cp>=0)
		{
			sliderHit = true;
		}
	}
	public virtual void Update(float elapsed)
	{
		UpdateMotion(elapsed);
		// UpdateMotion has already run, so lastPerc keeps moving even when no sprite is drawn.
		if(sliderTop.spriteDraw==null) {return;}
		sliderBackground.position.y = position.y;
		sliderTop.position.y = position.y;
		sliderBackground.UpdateSprite(elapsed);
		sliderTop.UpdateSprite(elapsed);
	}
}
