/*
 * Tests the UI library in two ways. Most tests start the library's example with Session.Example,
 * which empties the scene, runs ExampleStart for six frames and then drives it with typed
 * commands, reading back the printed labels, GUI draws and scene objects. The rest build controls
 * directly inside a 400x200 container made by Child and check their sizes and positions. The
 * player, Screen, Input and UISpriteHelper.uiRoot are static and shared, so each test starts its
 * own session or sets the screen itself. Find and ItemLabel only work once a session has made the
 * UI root.
 */
using System.Collections.Generic;
using System.Xml;
using Priralin;
using UnityEngine;
using Xunit;

/// <summary>The UI library's jobs, run through its example in the player, and the rules they rest on.</summary>
public class LibraryTests
{
	/// <summary>
	/// Needs a started example. It finds the toggle by id under the UI root and returns its child
	/// label, the one showing "Item N".
	/// </summary>
	static UIControl_Label ItemLabel(string toggle)
	{
		return Session.Find<UIControl_ToggleButton>(toggle).FindControl<UIControl_Label>("label");
	}

	/// <summary>A container of 400x200 on a 1280x720 screen, with a child made from info.</summary>
	static UIControl Child(UIControlInfo info)
	{
		// Screen is shared static state, and percent-of-screen rules read it. It is set here so
		// that 10%sw comes out at 128 and 10%sh at 72, whatever an earlier test left.
		Screen.width = 1280;
		Screen.height = 720;
		UIControl_Container parent = new UIControl_Container();
		parent.Init(new UIControlInfo());
		// Rules relative to the parent measure against this rectangle. For example, a width of
		// "50%" gives 200 and "50%h" gives 100.
		parent.dimensions = new Rect(0, 0, 400, 200);
		return parent.Add(UISystem.CreateControl<UIControl>(info));
	}

	static UIBitmapFont Font()
	{
		XmlDocument d = new XmlDocument();
		// The font has fixed cells 8 wide and 16 high at size 16, so text width is just a count of
		// characters. WordWrapText and CalcTextSize below rely on this.
		d.LoadXml("<fontsize charSize='16' cellWidth='8' cellHeight='16'><range min='0' max='100'/></fontsize>");
		return UIBitmapFont.FromInfo(new UIBitmapFontInfo(d.DocumentElement));
	}

	[Fact]
	public void ControlsAreMadeFromDefinitionsWithBasesAndHandlers()
	{
		// started holds what the first frames printed. That includes a trace of the control tree,
		// one "id (Type)" line per control, indented by one tab per level.
		Session s = Session.Example();
		Assert.Contains("tog1 (ToggleButton)", s.started);
		Assert.Contains("\t\t\t\t\t\t\tmark (Label)", s.started);
		Assert.Contains("clicked repeatButton 1", s.Do("click 100 280"));
	}

	[Fact]
	public void ControlsAreSizedAndPlacedByTheirRules()
	{
		string show = Session.Example().Do("show");
		// Lines printed by show have the form id, screen rect, then quoted text. This assert stops
		// before the text so that only the rect is checked.
		Assert.Contains("label text (350, 30, 280, 64)", show);
		Assert.Contains("label label (92, 272, 56, 16) \"Hold me\"", show);
		Assert.Contains("label label (178, 112, 48, 16) \"Item 4\"", show);
	}

	[Theory]
	[InlineData("50", 50f)]
	[InlineData("50%", 200f)]
	[InlineData("50%h", 100f)]
	[InlineData("10%sw", 128f)]
	[InlineData("10%sh", 72f)]
	[InlineData("10%s", 128f)]
	[InlineData("10%ss", 72f)]
	[InlineData("10%sl", 128f)]
	public void WidthRules(string rule, float width)
	{
		// In order, the rows cover pixels, a share of the parent's width, a share of the parent's
		// height, and then shares of the screen. On this landscape screen %s and %sl give the same
		// value as %sw, and %ss the same as %sh, so these rows can't tell those rules apart.
		Assert.Equal(width, Child(new UIControlInfo { width = rule }).width, 3);
	}

