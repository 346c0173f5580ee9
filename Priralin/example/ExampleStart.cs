using UnityEngine;
using Priralin;

/// <summary>
/// The library's example start script: shows the "example" layout (a scroll pane of toggle
/// buttons, a panel of wrapped text, an auto-repeat button and a prefab control) and puts a
/// UIDebug on the UI root, which traces the tree once and outlines the top controls.
/// </summary>
public class ExampleStart : MonoBehaviour
{
	UIControl_Container ui;

	void Start()
	{
		UISystem.Load("UI/Layout");
		new GameObject("UI").AddComponent<UISystemRoot>();
		ui = UISystem.CreateControl<UIControl_Container>("root");
		ui.Realign();
		UISpriteHelper.uiRoot = ui;
		ui.CreateAndAddControl("example");

		UIDebug debug = UISystemRoot.root.AddComponent<UIDebug>();
		debug.control = ui;
		debug.traceSubtree = true;
		debug.debugRender = true;
		debug.debugRenderMaxDepth = 3;
	}

	void Update()
	{
		ui.Update();
	}
}

/// <summary>
/// Logs each click of the button it is on, with a running count.
/// </summary>
public class ClickLogger : UIControlHandler
{
	int clicks = 0;

	public override void OnClick()
	{
		++clicks;
		Debug.Log("clicked " + owner.id + " " + clicks);
	}
}
