/*
 * A singleton orbit camera driven by mouse, scroll and touch input. FixedUpdate runs fixed stages
 * in order. The input stages write velocities and screen deltas that decay by CAMERA_DRAG once
 * input stops. UpdateMotion eases toward targets set by the ForceView methods, or else applies
 * those deltas. UpdateProjection places Camera.main and the Point light object from the result.
 * Input is ignored while Slider.sliderHit is set or a map root exists, but existing momentum keeps
 * decaying.
 */
using UnityEngine;
using System;

//
// Handles 3d space related management of 3d elements of the game
//
public class GameCamera
{
	private static GameCamera instance;
	
	public const float MIN_CAMERA_ZOOM = 0.35f;
	public const float MAX_CAMERA_ZOOM = 10.0f;
	
	public const float MOUSE_CAMERA_ACCEL = 0.4f;
	public const float PINCH_CAMERA_ACCEL = 0.0005f;
	public const float BUTTON_CAMERA_ACCEL = 0.01f;
	public const float CAMERA_DRAG = 0.9f;
	
	const float ZoomInInterpolationTime = 3.0f;
	
	/// <summary>
	/// The eye's offset from the look-at point before rotation, scaled by the effective zoom; at
	/// zoom 6 the eye sits 120 units along -X.
	/// </summary>
	public Vector3 cameraOffset_WS = new Vector3(-20.0f,0.0f,0.0f);
	public Vector3 cameraLookAt_WS = new Vector3 (0.0f, 0.0f, 0.0f);
	public Vector3 rotatePoint = new Vector3 (0.0f, 0.0f, 0.0f);
	public Vector3 forceRotatePoint = new Vector3 (0.0f, 0.0f, 0.0f);
	public Vector3 forceLookAt_WS = new Vector3 (0.0f, 0.0f, 0.0f);
	public Quaternion cameraRotation = Quaternion.identity;
	public Quaternion forceRotation = Quaternion.identity;

	public bool forcingRotPoint = false;
	public bool forcingRot = false;
	public bool forcingLookAt = false;
	public bool forcingZoom = false;


	/// <summary>
	/// The pixel delta of the rotate drag, smoothed and decayed in UpdateRotate and turned into a
	/// rotation in UpdateMotion.
	/// </summary>
	public Vector2 deltaRot = Vector2.zero; // Change in rotation on each axis last frame
	public float dragDelta = 0.015f; // Amount to change values of delta by
    
  public float cameraZoomVelocity = 0.0f;
  public float zoomInModifierTimer = 0.0f;
    
	private Vector2 previousTouchPosition;
	private Vector2 initialTouchPosition;
	private Vector2 delta = Vector2.zero; // Change in position on each axis last frame
	
	private bool wasDragging = false;
	private bool draggingBegan = false;
  
  public float pinchLength = 0.0f;
  
	/// <summary>
	/// A multiplier on cameraOffset_WS, so a larger value is farther away. The [0.35, 10] clamp is
	/// skipped while forcingZoom is set, so the camera starts at 400 and eases down to the 6 the
	/// constructor forces.
	/// </summary>
	public float cameraZoom = 400.0f;
	
	private bool wasDraggingRot = false;
	private bool draggingBeganRot = false;
  private Vector2 previousTouchRot;
  
  public bool zoomChanged = false;

	public float forceZoom = 400.0f;
  public float zoomInModifier = 1.0f;
    
  
	#region Properties
	public Vector3 DeltaDrag {
		get {
			// Pan speed scales with zoom. Screen x moves world z and screen y moves world -y; zoom
			// 6 with delta (10,0) gives z = 0.015*6*10 = 0.9.
			return new Vector3(0.0f, -cameraZoom*delta.y * dragDelta, dragDelta*cameraZoom*delta.x);
		}
	}
	
	#endregion
	
	public GameCamera ()
	{
		ForceView(new Vector3(-1.5f, -0.5f, -0.6f), 6.0f);
	}
	