	[Fact]
	public void DeductionsAndMinMaxClamps()
	{
		// With no width or height, the child fills the parent less its deductions. That gives 400
		// - 20 = 380 wide and 200 - 10% of 200 = 180 high.
		UIControl c = Child(new UIControlInfo { widthDeduction = "20", heightDeduction = "10%" });
		Assert.Equal(new Rect(0, 0, 380, 180), c.dimensions);
		c = Child(new UIControlInfo { width = "100", height = "50", maxWidth = "50" });
		Assert.Equal(new Rect(0, 0, 50, 50), c.dimensions);
		// maxWidth alone clamps only the width. With preserveAspect, the 2:1 shape is kept, so the
		// 50 wide child drops to 25 high. A minHeight of 100 lifts it to 200x100 the same way.
		c = Child(new UIControlInfo { width = "100", height = "50", maxWidth = "50", preserveAspect = true });
		Assert.Equal(new Rect(0, 0, 50, 25), c.dimensions);
		c = Child(new UIControlInfo { width = "100", height = "50", minHeight = "100", preserveAspect = true });
		Assert.Equal(new Rect(0, 0, 200, 100), c.dimensions);
	}

	[Theory]
	[InlineData(null, "10,5", 10f, 5f)]
	[InlineData("center", "0,0", 175f, 90f)]
	[InlineData("bottomRight", "-10,-5", 340f, 175f)]
	[InlineData("top", "0,10%", 175f, 20f)]
	public void AlignmentWithOffset(string align, string offset, float x, float y)
	{
		// The child is 50x20 in a 400x200 parent. Centered gives ((400-50)/2, (200-20)/2) = (175,
		// 90). bottomRight with offset -10,-5 gives (340, 175). top with 10% gives y = 10% of 200
		// = 20. With no align, the offset alone is the position.
		UIControl c = Child(new UIControlInfo { width = "50", height = "20", align = align, offset = offset });
		Assert.Equal(new Vector2(x, y), c.position);
	}

	[Fact]
	public void FitChildrenTakesTheChildrensBounds()
	{
		UIControlInfo info = new UIControlInfo { fitChildren = true, offset = "0,0" };
		info.children.Add(new UIControlInfo { width = "20", height = "20", offset = "10,5" });
		info.children.Add(new UIControlInfo { width = "10", height = "10", offset = "50,25" });
		UIControl_Container c = (UIControl_Container)Child(info);
		// The children span from (10,5) to (60,35), so the container takes 50x30. Each child moves
		// back by the bounds' corner, which is why the second child ends at (50-10, 25-5) = (40,
		// 20).
		Assert.Equal(new Rect(0, 0, 50, 30), c.dimensions);
		Assert.Equal(new Vector2(40, 20), c.FindControls<UIControl>()[1].position);
	}

	[Fact]
	public void InfoFallsBackToItsBase()
	{
		UIControlInfo b = new UIControlInfo { width = "10", color = "255,0,0", handlers = "A" };
		b.children.Add(new UIControlInfo { id = "first" });
		UIControlInfo i = new UIControlInfo { baseInfo = b, handlers = "B" };
		i.children.Add(new UIControlInfo { id = "second" });
		// Reading a field left unset on i falls through to the base. Writing it changes only i, as
		// the next asserts show.
		Assert.Equal("10", i.width);
		i.width = "20";
		Assert.Equal("10", b.width);
		Assert.Equal("20", i.width);
		Assert.True(i.updateChildren);
		Assert.False(i.fitChildren);
		// Handlers and children join those of the base, base first. The color "255,0,0" is read on
		// a 0..255 scale, and GetColor returns its argument when no color is set.
		Assert.Equal("A,B", i.allHandlers);
		Assert.Equal(2, i.combinedChildrenCount);
		Assert.Equal("first", i.GetCombinedChild(0).id);
		Assert.Equal("second", i.GetCombinedChild(1).id);
		Assert.Equal(new Color(1, 0, 0, 1), i.GetColor(Color.white));
		Assert.Equal(Color.black, new UIControlInfo().GetColor(Color.black));
	}

	[Fact]
	public void UnknownDefinitionsMakeNoControl()
	{
		// The example is started first so its named definitions, such as "toggle", are loaded. The
		// last CreateControl call then fails only because a toggle isn't a Grid.
		Session.Example();
		Assert.Null(UISystem.CreateControl<UIControl>((string)null));
		Assert.Null(UISystem.CreateControl<UIControl>("missing"));
		Assert.Null(UISystem.CreateControl<UIControl>(new UIControlInfo { type = "Missing" }));
		Assert.Null(UISystem.CreateControl<UIControl_Grid>("toggle"));
		// Unknown names map to shared sentinel objects, not null. That is why Same is used here.
		Assert.Same(UIAlignment.none, UIAlignment.FromString("sideways"));
		Assert.Same(UIAxis.invalid, UIAxis.FromString(null));
	}

