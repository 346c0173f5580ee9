/*
 * Shows a tooth map overlay and turns screen presses into camera moves and selections. The press
 * position is normalised by half the screen height and tested first against elliptical rings
 * around the centre, which select groups. If it misses them, it is tested against a table of tooth
 * positions, which focuses the camera on the nearest tooth. An "all" button resets the view, and a
 * delay after opening holds off input.
 */
using UnityEngine;
using System.Collections.Generic;
using Priralin;

public class MapOverlay
{
	public const float CHECK_RADIUS = 0.1f;
	public UIControl mapRoot = null;
	public UIControl_Button allButton = null;
	public Vector2[] toothMapPositions = new Vector2[game.NUM_TEETH];
	public float pressTimer = -1.0f;
	
	public MapOverlay()
	{
		SetupMapPositions();
	}
	/// <summary>
	/// Needs game.NUM_TEETH of at least 32, since indices 16 to 31 are filled by mirroring. After
	/// mirroring, each entry becomes ((x-256)/512, (y-512)/512). For example, (279, 943) becomes
	/// about (0.045, 0.842), and its mirror becomes (-0.045, 0.842).
	/// </summary>
	public void SetupMapPositions()
	{
        toothMapPositions[0] = new Vector2(279.0f, 943.0f);
        toothMapPositions[1] = new Vector2(321.0f, 931.0f);
        toothMapPositions[2] = new Vector2(362.0f, 899.0f);
        toothMapPositions[3] = new Vector2(397.0f, 860.0f);
        toothMapPositions[4] = new Vector2(433.0f, 811.0f);
        toothMapPositions[5] = new Vector2(454.0f, 737.0f);
        toothMapPositions[6] = new Vector2(471.0f, 648.0f);
        toothMapPositions[7] = new Vector2(479.0f, 561.0f);

        toothMapPositions[8] = new Vector2(291.0f, 66.0f);
        toothMapPositions[9] = new Vector2(348.0f, 74.0f);
        toothMapPositions[10] = new Vector2(396.0f, 105.0f);
        toothMapPositions[11] = new Vector2(425.0f, 157.0f);
        toothMapPositions[12] = new Vector2(450.0f, 212.0f);
        toothMapPositions[13] = new Vector2(464.0f, 291.0f);
        toothMapPositions[14] = new Vector2(471.0f, 381.0f);
        toothMapPositions[15] = new Vector2(480.0f, 462.0f);

        for (int i = 0; i < 16; i++)
        {
            toothMapPositions[16+i] = toothMapPositions[i];
            // Mirrors across the vertical centre of the 512-wide grid: 279 becomes 233.
            toothMapPositions[16+i].x = 512.0f - toothMapPositions[16+i].x;
        }

        for (int i = 0; i < game.NUM_TEETH; i++)
        {
            toothMapPositions[i].y -= 512.0f;
            toothMapPositions[i].x -= 256.0f;
            toothMapPositions[i] /= 512.0f;
        }
	}
	public void AddControls()
	{
		// Reopening while the map is shown does nothing, so the view and teeth are not reset
		// twice.
		if(mapRoot!=null) {return;}
		mapRoot = UISystem.CreateControl<UIControl>("mapOverlay");
		game.The.ui.Add<UIControl>(mapRoot, true);
		allButton = game.The.ui.FindControl<UIControl_Button>("allButton", true);
		
		game.The.UnDropTeeth();
		game.mainScreen.theHUD.ClearTree();
		// close is false here so that opening the map does not immediately close it again.
		LookAtPoint(new Vector3(0,0,0), 6, false);
		pressTimer = 0.7f;
	}
	public void RemoveControls()
	{
		if(mapRoot!=null)
		{
			game.The.ui.Remove(mapRoot);
			mapRoot = null;
			allButton = null;
		}
	}
	public void LookAtPoint(Vector3 point, float zoom, bool close = true)
	{
		GameCamera.The().ForceRotatePoint(point);
		GameCamera.The().ForceView(new Vector3(0,-1,0), zoom);
		if(close)
		{
			game.mainScreen.CloseMap();			
		}
	}
	/// <summary>
	/// Returns the index of the nearest tooth within CHECK_RADIUS, or -1 if none is close enough.
	/// Ties keep the lower index, because the comparison is strict.
	/// </summary>
	public int CheckMapHit(Vector2 pos)
	{
		int best = -1;
		float bestDist = 100000.0f;
		for(int i=0; i<game.NUM_TEETH; i++)
		{
			float d = (pos - toothMapPositions[i]).magnitude;
			if(d<CHECK_RADIUS && d<bestDist)
			{
				bestDist = d;
				best = i;
			}
		}
		return best;
	}
	public void HitOuterRing(Vector2 pos)
	{
		Vector2 normVec = pos.normalized;
		// Angle in degrees from straight down, from 0 to 180. Within 30 of either vertical, one of
		// two groups is picked; otherwise the sign quadrant decides.
		float ang = Vector2.Angle(normVec, new Vector2(0, -1));
		if(ang<30)
		{
			game.The.SelectGroup(10);
		}
		else if(ang>150)
		{
			game.The.SelectGroup(11);
		}
		else if(pos.x<0)
		{
			if(pos.y<0)
			{
				game.The.SelectGroup(7);
			}
			else
			{
				game.The.SelectGroup(9);
			}
		}
		else
		{
			if(pos.y<0)
			{
				game.The.SelectGroup(6);
			}
			else
			{
				game.The.SelectGroup(8);
			}						
		}
	}
	public void HitInnerRing(Vector2 pos)
	{
		if(pos.x<0)
		{
			if(pos.y<0)
			{
				game.The.SelectGroup(3);
			}
			else
			{
				game.The.SelectGroup(5);
			}
		}
		else
		{
			if(pos.y<0)
			{
				game.The.SelectGroup(2);
			}
			else
			{
				game.The.SelectGroup(4);
			}						
		}
	}
	