	private void UpdateZoom()
	{
		// True while the slider is not hit, so camera input is allowed.
		bool inputAllowed = !Slider.sliderHit;
		
		if( game.mainScreen.theMap.mapRoot != null )
			inputAllowed = false;
		
		if(inputAllowed)
		{
      // A positive scroll lowers velocity, and cameraZoom -= velocity then raises zoom, moving the
      // camera away; spreading a pinch or holding mouse button 2 does the opposite.
      cameraZoomVelocity -= Input.GetAxis("Mouse ScrollWheel") * MOUSE_CAMERA_ACCEL;
      if( Input.touchCount == 2 )
      {
        // The pinch baseline is set when the second finger lands and is reset after each move, so
        // only the change since the last step feeds velocity.
        if( Input.GetTouch(1).phase == TouchPhase.Began )
          pinchLength = Vector2.Distance(Input.GetTouch(0).position,Input.GetTouch(1).position);
      }
      if( Input.touchCount == 2 && (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved))
      {
        float touchLength = Vector2.Distance(Input.GetTouch(0).position,Input.GetTouch(1).position);
        cameraZoomVelocity += PINCH_CAMERA_ACCEL*( touchLength - pinchLength );
        pinchLength = Vector2.Distance(Input.GetTouch(0).position,Input.GetTouch(1).position);
        zoomChanged = true;
      }
      if (Input.GetMouseButton(2))
      {
        cameraZoomVelocity += BUTTON_CAMERA_ACCEL;
        zoomChanged = true;
      }
      else if (Input.GetMouseButton(4))
      {
        cameraZoomVelocity -= BUTTON_CAMERA_ACCEL;
        zoomChanged = true;
      }
		}
			
		// This runs even when input is blocked, so momentum persists. Each step keeps 90% of the
		// velocity, so a single impulse v moves zoom by about 10v in total.
		cameraZoom -= cameraZoomVelocity;
		cameraZoomVelocity *= CAMERA_DRAG;
			
		if(cameraZoom > MAX_CAMERA_ZOOM && forcingZoom == false) cameraZoom = MAX_CAMERA_ZOOM;		
		if(cameraZoom < MIN_CAMERA_ZOOM && forcingZoom == false) cameraZoom = MIN_CAMERA_ZOOM;			
	}
	
	public void ForceViewExtraY(Vector3 Dir, Vector3 forceY, float zoom = 6.0f)
	{
		Dir.Normalize();
		forceRotation.SetFromToRotation(new Vector3(-1.0f, 0.0f, 0.0f), Dir);

		//assume starting rot is forward
		var startY = forceRotation * new Vector3(0.0f, 1.0f, 0.0f);
		//project to plane of Dir
		startY -= Dir * Vector3.Dot(Dir, startY);
		startY.Normalize();
		//project force y to plane of Dir
		forceY -= Dir * Vector3.Dot(Dir, forceY);
		forceY.Normalize();

		
		Quaternion YAdjust = new Quaternion();
		// This sets the roll about the view axis. The +Y carried by the first rotation and forceY
		// are both flattened onto the plane perpendicular to Dir, and this rotation turns one onto
		// the other.
		YAdjust.SetFromToRotation(startY, forceY);

		//rotate forward rot to desired final rot, then apply adjustment for exact y alignment
		forceRotation = YAdjust * forceRotation;

		forcingRot = true;
		forceLookAt_WS = new Vector3(0.0f, 0.0f, 0.0f);
		forcingLookAt = true;
		// A zoom equal to the current value leaves zoom under user control; all three ForceView
		// methods also send the look-at target back to the origin.
		if(zoom != cameraZoom)
		{
			forcingZoom = true;
			forceZoom = zoom;	
		}
	}

	public void ForceViewQuat(Quaternion Dir, float zoom = 6.0f)
	{
		forceRotation = Dir;
		
		forcingRot = true;
		forceLookAt_WS = new Vector3(0.0f, 0.0f, 0.0f);
		forcingLookAt = true;
		if(zoom != cameraZoom)
		{
			forcingZoom = true;
			forceZoom = zoom;	
		}
	}
	
	public void ForceView(Vector3 Dir, float zoom = 6.0f)
	{
		forceRotation.SetFromToRotation(new Vector3(-1.0f, 0.0f, 0.0f), Dir);
		
		forcingRot = true;
		forceLookAt_WS = new Vector3(0.0f, 0.0f, 0.0f);
		forcingLookAt = true;

		if(zoom != cameraZoom)
		{
			forcingZoom = true;
			forceZoom = zoom;	
		}
	}
	public float GetCameraZoomNormalized()
	{
		float low = GameCamera.MIN_CAMERA_ZOOM;
		float high = GameCamera.MAX_CAMERA_ZOOM;
		float range = high-low;
		float clampedZoom = Mathf.Clamp(cameraZoom, low, high);
		// Maps the clamped zoom to 0..1; zoom 5.175 gives (5.175-0.35)/9.65 = 0.5.
		return (clampedZoom-low)/range;
	}
  
  public void LevelStartZoomIn()
  {
    zoomInModifierTimer = ZoomInInterpolationTime;
  }
  
