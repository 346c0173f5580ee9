/*
 * Runs the viewer's start script "game" through Session.Viewer on a 720x1280 screen. It clicks at
 * the fixed places listed in the class summary, then checks the printed labels, GUI draws, scene
 * objects and camera state. Some tests also call the viewer's classes directly. Glides and fades
 * need time, so most commands are followed by a wait; "wait 1" is 60 frames of 1/60 s. Tests that
 * change static switches such as FREE_VERSION, SOUND_OFF or COMENTRY_OFF set them back in finally,
 * because later tests share that state.
 */
using Priralin;
using UnityEngine;
using Xunit;

/// <summary>
/// The viewer's jobs, run through the player on a 720x1280 screen, and the rules they rest on.
/// Places: the top bar's DETAIL, MAP and CLEAR at y 45; with the list down, BACK, HOME and HELP at
/// y 29 and list row i at y 88 + 54i; the bottom tab at y 1255, and once it is up the view buttons
/// at y 1121 and the slider at y 1262; tooth 30 on the map at (91, 476).
/// </summary>
public class ViewerTests
{
	/// <summary>
	/// Each constant is a whole click command at fixed pixels from the top left. They hold only for
	/// the 720x1280 layout.
	/// </summary>
	const string DETAIL = "click 110 45", MAP = "click 360 45", CLEAR = "click 600 45", TAB = "click 360 1255";
	const string BACK = "click 110 29", HOME = "click 360 29", HELP = "click 600 29";

	static string Row(int i)
	{
		// Row i is 54 px below the last, so for example row 3 is at y 250.
		return "click 360 " + (88 + 54 * i);
	}

	/// <summary>The viewer with tooth 30, the trial tooth, picked on the map and the detail list down.</summary>
	static Session ToothThirtyListed()
	{
		Session s = Session.Viewer();
		// MAP, then the tap on tooth 30, then DETAIL, each with a second to settle. This leaves
		// tooth 30's topic list showing.
		s.Do(MAP, "wait 1", "click 91 476", "wait 1", DETAIL, "wait 1");
		return s;
	}

	static Vector3 CameraPosition()
	{
		return Camera.main.transform.position;
	}

