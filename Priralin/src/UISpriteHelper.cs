/*
 * Manages one sprite under the shared static uiRoot, wrapped in its own draw call created from a
 * template. Callers set the public fields and call UpdateSprite, which pushes only values that
 * differ from the last* copies. ResetSprite sets those copies to sentinels so that the next update
 * reapplies position, size and rotation.
 */
using UnityEngine;
using Priralin;
using System.Collections.Generic;

public class UISpriteHelper  {

	static public UIControl_Container uiRoot;
	public UIControl_Sprite theSprite;
	public UIControl_DrawCall spriteDraw;
	public Vector2 position;	
	public Vector2 lastPosition= new Vector2(-100000,-10000);	
	public string lastColor="255,255,255";
	public string color="255,255,255";
	public float rotation=0;
	public float lastRotation=0;
	public float zOffset=0;
	public float lastZ=0;
	public string height="100%";
	public string lastHeight=string.Empty;
	public string width="100%";
	public string lastWidth=string.Empty;

	public void ResetSprite()
	{
		lastColor="255,255,255";				
		lastWidth=string.Empty;
		lastHeight=string.Empty;	
		lastRotation=-1000;	
		lastPosition= new Vector2(-100000,-10000);	

	}


	public void AddSpriteCustom(string name, float z=0)
	{
		ResetSprite();

		spriteDraw = UISystem.CreateControl<UIControl_DrawCall> ("sprite_");
		spriteDraw.MakeInfoUnique();
		spriteDraw.info.customTexture = name;
		spriteDraw.info.zOffset=z;
		zOffset=z;
		lastZ=z;


		theSprite = spriteDraw.FindControl<UIControl_Sprite> ("sprite");

		theSprite.MakeInfoUnique();

		// our base properties were copied down so we can adjust them for uniqueness
		theSprite.info.color = color;

		uiRoot.Add<UIControl_DrawCall>(spriteDraw,true,-1);
	}

	public void AddSprite(string name, string atlas="main", float z=0)
	{
		ResetSprite();

		spriteDraw = UISystem.CreateControl<UIControl_DrawCall> ("sprite_"+atlas);
		theSprite = spriteDraw.FindControl<UIControl_Sprite> ("sprite");
		// The new info objects fall back to the template's info through baseInfo, so the
		// assignments below land on them rather than on the template's.
		var spriteInfo = new UIControlInfo();
		spriteInfo.baseInfo = theSprite.info;
		theSprite.info = spriteInfo;

		theSprite.info.spriteId = name;
		theSprite.info.color = color;

		var drawCallInfo = new UIControlInfo();
		drawCallInfo.baseInfo = spriteDraw.info;
		spriteDraw.info=drawCallInfo;
		spriteDraw.info.zOffset=z;
		zOffset=z;
		lastZ=z;

		uiRoot.Add<UIControl_DrawCall>(spriteDraw,true,-1);



	}


	/// <summary>
	/// After removal theSprite stays set, but UpdateSprite checks both fields and does nothing.
	/// </summary>
	public void RemoveSprite()
	{
		if(spriteDraw!=null) {
			uiRoot.Remove(spriteDraw);
			spriteDraw=null;
		}
	
	}

	public void UpdateSprite(float elapsed)
	{
		if(theSprite!=null && spriteDraw!=null) {
			if(lastPosition!=position) {
				// position is a fraction of the screen: (0.5, 0.25) on a 1920x1080 screen gives a
				// pixel position of 960, 270 and the offset "50%,25%".
				spriteDraw.position = new Vector2 (Screen.width * position.x, Screen.height * position.y);
				spriteDraw.info.offset = string.Format("{0}%,{1}%",100f*position.x, 100f*position.y);
				lastPosition=position;
			}

			bool redim=false;
			if(lastWidth!=width) {
				theSprite.info.width = width;
				lastWidth=width;
				redim=true;

				theSprite.DrawCallChanged();
		

			}

			if(lastHeight!=height) {
				theSprite.info.height = height;
				lastHeight=height;
				redim=true;

				theSprite.DrawCallChanged();
		
			}


			if(lastZ!=zOffset) {
				spriteDraw.info.zOffset=zOffset;
				lastZ=zOffset;
			}

			if(rotation!=lastRotation) {
				// rotation is in radians; 57.295776 degrees per radian converts it for
				// Quaternion.Euler.
				var quat = Quaternion.Euler(0,0,rotation*57.295776f);
				spriteDraw.GetGameObject().transform.localRotation=quat;
				lastRotation=rotation;
				theSprite.DrawCallChanged();
		
			}

			// Redimension runs once even when both width and height changed.
			if(redim)
				theSprite.Redimension();

			if(lastColor!=color) {
				theSprite.info.color = color;
				theSprite.DrawCallChanged();
				lastColor=color;
			}
		}
	}
}
