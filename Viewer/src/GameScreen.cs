/*
 * An abstract base for screens that gives a full-screen black fade over the GUI. FadeOut and
 * FadeIn reset the timers, and Update turns elapsed time into fadeAlpha. OnGUI draws the texture
 * loaded by Init at that alpha and records whether a fully opaque frame was drawn. A fade-out
 * reports completion through OnFadedOut only after such a frame.
 */
using UnityEngine;

public abstract class GameScreen : Messenger 
{
	private Texture fadeImage;
  public float fadeOutTime;
	private float fadeInTime;
  private float currentFadeTime;
	private int fadeOutOption;
	private float fadeAlpha;
	private float overFade;
	private bool hadBlackRender;

	public bool isZoo = false;
	public bool gotoIAPScreen = false;

	public GameScreen()
	{
		fadeOutTime = -1;
		fadeInTime = -1;
    currentFadeTime = 0;
		fadeOutOption = -1;
		fadeAlpha = -1;
		overFade = 0;
		hadBlackRender = false;
	}
	
	public virtual void Init()
	{
		fadeImage = (Texture) Resources.Load("Graphics/BlankBlack");
	}
	
	public void FadeOut(float time, int opt = -1)
	{
		fadeOutTime = time;
		fadeInTime = -1;
    currentFadeTime = 0;
		fadeOutOption = opt;
		fadeAlpha = 0;
		hadBlackRender = false;
	}
	
	public void FadeIn(float time, int opt = -1)
	{
		fadeOutTime = -1;
		fadeInTime = time;
    currentFadeTime = 0;
		fadeOutOption = opt;
		fadeAlpha = 1;
	}
	
	public virtual void LoadRelativityContent()
	{
			
	}
	
	public virtual void OnGUI()
	{
    // A negative alpha means no fade is active, and zero draws nothing.
    if (fadeAlpha <= 0)
			return ;
		
		float fullFade = fadeAlpha;
		if (fullFade >= 1.0f)
		{
			hadBlackRender = true;
			fullFade = 1.0f;
		}
		else
		{
			hadBlackRender = false;
		}
				
		GUI.color = new Color(1, 1, 1, fullFade);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeImage);
		GUI.color = new Color(1, 1, 1, 1);
	}
	
	public virtual void OnApplicationFocus(bool gain)
	{

	}

	public virtual void OnApplicationPause(bool start)
	{
	}
	
	public virtual void ContinuePressed(bool sell)
	{
	}


  public virtual void AgainPressed()
  {
  }

	public virtual void YayPressed(bool sell)
	{
	}
	
	public virtual void OnScreenResChanged()
	{
		
	}
	
	public virtual void OnFadedOut(int option)
	{
	}
	
	public virtual bool Update(float elapsed)
	{
		if (fadeOutTime >0)
		{
			// Alpha rises linearly: FadeOut(2) gives 0.5 after 1 s.
			float perc = (fadeOutTime - currentFadeTime)/fadeOutTime;
			
			fadeAlpha = 1- perc;
		
			fadeAlpha *= 1.0f + overFade;
			
			currentFadeTime += elapsed;
			if(currentFadeTime> fadeOutTime && hadBlackRender)
			{
				OnFadedOut(fadeOutOption);
			
				// Holding the time at the end keeps the screen black, and OnFadedOut fires again
				// on each later Update until another fade replaces this one.
				currentFadeTime = fadeOutTime;
			}
		}

		else if (fadeInTime >0)
		{
			float perc = (fadeInTime - currentFadeTime)/fadeInTime;
			fadeAlpha = perc;
			currentFadeTime += elapsed;
			if(currentFadeTime> fadeInTime)
			{
				// Ending the fade-in lets the next Update set alpha to -1, so OnGUI stops drawing.
				fadeInTime = -1;
				currentFadeTime =0;
			}
		}
		else
			fadeAlpha = -1;

		
		return false;
	}

	public virtual void OnActivate()
	{
		gotoIAPScreen = false;
	}

	public virtual void OnDeactivate()
	{
	}
}