	[Fact]
	public void DrawCallsBatchVisibleQuadsAndRebuildOnChange()
	{
		Session s = Session.Example();
		UIControl_DrawCall dc = Session.Find<UIControl_DrawCall>("listDraw");
		Mesh m = dc.GetGameObject().GetComponent<MeshFilter>().mesh;
		// Eight toggles: a nine-slice of 9 quads and "Item N" in 5 glyphs, 4 vertices a quad.
		Assert.Equal(8 * 14 * 4, m.vertices.Length);
		Assert.Equal(8 * 14 * 6, m.triangles.Length);
		// Hiding tog1's label drops its five glyph quads, which is 20 vertices, once the frames
		// have rebuilt the mesh.
		ItemLabel("tog1").visible = false;
		s.Do("wait 0.1");
		Assert.Equal(8 * 14 * 4 - 20, dc.GetGameObject().GetComponent<MeshFilter>().mesh.vertices.Length);
		Material mat = dc.material;
		// Each coordinate is written as 2p/size - 1 of the screen. Here p is 20 across 1280 wide
		// and 220 across 720 high.
		Assert.Equal(2f * 20 / 1280 - 1, mat.mainTextureScale.x, 4);
		Assert.Equal(2f * 220 / 720 - 1, mat.mainTextureOffset.y, 4);
		// A clip rect with no area clips all the draw call holds.
		dc.MakeInfoUnique();
		// The control gets its own info before the height is edited. Realign then lays out again
		// from the root, and the wait lets the draw call rebuild.
		dc.info.height = "0";
		UISpriteHelper.uiRoot.Realign();
		s.Do("wait 0.1");
		Assert.Equal(new Vector2(1.7014117e+38f, 1.7014117e+38f), mat.mainTextureScale);
		Assert.Equal(Vector2.zero, mat.mainTextureOffset);
	}

	[Fact]
	public void AutoRepeatButtonClicksWhileHeld()
	{
		// move, down, sixty frames of 1/60 s, then up. The held button has to log a third click
		// within that second, while the press itself logs the first.
		string log = Session.Example().Do("move 100 280", "down", "wait 1", "up");
		Assert.Contains("clicked repeatButton 3", log);
	}

	[Fact]
	public void ButtonsCancelDraggedClicksAndShowTheirDisabledLook()
	{
		Session s = Session.Example();
		// The button is 200x200 at (700,300) and has three looks, normal, down and disabled, as
		// children. ClickLogger prints the "clicked" lines.
		UIControlInfo info = new UIControlInfo { id = "b", type = "Button", scrollSensitive = true, handlers = "ClickLogger", offset = "700,300", width = "200", height = "200" };
		foreach (string look in new string[] { "normal", "down", "disabled" })
			info.children.Add(new UIControlInfo { id = look });
		UIControl_Button b = UISpriteHelper.uiRoot.Add(UISystem.CreateControl<UIControl_Button>(info));
		// The drag stays inside the button from press to release. Even so, it logs no click and
		// leaves the normal look shown.
		Assert.DoesNotContain("clicked", s.Do("drag 710 310 890 490"));
		Assert.True(b.FindControl<UIControl>("normal").visible);
		Assert.False(b.FindControl<UIControl>("down").visible);
		Assert.Contains("clicked b 1", s.Do("click 710 310"));
		b.enabled = false;
		Assert.DoesNotContain("clicked", s.Do("click 710 310"));
		Assert.True(b.FindControl<UIControl>("disabled").visible);
		Assert.False(b.FindControl<UIControl>("normal").visible);
	}

	[Fact]
	public void ToggleButtonSelectsOneAmongSiblings()
	{
		// show prints only visible labels that have text. A single "mark" line, at the second
		// toggle's place, means selecting it cleared tog1.
		string show = Session.Example().Do("click 60 50", "click 200 50", "show");
		Assert.Equal(1, Session.Count(show, "label mark"));
		Assert.Contains("label mark (246, 64, 64, 16) \"selected\"", show);
		Assert.False(Session.Find<UIControl_ToggleButton>("tog1").selected);
	}

	[Fact]
	public void ScrollPaneDragStopsAtItsExtents()
	{
		Session s = Session.Example();
		// The 180 px upward drag and the second of frames after it move the label only 70 px. That
		// is the pane's full extent, and the drag back down stops at the starting y of 42.
		s.Do("drag 100 200 100 20", "wait 1");
		Assert.Equal(42f - 70f, ItemLabel("tog1").ComputeScreenRect().y, 1);
		s.Do("drag 100 20 100 400", "wait 1");
		Assert.Equal(42f, ItemLabel("tog1").ComputeScreenRect().y, 1);
	}