	static Vector3 CameraForward()
	{
		// Forward is the camera's rotation applied to +z.
		return Camera.main.transform.rotation * new Vector3(0, 0, 1);
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		// Vectors count as equal when they are less than 0.01 apart.
		Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", got " + actual);
	}

	[Fact]
	public void StartShowsTheTeethTitledCompleteDentitionAndGlidesIn()
	{
		Session s = Session.Viewer("wait 0.5");
		// Half a second in, the camera is still high on its glide. Three seconds later it has
		// settled at y 120, as the last assert shows.
		Assert.True(CameraPosition().y > 4f * 120f);
		string scene = s.Do("scene");
		// Each of the 32 teeth has an enamel object and a dentine object, and both are active at
		// the start.
		Assert.Equal(32, Session.Count(scene, "object Models/Enamel_"));
		Assert.Equal(32, Session.Count(scene, "object Models/Dentine_"));
		Assert.Contains("label mainTitle (262.8, 7.2, 194.4, 21.6) \"Complete Dentition\"", s.Do("wait 3", "show"));
		Assert.Equal(120f, CameraPosition().y, 2);
	}

	[Fact]
	public void CameraTurnsPansAndZoomsWithinLimits()
	{
		Session s = Session.Viewer();
		GameCamera cam = GameCamera.The();
		// A 100 px drag to the right turns the view until forward points mostly toward -z.
		s.Do("drag 360 640 460 640", "wait 1");
		Assert.True(CameraForward().z < -0.5f);
		s.Do("wheel 5", "wait 1");
		// Large wheel turns hold the zoom at its limits, reached exactly at each end.
		Assert.Equal(GameCamera.MAX_CAMERA_ZOOM, cam.cameraZoom);
		s.Do("wheel -50", "wait 1");
		Assert.Equal(GameCamera.MIN_CAMERA_ZOOM, cam.cameraZoom);
		// The two touch commands move both fingers apart, from 100 px to 200 px. The second
		// command marks them Moved, untouch ends them, and the zoom drops below 2.
		s.Do("wheel 0.5", "wait 1", "touch 300 600 400 600", "touch 250 600 450 600", "untouch", "wait 1");
		Assert.True(cam.cameraZoom < 2f);
		Vector3 lookAt = cam.cameraLookAt_WS;
		// Moving with buttons 0 and 1 both held pans the look-at point along z. The three-step
		// two-finger drag after it pans it along y.
		s.Do("move 360 640", "down 0", "down 1", "move 400 640", "move 440 640", "up 1", "up 0", "wait 1");
		Assert.True(cam.cameraLookAt_WS.z > lookAt.z + 1f);
		lookAt = cam.cameraLookAt_WS;
		s.Do("touch 300 600 400 600", "touch 300 640 400 640", "touch 300 680 400 680", "untouch", "wait 1");
		Assert.True(cam.cameraLookAt_WS.y > lookAt.y + 1f);
	}

	[Fact]
	public void OpenMapHoldsTheCameraStill()
	{
		Session s = Session.Viewer();
		// With the map open, the wheel and the drag leave the camera at zoom 6, looking straight
		// down.
		s.Do(MAP, "wait 2", "wheel 5", "drag 700 200 700 400", "wait 1");
		Assert.Equal(6f, GameCamera.The().cameraZoom);
		Near(new Vector3(0, -1, 0), CameraForward());
	}

	[Fact]
	public void CameraGlidesToAForcedViewAndSnaps()
	{
		GameCamera cam = new GameCamera();
		cam.UpdateMotion(0.02f);
		// A new camera starts at zoom 400 and forces zoom 6. Each step keeps 0.9 of the old value
		// and takes 0.1 of the target, so the first step gives 360.6.
		Assert.Equal(0.9f * 400f + 0.1f * 6f, cam.cameraZoom, 3);
		for (int i = 0; i < 300; i++)
			cam.UpdateMotion(0.02f);
		// Three hundred steps of 0.02, six seconds in all, end every glide. The values then snap
		// exactly to their targets.
		Assert.False(cam.forcingZoom || cam.forcingRot || cam.forcingLookAt);
		Assert.Equal(6f, cam.cameraZoom);
		Assert.Equal(0f, Quaternion.Angle(cam.cameraRotation, cam.forceRotation));
		cam.cameraZoom = 20f;
		Assert.Equal(1f, cam.GetCameraZoomNormalized());
	}

	[Fact]
	public void ViewButtonsTurnTheCameraAndLabelsFollowTheSelection()
	{
		Session s = Session.Viewer();
		// The left view button is at x 72. It turns the camera to face +x from the far -x side and
		// shows the LOWER label.
		string show = s.Do(TAB, "wait 1", "click 72 1121", "wait 2", "show");
		Assert.Contains("\"LOWER\"", show);
		Near(new Vector3(1, 0, 0), CameraForward());
		Assert.True(CameraPosition().x < -100f);
		show = s.Do("click 648 1121", "wait 2", "show");
		Near(new Vector3(0, -1, 0), CameraForward());
		// Picking tooth 30 replaces the labels with names of the tooth's surfaces.
		s.Do(MAP, "wait 1", "click 91 476", "wait 1");
		show = s.Do("show");
		foreach (string label in new string[] { "PALATAL", "BUCCAL", "MESIAL", "DISTAL", "OCCLUSAL" })
			Assert.Contains("\"" + label + "\"", show);
	}

	[Fact]
	public void ExplodeSliderLiftsTheEnamelAtItsSpeed()
	{
		Session s = Session.Viewer();
		s.Do(TAB, "wait 1", "move 600 1262", "down", "wait 0.2");
		// After 0.2 s of holding, the level is only around 0.3. It climbs toward the slider's
		// value at a limited speed instead of jumping there.
		Assert.InRange(game.explodeLevel, 0.25f, 0.35f);
		string scene = s.Do("wait 1", "up", "scene");
		// 600 of 720 is 0.833 of the bar; less the 0.125 border at each end, 0.944 of the way.
		Assert.Equal(0.944f, game.explodeLevel, 3);
		// Exploding lifts the enamel along y and leaves the dentine in place.
		Assert.Contains("object Models/Enamel_0 (0.00, 7.56, 0.00)", scene);
		Assert.Contains("object Models/Dentine_0 (0.00, 0.00, 0.00)", scene);
		// x 30 lies in the bar's left border, so holding there brings the level back to 0.
		s.Do("move 30 1262", "down", "wait 1", "up");
		Assert.Equal(0f, game.explodeLevel);
	}

	[Fact]
	public void SolidButtonSwitchesTheEnamelClearAndBack()
	{
		Session s = Session.Viewer();
		string scene = s.Do(CLEAR, "scene");
		// CLEAR fades only the enamel, to 0.35, and relabels its button OPAQUE. A second press
		// restores both.
		Assert.Contains("object Models/Enamel_0 (0.00, 0.00, 0.00) alpha 0.35", scene);
		Assert.Contains("object Models/Dentine_0 (0.00, 0.00, 0.00) alpha 1.00", scene);
		Assert.Contains("\"OPAQUE\"", s.Do("show"));
		scene = s.Do(CLEAR, "scene");
		Assert.Contains("object Models/Enamel_0 (0.00, 0.00, 0.00) alpha 1.00", scene);
		Assert.Contains("\"CLEAR\"", s.Do("show"));
	}

	[Fact]
	public void MapTapsPickAToothOrAGroupAndAllRestores()
	{
		Session s = Session.Viewer();
		// Tooth 30 is picked at (91, 476). Its title shows, only Enamel_30 stays active, and the
		// camera turns about that tooth.
		string show = s.Do(MAP, "wait 1", "click 91 476", "wait 1", "show");
		Assert.Contains("\"Maxillary Right Second Molar\"", show);
		Assert.Equal(1, Session.Count(s.Do("scene"), "object Models/Enamel_"));
		Assert.Contains("object Models/Enamel_30 ", s.Do("scene"));
		Near(new Vector3(15.352f, 0f, 25.195f), GameCamera.The().rotatePoint);
		// A tap at (424, 512) picks the group of 8 teeth. The tap at (634, 1241) brings all 32
		// back and closes the map, leaving mapRoot null.
		show = s.Do(MAP, "wait 1", "click 424 512", "wait 1", "show");
		Assert.Contains("\"Maxillary L Quadrant\"", show);
		Assert.Equal(8, Session.Count(s.Do("scene"), "object Models/Enamel_"));
		s.Do(MAP, "wait 1", "click 634 1241", "wait 1");
		Assert.Equal(32, Session.Count(s.Do("scene"), "object Models/Enamel_"));
		Assert.Null(game.mainScreen.theMap.mapRoot);
	}

	[Fact]
	public void MapHitsFindTheNearestToothAndTheRingBands()
	{
		Session.Viewer();
		MapOverlay map = game.mainScreen.theMap;
		// Hits are in map coordinates. A point near a tooth gives its index, and a point far from
		// every tooth gives -1.
		Assert.Equal(0, map.CheckMapHit(map.toothMapPositions[0]));
		Assert.Equal(30, map.CheckMapHit(map.toothMapPositions[30] + new Vector2(0.05f, 0f)));
		Assert.Equal(-1, map.CheckMapHit(new Vector2(0.9f, 0f)));
		Assert.False(map.CheckCentralAreaPresses(new Vector2(0f, 0.4f)));
		Assert.False(map.CheckCentralAreaPresses(new Vector2(0.2f, 0f)));
		// Each row is a point in hundredths of map units and the group it should pick. Two points
		// just outside the central area have already been checked to return false.
		int[][] hits = {
			new int[] { 0, 0, (int)Groups.COMPLETE_DENTITION },
			new int[] { 0, -50, (int)Groups.MAXILLARY_ANTERIORS },
			new int[] { 0, 50, (int)Groups.MANDIBULAR_ANTERIORS },
			new int[] { -25, -10, (int)Groups.MAXILLARY_RIGHT_POSTERIORS },
			new int[] { 25, 10, (int)Groups.MANDIBULAR_LEFT_POSTERIORS },
			new int[] { 10, -20, (int)Groups.MAXILLARY_LEFT },
			new int[] { -10, 20, (int)Groups.MANDIBULAR_RIGHT } };
		foreach (int[] h in hits)
		{
			Assert.True(map.CheckCentralAreaPresses(new Vector2(h[0] / 100f, h[1] / 100f)));
			// A group pick is stored as the negative of its group number in selectedTooth.
			Assert.Equal(-h[2], game.selectedTooth);
		}
	}

	[Fact]
	public void GroupsHoldTheirTeethAndTitles()
	{
		Session.Viewer();
		// Index 0 is unused. Groups 1 to 11 should hold 32, four groups of 8, four of 5 and two of
		// 6 teeth.
		int[] sizes = { 0, 32, 8, 8, 8, 8, 5, 5, 5, 5, 6, 6 };
		for (int g = 1; g <= 11; g++)
		{
			int n = 0;
			for (int i = 0; i < 32; i++)
				if (game.The.ToothInGroup(i, g))
					n++;
			Assert.Equal(sizes[g], n);
		}
		Assert.True(game.The.ToothInGroup(10, (int)Groups.MAXILLARY_ANTERIORS));
		Assert.True(game.The.ToothInGroup(19, (int)Groups.MANDIBULAR_RIGHT_POSTERIORS));
		Assert.Equal("Maxillary Left Canine", game.The.GetTitleForTooth(10));
		Assert.Equal("Mandibular Right Third Molar", game.The.GetTitleForTooth(23));
	}

	[Fact]
	public void DetailListWalksAreasTeethBackAndHome()
	{
		Session s = Session.Viewer();
		string show = s.Do(DETAIL, "wait 1", "show");
		Assert.Contains("\"Mandibular Right Posteriors\"", show);
		// Row 1 opens an area, which lists only its own teeth. Row 3 in that list picks tooth 14
		// and opens its topics.
		show = s.Do(Row(1), "wait 1", "show");
		Assert.Contains("\"Maxillary L Posterior\"", show);
		Assert.Contains("\"Maxillary Left Third Molar\"", show);
		Assert.DoesNotContain("\"Maxillary Left Canine\"", show);
		show = s.Do(Row(3), "wait 1", "show");
		Assert.Contains("\"Maxillary Left Second Molar\"", show);
		Assert.Equal(14, game.selectedTooth);
		Assert.Contains("\"Overview of this tooth\"", show);
		// BACK returns to the area's tooth list, and HOME returns to the top list of groups.
		show = s.Do(BACK, "wait 1", "show");
		Assert.Contains("\"Maxillary Left First Premolar\"", show);
		show = s.Do(HOME, "wait 1", "show");
		Assert.Contains("\"Complete Dentition\"", show);
		Assert.Contains("\"Maxillary Anteriors\"", show);
	}

	[Fact]
	public void BackFromAToothPickedOnTheMapSkipsTheToothList()
	{
		Session s = ToothThirtyListed();
		string show = s.Do(BACK, "wait 1", "show");
		// A tooth picked on the map has no tooth list behind it, so BACK lands at area level.
		Assert.Equal(HUD.TREE_LEVEL_AREA, game.mainScreen.theHUD.treeLevel);
		Assert.Contains("\"Mandibular Right Posteriors\"", show);
	}

	[Fact]
	public void TrialToothListsItsTopicsAndOtherTeethOfferTheUpgrade()
	{
		Session s = ToothThirtyListed();
		string show = s.Do("show");
		// Tooth 30 is a trial tooth. Its list holds topics plus an upgrade row, and row 3 of that
		// list prints the store link.
		Assert.Contains("\"Overview of roots\"", show);
		Assert.Contains("\"Crown\"", show);
		Assert.Contains("\"Upgrade To Full Version!\"", show);
		show = s.Do(Row(2), "wait 1", "show");
		Assert.Contains("\"Cusps\"", show);
		Assert.Contains("\"Dentine\"", show);
		Assert.DoesNotContain("\"Lingual fossa\"", show);
		Assert.DoesNotContain("\"Incisal edge\"", show);
		Assert.Contains("open url: market://", s.Do(Row(3)));

		s = Session.Viewer();
		// The first tooth of the first area is not a trial tooth. Its list offers the upgrade in
		// place of topics.
		show = s.Do(DETAIL, "wait 1", Row(0), "wait 1", Row(0), "wait 1", "show");
		Assert.Contains("\"Upgrade to the full version\"", show);
		Assert.DoesNotContain("\"Overview of this tooth\"", show);
		Assert.Contains("open url: market://", s.Do(Row(4)));
	}

	[Fact]
	public void FullVersionListsTopicsForEveryTooth()
	{
		Session.Viewer();
		Assert.False(game.ToothInTrial(game.The.teeth[0]));
		Assert.True(game.ToothInTrial(game.The.teeth[14]));
		// FREE_VERSION is static. It is set back in finally so that later tests still see the free
		// version.
		game.FREE_VERSION = false;
		try
		{
			Assert.True(game.ToothInTrial(game.The.teeth[0]));
			Session s = Session.Viewer();
			string show = s.Do(DETAIL, "wait 1", Row(0), "wait 1", Row(0), "wait 1", "show");
			Assert.Contains("\"Overview of this tooth\"", show);
			Assert.DoesNotContain("Upgrade", show);
		}
		finally
		{
			game.FREE_VERSION = true;
		}
	}

	[Fact]
	public void TopicShowsItsTextArrowsViewAndForce()
	{
		Session s = ToothThirtyListed();
		string show = s.Do(Row(2), "wait 1", Row(0), "wait 2", "show");
		// Opening the topic shows its text in the bottom panel, two arrow objects and a top-down
		// view, with the explode level reset.
		Assert.Contains("label dettext_1 (21.6, 1121.6, 450, 18) \"Raised points on the chewing surface of the crown.\"", show);
		Assert.Equal(2, Session.Count(s.Do("scene"), "object Models/Arrow "));
		Near(new Vector3(0, -1, 0), CameraForward());
		Assert.Equal(0f, game.explodeLevel);

		// Other topics set their own state. One explodes fully and places an arrow, and another
		// clears the enamel and switches the button to OPAQUE.
		string scene = s.Do(DETAIL, "wait 1", Row(1), "wait 2", "scene");
		Assert.Equal(1f, game.explodeLevel);
		Assert.Contains("object Models/Arrow (15.40, 11.50, 24.00)", scene);
		scene = s.Do(DETAIL, "wait 1", Row(2), "wait 2", "scene");
		Assert.Contains("object Models/Enamel_30 (0.00, 0.00, 0.00) alpha 0.35", scene);
		Assert.Equal(0f, game.explodeLevel);
		Assert.Contains("\"OPAQUE\"", s.Do("show"));

		s.Do(DETAIL, "wait 1", BACK, "wait 1", Row(3), "wait 1", Row(2), "wait 2");
		// The camera turns about tooth 30 again, at the same spot as after the map pick.
		Near(new Vector3(15.4f, 0f, 25.2f), GameCamera.The().rotatePoint);
	}

	[Fact]
	public void BottomPanelSlidesAndSwapsToTheTopicText()
	{
		Session s = ToothThirtyListed();
		Assert.Contains("label label (333, 1035.2, 54, 21.6) \"VIEWS\"", s.Do(TAB, "wait 1", "show"));
		// A click at y 1045 on the open tab slides it back down to y 1244.
		Assert.Contains("label label (333, 1244, 54, 21.6) \"VIEWS\"", s.Do("click 360 1045", "wait 1", "show"));
		string show = s.Do(Row(0), "wait 2", "show");
		Assert.DoesNotContain("VIEWS", show);
		// Opening a topic replaces the panel with the topic text, narrower here at 405 than the
		// 450 shown in the other topic test. A click at y 1080 closes it and brings the tab back.
		Assert.Contains("label dettext_1 (21.6, 1121.6, 405, 18)", show);
		show = s.Do("click 360 1080", "wait 2", "show");
		Assert.Contains("label label (333, 1244, 54, 21.6) \"VIEWS\"", show);
		Assert.DoesNotContain("dettext", show);
	}

	[Fact]
	public void HelpFadesInShowsThreePagesAndCloses()
	{
		Session s = Session.Viewer();
		// After 0.2 s the help root prints with an alpha starting "0.", so it is still fading in.
		Assert.Equal(1, Session.Count(s.Do(DETAIL, "wait 1", HELP, "wait 0.2", "scene"), "object helpRoot_0 .* alpha 0\\."));
		string show = s.Do("wait 1", "show");
		Assert.Contains("\"Drag to turn the teeth.", show);
		// Each click at y 984 moves to the next page. After the third page, the click closes help.
		Assert.Contains("\"DETAIL opens", s.Do("click 360 984", "wait 0.5", "show"));
		Assert.Contains("\"MAP picks", s.Do("click 360 984", "wait 0.5", "show"));
		show = s.Do("click 360 984", "wait 0.5", "show");
		Assert.DoesNotContain("NEXT", show);
		Assert.DoesNotContain("MAP picks", show);
	}

	[Fact]
	public void ScreenFadesInAtStartAndOutOnRequest()
	{
		Session s = Session.Viewer("wait 0.25");
		// These are substring checks. "alpha 0.7" or "alpha 0.4" match any printed value starting
		// that way.
		Assert.Contains("gui texture (0, 0, 720, 1280) BlankBlack alpha 0.7", s.Do("show"));
		Assert.DoesNotContain("BlankBlack", s.Do("wait 1", "show"));
		game.mainScreen.FadeOut(0.5f);
		Assert.Contains("BlankBlack alpha 0.4", s.Do("wait 0.25", "show"));
		Assert.Contains("BlankBlack alpha 1.00", s.Do("wait 1", "show"));
	}

	[Fact]
	public void SoundManagerFadesBackgroundsAndChangesVolume()
	{
		Session s = Session.Viewer();
		SoundManager sm = SoundManager.The();
		sm.BackgroundNames = new string[] { "Sounds/Welcome", "Sounds/ShopVoice" };
		// PlayBackground prints its play line at once. The volume then rises to 0.6, reaching 0.3
		// halfway through.
		Assert.Contains("audio: play Welcome volume 1.00 loop", Session.Printed(() => sm.PlayBackground(0, 1f, 0.6f, true)));
		s.Do("wait 0.5");
		Assert.Equal(0.3f, sm.PlayingBackground.volume, 1);
		s.Do("wait 0.6");
		Assert.Equal(0.6f, sm.PlayingBackground.volume);
		// Switching first fades the old track, which is still index 0 after 0.25 s. Only then does
		// the new track print its play line and fade in.
		sm.PlayBackground(1, 0.5f, 0.6f, true);
		s.Do("wait 0.25");
		Assert.Equal(0.3f, sm.PlayingBackground.volume, 1);
		Assert.Equal(0, sm.playingBackIdx);
		Assert.Contains("audio: play ShopVoice", s.Do("wait 0.3"));
		Assert.Equal(1, sm.playingBackIdx);
		s.Do("wait 1");
		Assert.Equal(0.3f, sm.PlayingBackground.volume, 1);
		s.Do("wait 1.2");
		Assert.Equal(0.6f, sm.PlayingBackground.volume);
		sm.ChangeVolume(0.2f, 1f);
		s.Do("wait 0.2");
		Assert.Equal(0.4f, sm.PlayingBackground.volume, 1);
		s.Do("wait 0.5");
		Assert.Equal(0.2f, sm.PlayingBackground.volume);
		// Asking for the playing track again before a switch's fade-out ends cancels the switch.
		sm.PlayBackground(0, 0.5f, 0.2f, true);
		s.Do("wait 0.25");
		sm.PlayBackground(1, 0.5f, 0.2f, true);
		Assert.DoesNotContain("audio: play", s.Do("wait 1"));
		Assert.Equal(1, sm.playingBackIdx);
		Assert.True(sm.PlayingBackground.volume > 0f);
	}

	[Fact]
	public void SoundManagerSharesEffectChannelsAndPlaysVoice()
	{
		Session s = Session.Viewer();
		SoundManager sm = SoundManager.The();
		string played = Session.Printed(() =>
		{
			for (int i = 0; i < 7; i++)
				sm.PlaySFX(SoundManager.SFX_POSITIVE0, 0.5f);
		});
		// Seven requests for the same effect play only six times.
		Assert.Equal(6, Session.Count(played, "play positive0"));
		Assert.Contains("play positive1", Session.Printed(() => sm.PlaySFX(SoundManager.SFX_POSITIVE1, 0.5f, true)));
		s.Do("wait 0.6");
		Assert.Contains("play SmallCollect", Session.Printed(() => sm.PlaySFX(SoundManager.SFX_SMALLCOLLECT, 0.5f)));
		Assert.Contains("audio: play Welcome volume 2.00", Session.Printed(() => sm.PlayVoice(SoundManager.PART_WELCOME)));
		// Both switches are static. They are set back in finally so that later tests still hear
		// sound.
		game.SOUND_OFF = true;
		game.COMENTRY_OFF = true;
		try
		{
			Assert.Equal("", Session.Printed(() => sm.PlaySFX(SoundManager.SFX_POSITIVE0, 0.5f, true)));
			Assert.Equal("", Session.Printed(() => sm.PlayVoice(SoundManager.PART_WELCOME)));
		}
		finally
		{
			game.SOUND_OFF = false;
			game.COMENTRY_OFF = false;
		}
	}
}