  private void UpdateZoomInModifier()
  {
    if( zoomInModifierTimer > 0.0f )
    {
      zoomInModifierTimer -= Time.deltaTime;
      float perc = Mathf.Clamp01(zoomInModifierTimer/ZoomInInterpolationTime);
      // A cubic ease over three seconds: the modifier starts at 8 (9x distance), is 1 at half time
      // (0.5^3*8), and ends at 0.
      perc = perc * perc * perc;
      zoomInModifier = 8.0f * perc;
    }
    else
    {
      zoomInModifier = 0.0f;
    }
  }
  
  public Vector2 GetZooms()
  {
    float zx = cameraZoom * (1.0f + zoomInModifier);
    float zy = zx;
    return new Vector2(zx,zy);
  }

	public void ForceRotatePoint(Vector3 pnt)
	{
		forceRotatePoint = pnt;
		forcingRotPoint = true;
	}
	
	public void UpdateMotion( float elapsed)
	{
		if (forcingZoom)
		{
			// Each forced value blends toward its target by a per-step factor of 0.2 when close,
			// 0.1 when far, and linear between; a zoom gap of 2.5 gives 0.1+0.1*1.5/3 = 0.15. The
			// gap is measured before blending, so the exact snap lands on the step after the gap
			// falls under the threshold.
			float cameraDistance = (Mathf.Abs(cameraZoom - forceZoom));
			float applyMlt = 0.1f;
			if (cameraDistance < 1.0f)
			{
				applyMlt = 0.2f;
			}
			else if (cameraDistance < 4.0f)
			{
				applyMlt = 0.1f + 0.1f * (4.0f - cameraDistance) / (4.0f - 1.0f);
			}
			cameraZoom = (1.0f - applyMlt) * cameraZoom + applyMlt * forceZoom;
			if (cameraDistance < GameCamera.BUTTON_CAMERA_ACCEL)
			{
				forcingZoom = false;
				cameraZoom = forceZoom;
			}
		}
		
		if( forcingRotPoint )
		{
			Vector3 delta = (rotatePoint - forceRotatePoint);
			float cameraDistance = delta.magnitude;
			float applyMlt = 0.1f;
			if (cameraDistance < 5.0f)
			{
				applyMlt = 0.2f;
			}
			else if (cameraDistance < 50.0f)
			{
				applyMlt = 0.1f + 0.1f * (50.0f - cameraDistance) / (50.0f - 5.0f);
			}
			rotatePoint = (1.0f - applyMlt) * rotatePoint + applyMlt * forceRotatePoint;			
			if( cameraDistance < 0.1f )
			{
				forcingRotPoint = false;
				rotatePoint = forceRotatePoint;
			}
		}
		
		if( forcingLookAt )
		{
			float cameraDistance = (cameraLookAt_WS-forceLookAt_WS).magnitude;
			float applyMlt = 0.1f;
			if (cameraDistance < 5.0f)
			{
				applyMlt = 0.2f;
			}
			else if (cameraDistance < 50.0f)
			{
				applyMlt = 0.1f + 0.1f * (50.0f - cameraDistance) / (50.0f - 5.0f);
			}
			cameraLookAt_WS = (1.0f-applyMlt)*cameraLookAt_WS + applyMlt*forceLookAt_WS;			
			if( cameraDistance < 0.1f )
			{
				forcingLookAt = false;
				cameraLookAt_WS = forceLookAt_WS;
			}
		}
		else
		{
			cameraLookAt_WS += DeltaDrag;
		}
		
		if( forcingRot )
		{
			float cameraDistance = Quaternion.Angle(cameraRotation, forceRotation);
			
			float applyMlt = 0.1f;
			if (cameraDistance < 40.0f)
			{
				applyMlt = 0.2f;
			}
			else if (cameraDistance < 90.0f)
			{
				applyMlt = 0.1f + 0.1f * (90.0f - cameraDistance) / (90.0f - 40.0f);
			}
			// Rotation eases the same way with 40 and 90 degree bands, and overrides user rotation
			// until it is within 0.1 degrees.
			cameraRotation = Quaternion.Slerp(cameraRotation, forceRotation, applyMlt);			
			
			if( cameraDistance < 0.1f)
			{
				cameraRotation = forceRotation;
				forcingRot = false;
			}
		}
		else
		{
			Quaternion q = new Quaternion();
			// A small rotation from +X toward +X tilted by the drag delta: deltaRot (10,0) against
			// the 200 length turns by about atan(10/200), near 2.9 degrees. Left-multiplying
			// applies it after the current rotation.
			q.SetFromToRotation( new Vector3(200.0f, 0.0f, 0.0f), new Vector3(200.0f, -deltaRot.y, deltaRot.x) );
			cameraRotation = q * cameraRotation;
		}
	}