	[Fact]
	public void ScrollPaneKeepsToItsAxisAndCarriesMomentum()
	{
		Session s = Session.Example();
		// The sideways drag leaves the label where it was, and so does the drag starting at x 500.
		// The exact rect confirms neither one scrolled.
		s.Do("drag 100 200 300 200", "drag 500 200 500 20");
		Assert.Equal(new Rect(28, 42, 48, 16), ItemLabel("tog1").ComputeScreenRect());
		s.Do("drag 100 200 100 180", "wait 1");
		// Dragging 20 px and then waiting moves the label more than 24 px, so motion carries on
		// after release.
		Assert.True(ItemLabel("tog1").ComputeScreenRect().y < 42f - 20f - 4f);
	}

	[Fact]
	public void GridSizesItsCellsByTheLargestChild()
	{
		UIControlInfo info = new UIControlInfo { type = "Grid", spacing = "10" };
		foreach (string size in new string[] { "30", "10", "20", "40", "10" })
			info.children.Add(new UIControlInfo { width = size, height = size });
		UIControl_Grid g = (UIControl_Grid)Child(info);
		List<UIControl> c = g.FindControls<UIControl>();
		// Five children make a 3x3 grid: columns 40, 10, 20 wide, rows 30 and 40 high.
		Assert.Equal(new Vector2(70, 0), c[2].position);
		Assert.Equal(new Vector2(0, 40), c[3].position);
		Assert.Equal(new Vector2(50, 40), c[4].position);
		// Two columns give three rows: column widths 30 and 40, row heights 30, 40 and 10. Child 4
		// starts row 2 at y = 30 + 10 + 40 + 10 = 90.
		info.columns = 2;
		g = (UIControl_Grid)Child(info);
		Assert.Equal(new Vector2(0, 90), g.FindControls<UIControl>()[4].position);
		// Fixed rows too few for the children grow as if unset.
		info.rows = 1;
		g = (UIControl_Grid)Child(info);
		Assert.Equal(new Vector2(0, 90), g.FindControls<UIControl>()[4].position);
	}

	[Fact]
	public void LabelsWrapMeasureAndTakeTheirContainersText()
	{
		// Four lines high; the label keeps its text as set and wraps it afresh at a new width.
		Session s = Session.Example();
		Assert.Contains("label text (350, 30, 280, 64) \"Nine-slice panels stretch their middle", s.Do("show"));
		UIControl panel = Session.Find<UIControl>("textDraw");
		panel.MakeInfoUnique();
		panel.info.width = "600";
		UISpriteHelper.uiRoot.Realign();
		// At the new width the label is 580 wide and rewraps its kept text into two lines of 16.
		Assert.Contains("label text (350, 30, 580, 32)", s.Do("wait 0.1", "show"));
		UIBitmapFont f = Font();
		// At size 16 each character is 8 px, so a line of 60 px holds 7. "one two" fits exactly,
		// the long word goes whole onto its own line, and the "\n" is kept.
		Assert.Equal("one two\nthree\nextraordinarily\nfour", f.WordWrapText("one two three extraordinarily\nfour", 16, 60));
		// At size 32 each character doubles to 16 px. The longest line, "abcd", gives 4 x 16 = 64,
		// and four lines, the empty one included, give 4 x 32 = 128.
		Assert.Equal(new Vector2(64, 128), f.CalcTextSize("ab\nabcd\n\nx", 32));
		UIControl_Label l = ItemLabel("tog1");
		l.text = "Longer item";
		// Setting text remeasures the label: 11 characters at 8 px each is 88, matching "Item 4"
		// at 6 x 8 = 48.
		Assert.Equal(88f, l.width);
		UIControlInfo box = new UIControlInfo { text = "chosen" };
		box.children.Add(new UIControlInfo { type = "Label", fontId = "main" });
		// The container's text goes to its label child, which has no text of its own.
		Assert.Equal("chosen", UISystem.CreateControl<UIControl_Container>(box).FindControl<UIControl_Label>().text);
	}

	[Fact]
	public void PrefabControlInstancesFollowItsVisibility()
	{
		Session s = Session.Example();
		// scene prints only active objects. The cube's object leaves and rejoins that printout
		// with the control's visibility.
		Assert.Contains("object Cube (390.00, 300.00, 0.00)", s.Do("scene"));
		UIControl cube = Session.Find<UIControl>("cube");
		cube.visible = false;
		Assert.DoesNotContain("Cube", s.Do("wait 0.1", "scene"));
		cube.visible = true;
		Assert.Contains("object Cube", s.Do("wait 0.1", "scene"));
	}

