/*
 * Steps through help screens: each stage builds a UI root named after its stage number, ignores
 * the next button for a short delay, and on a press removes that screen and either builds the next
 * stage or asks the main screen to close help after NUM_AREAS stages.
 */
using UnityEngine;
using System.Collections.Generic;
using Priralin;

public class HelpMenu
{

	public const int NUM_AREAS = 3;
	public UIControl helpRoot = null;
	public UIControl_Button nextButton = null;
	
	public int stage = 0;
	public float pressTimer = 0;
	
	public HelpMenu()
	{
		AddControls();
	}
	public void AddControls()
	{
		helpRoot = UISystem.CreateControl<UIControl>("helpRoot_"+stage);
		game.The.ui.Add<UIControl>(helpRoot, true);
		nextButton = game.The.ui.FindControl<UIControl_Button>("nextButton", true);
		// Update counts this down before it reads nextButton again.
		pressTimer = 0.3f;
	}
	public void RemoveControls()
	{
		if(helpRoot!=null)
		{
			game.The.ui.Remove(helpRoot);
			helpRoot = null;
			nextButton = null;
		}
	}
	public void Update(float elapsed)
	{
		if(pressTimer>0)
		{
			pressTimer -= elapsed;
		}
		else if(nextButton!=null && nextButton.IsPressedOnce())
		{
			// Stage is advanced before RemoveControls and AddControls, so the new root is named
			// for the next stage.
			stage++;
			RemoveControls();
			if(stage>=NUM_AREAS)
			{
				game.mainScreen.CloseHelp();
			}
			else
			{
				AddControls();
			}
		}		
	}
	
}
