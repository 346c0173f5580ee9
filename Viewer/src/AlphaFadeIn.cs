/*
 * Fades a control and its drawcall descendants in from transparent. The first Update on a
 * container owner gathers the drawcalls and starts the timer; each later Update lowers the timer
 * and writes one alpha into every drawcall material. Update returns true while fading or while the
 * branch is hidden (which pauses the timer), and false once time runs out or nothing was gathered.
 */
using UnityEngine;
using System.Collections.Generic;
using Priralin;

//
//	UI - specific handlers
//

public class AlphaFadeIn : UIControlHandler
{
  protected List<UIControl_DrawCall> allDrawCalls;
  protected float totalFadeTime = 0.5f;
  protected float delayTime;
  protected float fadeTimeLeft;
  protected bool firstUpdate = true;

  public override bool Update()
  {
    UpdateInit();
    return UpdateAlphaValues();
  }

  protected virtual bool UpdateAlphaValues()
  {
    // If control is invisible - we're done with the fade. Give up immediately.
    if (!owner.BranchVisible())
      return true;

    if (fadeTimeLeft > 0.0f && allDrawCalls != null)
    {
      fadeTimeLeft -= Mathf.Max(Time.deltaTime, 0.0f);
    
      // Alpha stays 0 through the delay: with a 0.7 fade and a 0.4 delay, 1.1 s left gives
      // 1-1.1/0.7 < 0, which is clamped to 0.
      float newAlpha = Mathf.Min( 1.0f - fadeTimeLeft / totalFadeTime, 1.0f);
      if( newAlpha < 0.0f )
        newAlpha = 0.0f;
      
      foreach (UIControl_DrawCall dc in allDrawCalls)
      {
        GameObject go = dc.GetGameObject();
        if (go != null && go.renderer != null && go.renderer.material != null) 
        {
          Color col = go.renderer.material.color;
          col.a = newAlpha;
          go.renderer.material.color = col;
        }
      }
    }
    else
    {
      return false;
    }
    
    return true;
  }
  
  protected virtual void UpdateInit()
  {
    if( firstUpdate && owner is UIControl_Container )
    {
      UIControl_Container owner_container = owner as UIControl_Container;
      allDrawCalls = owner_container.FindControls<UIControl_DrawCall>(null, true);
      if( owner is UIControl_DrawCall )
        allDrawCalls.Add( owner as UIControl_DrawCall );
      fadeTimeLeft = totalFadeTime+delayTime;
      firstUpdate = false;
    }
  }  
} 

public class AlphaFadeInDelay : AlphaFadeIn
{
  public AlphaFadeInDelay()
  {
    totalFadeTime = 0.7f;
    delayTime = 0.4f;
  }
}