	[Fact]
	public void DebugViewTracesOnceAndOutlinesToItsDepth()
	{
		Session s = Session.Example();
		string later = s.Do("wait 0.1", "show");
		// The tree trace appears in the first frames' output only, so later frames must not print
		// it again.
		Assert.DoesNotContain("root (Container)", later);
		Assert.Contains("gui texture (20, 20, 300, 200) debugRect", later);
		Assert.Contains("\"listDraw\"", later);
		// Outlines carry control ids as labels. listDraw is outlined and pane isn't, which marks
		// how deep the outline goes.
		Assert.DoesNotContain("\"pane\"", later);
	}

	[Fact]
	public void HandlersAreRemovedAfterThePass()
	{
		UIControl c = new UIControl();
		c.Init(new UIControlInfo());
		Done done = (Done)c.AddHandler(new Done());
		c.AddHandler(new UIControlHandler());
		// One Update pass runs each handler. Done returns false and is gone afterwards, so a
		// second pass doesn't call it again.
		c.Update();
		Assert.Null(c.GetHandlerOfType<Done>());
		Assert.Equal(1, done.calls);
		c.Update();
		Assert.Equal(1, done.calls);
		// The plain handler is left in place by the pass and is taken off only here, by type.
		c.RemoveHandlersOfType<UIControlHandler>();
		Assert.Null(c.GetHandlerOfType<UIControlHandler>());
	}

	class Done : UIControlHandler
	{
		public int calls;

		public override bool Update()
		{
			++calls;
			return false;
		}
	}

	/// <summary>
	/// Started mid-run, the fade keeps textDraw at alpha 0 for 0.3 s, is partway at 0.8 s and
	/// reaches 1 by 1.3 s. Its AlphaFadeIn handler has removed itself by then.
	/// </summary>
	[Fact]
	public void AlphaFadeInWaitsForItsDelayThenFades()
	{
		Session s = Session.Example();
		UIControl_DrawCall dc = Session.Find<UIControl_DrawCall>("textDraw");
		dc.AddHandler(new AlphaFadeInDelay());
		s.Do("wait 0.3");
		Assert.Equal(0f, dc.material.color.a);
		s.Do("wait 0.5");
		Assert.InRange(dc.material.color.a, 0.4f, 0.7f);
		s.Do("wait 0.5");
		Assert.Equal(1f, dc.material.color.a);
		Assert.Null(dc.GetHandlerOfType<AlphaFadeIn>());
	}

	[Fact]
	public void SpriteHelperAddsUpdatesAndRemovesASprite()
	{
		// A viewer session gives the 720x1280 screen and the UI root the helper adds to.
		Session.Viewer();
		UISpriteHelper h = new UISpriteHelper();
		h.AddSprite("panel");
		h.position = new Vector2(0.5f, 0.25f);
		h.width = "10%sw";
		h.height = "5%sw";
		h.UpdateSprite(0f);
		// The position is a fraction of the screen: 0.5 x 720 = 360 and 0.25 x 1280 = 320. The
		// sizes follow the width: 10% of 720 = 72 and 5% = 36.
		Assert.Equal(new Vector2(360, 320), h.spriteDraw.position);
		Assert.Equal(new Rect(0, 0, 72, 36), h.theSprite.dimensions);
		UIControl_DrawCall dc = h.spriteDraw;
		GameObject go = dc.GetGameObject();
		h.RemoveSprite();
		Assert.False(UISpriteHelper.uiRoot.Contains(dc));
		// After removal, the old GameObject compares equal to null.
		Assert.True(go == null);
	}

	[Fact]
	public void SpreadsheetReadsCellsWithDefaults()
	{
		Session.Viewer();
		Spreadsheet terms = ToothData.The().dentalTermsSheet;
		Assert.Equal("Crown", terms.GetString("Info_0", "Title", "none"));
		// Each getter falls back to its default in two cases: when the cell isn't an integer, as
		// "Crown" here, and when the row is missing, as Info_99 is.
		Assert.Equal(-1, terms.GetInt("Info_0", "Parent", -2));
		Assert.Equal(-2, terms.GetInt("Info_0", "Title", -2));
		Assert.Equal("none", terms.GetString("Info_99", "Title", "none"));
	}
}