	/// <summary>
	/// pos is a copy, so this scaling does not reach the later CheckMapHit. Halving y and dividing
	/// by 0.31 makes the unit circle an ellipse 0.31 wide and 0.62 tall. Bands of dist: above 1.0
	/// is a miss, 0.71 to 1.0 is the outer ring, 0.34 to 0.59 is the inner ring, and 0.21 or less
	/// is the centre. The two gaps return false, so those presses fall through to the tooth test.
	/// </summary>
	public bool CheckCentralAreaPresses(Vector2 pos)
	{
		pos.y = pos.y * 0.5f;
		pos /= 0.31f;

		
		float dist = pos.magnitude;

		if(dist>1.0f)
		{
			return false;
		}
		if(dist>0.71f)
		{
			HitOuterRing(pos);
			return true;
		}
		if(dist>0.59f)
		{
			return false;
		}
		if(dist>0.34f)
		{
			HitInnerRing(pos);
			return true;
		}
		if(dist>0.21f)
		{
			return false;
		}

		game.The.SelectGroup(1);
		return true;
	}

	public void CheckButtonPresses()
	{
		// The mouse qualifies only on the frame it goes down, but a held touch qualifies on every
		// frame.
		if(Input.GetMouseButtonDown(0) ||
			Input.touchCount>0)
		{
			Vector2 pos = game.GetMouseOrTouchPosition();
			pos.y -= Screen.height*0.5f;
			pos.x -= Screen.width*0.5f;
			// Both axes are divided by half the height, so units match. On 1920x1080, a press at
			// (1500, 540) gives (1.0, 0).
			pos.y /= Screen.height*0.5f;
			pos.x /= Screen.height*0.5f;

			if(CheckCentralAreaPresses(pos))
			{
				return;
			}
			
			int toothHit = CheckMapHit(pos);
			if(toothHit>=0)
			{
				Vector3 centrePoint = game.GetCentrePointFromTooth(toothHit);
				LookAtPoint(centrePoint, 1.5f);
				game.The.DropOtherTeeth(toothHit);
			}
		}
		
		if(allButton!=null && allButton.IsPressedOnce())
		{
			game.The.UnDropTeeth();
			LookAtPoint(new Vector3(0,0,0), 4.4f);
		}
	}
	public void Update(float elapsed)
	{
		if(mapRoot==null) {return;}
		if(pressTimer>0)
		{
			pressTimer -= elapsed;
		}
		else
		{
			CheckButtonPresses();	
		}
	}
}
