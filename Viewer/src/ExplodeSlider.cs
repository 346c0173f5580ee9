/*
 * A slider that writes its percentage to game.explodeLevel; presses register only while mapRoot is
 * null, and otherwise read as 0.
 */
using UnityEngine;

//
//	ExplodeSlider - specific handlers
//

public class ExplodeSlider : Slider 
{
  public ExplodeSlider()
  {
  }
  
  public override void PercChanged(float perc)
  {
    game.explodeLevel = perc;
  }
  
  public override float CheckPressPosition()
  {
    float slidePerc = 0.0f;
    if( game.mainScreen.theMap.mapRoot == null )
      slidePerc = base.CheckPressPosition();
    return slidePerc;
  }
}