	public void UpdateProjection()
	{
    float zx = cameraZoom * (1.0f + zoomInModifier);
		// The conjugate of a unit quaternion, that is, its inverse; the look-at point and eye are
		// rotated by it about the origin, then shifted by rotatePoint.
		Quaternion rotationUnits = new Quaternion(-cameraRotation.x, -cameraRotation.y, -cameraRotation.z, cameraRotation.w);
		
		Vector3 wCamUp = new Vector3(0.0f, 1.0f, 0.0f );
		
		wCamUp = rotationUnits * wCamUp;

		Vector3 vLookAt_WS = rotationUnits * (cameraLookAt_WS) + rotatePoint;
		Vector3 vLookFrom_WS = rotationUnits * (cameraLookAt_WS + cameraOffset_WS * zx) + rotatePoint;
					
		Camera.main.transform.position = vLookFrom_WS;
		Camera.main.transform.LookAt(vLookAt_WS, wCamUp);
		
		Camera.main.ResetWorldToCameraMatrix();
		Camera.main.ResetProjectionMatrix();                                  
	
    // The light follows the camera at a fixed 5x offset plus 20 units along camera up, independent
    // of zoom.
    Vector3 vLightFrom_WS = rotationUnits * (cameraLookAt_WS + cameraOffset_WS*5.0f + 20.0f * wCamUp ) + rotatePoint;
    GameObject pl = GameObject.Find("Point light");
    if( pl != null )
      pl.transform.position = vLightFrom_WS;
	}
	
  private void UpdateRotate()
  {
    Vector2 touchPosition = Input.mousePosition;
    
    bool inputAllowed = !Slider.sliderHit;
    
    if( game.mainScreen.theMap.mapRoot != null )
      inputAllowed = false;
    
    // Rotation needs fewer than two touches and the left button alone; left plus right is a pan,
    // handled in UpdateDrag.
    bool rotateCamera = inputAllowed && Input.touchCount < 2 && Input.GetMouseButton(0) && Input.GetMouseButton(1) == false;
    
    if( rotateCamera ) 
      draggingBeganRot = true;
    
		if(rotateCamera && draggingBeganRot == true)
		{
			if (wasDraggingRot == false)
				previousTouchRot = touchPosition;

			Vector2 thisDelta = touchPosition-previousTouchRot;
			// A slower move blends in at 30% so stopping is eased, while a faster one is taken at
			// once.
			if(thisDelta.sqrMagnitude < deltaRot.sqrMagnitude)
				deltaRot = deltaRot *0.7f +thisDelta *0.3f;
			else
				deltaRot =  thisDelta;

			wasDraggingRot = true;
			previousTouchRot = touchPosition;
		}
		else
		{			
			deltaRot *= CAMERA_DRAG;
			
			wasDraggingRot = false;
			draggingBeganRot = false;
		}	
  }  
  
	private void UpdateDrag()
	{
    Vector2 touchPosition = Input.mousePosition;
		
    bool inputAllowed = !Slider.sliderHit;
    
    if( game.mainScreen.theMap.mapRoot != null )
      inputAllowed = false;

    bool dragCamera = inputAllowed && (Input.touchCount > 1 || Input.GetMouseButton(1)) && Input.GetMouseButton(0);
    
    if( Input.touchCount > 1 )
    {
      touchPosition = 0.5f * Input.GetTouch(0).position + 0.5f * Input.GetTouch(1).position;
    }
    
    if( dragCamera && !draggingBegan ) 
      draggingBegan = true;
    
		if(dragCamera && draggingBegan)
		{
			if (wasDragging == false)
				previousTouchPosition = touchPosition;

			Vector2 thisDelta = touchPosition-previousTouchPosition;
      if(thisDelta.sqrMagnitude < delta.sqrMagnitude)
        delta = delta*0.7f + thisDelta*0.3f;
      else
        delta =  thisDelta;

			wasDragging = true;
			previousTouchPosition = touchPosition;
		}
		else
		{			
			delta *= CAMERA_DRAG;
			
			wasDragging = false;
			draggingBegan = false;
		}
	}
	
	public void FixedUpdate()
	{
    // Input stages fill the deltas, UpdateMotion consumes them, and UpdateProjection then places
    // the camera from the final state.
    Priralin.Profiler.StartSection("CameraPan.Update");
    UpdateZoomInModifier();
		UpdateZoom();
		UpdateDrag();
		UpdateRotate();
		UpdateMotion(Time.fixedDeltaTime);
		UpdateProjection();
    Priralin.Profiler.EndSection();
	}
	
	public static GameCamera The()
	{
		if (instance == null) 
		{
		instance = new GameCamera();
		}
		return instance;
	}
}
