using UnityEngine;

/// <summary>
/// The viewer's one screen: the HUD, the map overlay and, while it is open, the help pages.
/// </summary>
public class MainScreen : GameScreen
{
	public HUD theHUD = new HUD();
	public MapOverlay theMap = new MapOverlay();
	private HelpMenu help = null;

	public override void Init()
	{
		base.Init();
		theHUD.AddControls();
		FadeIn(1.0f);
	}

	public void OpenHelp()
	{
		if(help == null)
		{
			help = new HelpMenu();
		}
	}

	public void CloseHelp()
	{
		if(help != null)
		{
			help.RemoveControls();
			help = null;
		}
	}

	public void OpenMap()
	{
		theMap.AddControls();
	}

	public void CloseMap()
	{
		theMap.RemoveControls();
	}

	public override bool Update(float elapsed)
	{
		if(help != null)
		{
			help.Update(elapsed);
		}
		theMap.Update(elapsed);
		theHUD.Update(elapsed);
		return base.Update(elapsed);
	}
}
