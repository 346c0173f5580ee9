using UnityEngine;
using Priralin;

/// <summary>
/// The start script: loads the UI definitions and data, makes the UI root, the teeth, the sound
/// manager and the main screen, and runs them each frame.
/// Teeth 0-7 are mandibular left, 8-15 maxillary left, 16-23 mandibular right and 24-31 maxillary
/// right; within a quadrant 0-2 are anterior (incisors, canine) and 3-7 posterior.
/// </summary>
public class game : MonoBehaviour
{
	public const int NUM_TEETH = 32;
	// The tooth open in the free version, and the sheet tooth it shares with its twin.
	public const int TRIAL_TOOTH = 30;
	public const float CLEAR_ALPHA = 0.35f;

	public static game The;
	public static MainScreen mainScreen;
	public static int selectedTooth = -(int)Groups.COMPLETE_DENTITION;
	public static float explodeLevel = 0.0f;
	public static bool FREE_VERSION = true;
	public static bool SOUND_OFF = false;
	public static bool MUSIC_OFF = false;
	public static bool COMENTRY_OFF = false;

	private static readonly string[] TOOTH_NAMES = {"Central Incisor", "Lateral Incisor", "Canine",
		"First Premolar", "Second Premolar", "First Molar", "Second Molar", "Third Molar"};

	public UIControl_Container ui;
	public Tooth[] teeth = new Tooth[NUM_TEETH];
	private bool[] dropped = new bool[NUM_TEETH];
	private bool solid = true;

	void Start()
	{
		The = this;
		explodeLevel = 0.0f;
		UISystem.Load("UI/Layout");
		new GameObject("UI").AddComponent<UISystemRoot>();
		ui = UISystem.CreateControl<UIControl_Container>("root");
		ui.Realign();
		UISpriteHelper.uiRoot = ui;

		ToothData.The();
		Spreadsheet geometry = new Spreadsheet("Data/TeethGeometry");
		for(int i = 0; i < NUM_TEETH; i++)
		{
			ToothInfo info = new ToothInfo();
			string page = "Tooth_" + i;
			info.centrePoint = ToothData.ReadVector(geometry, page, "Centre");
			info.upDirection = ToothData.ReadVector(geometry, page, "Up");
			info.sideDirection = ToothData.ReadVector(geometry, page, "Side");
			info.frontDirection = ToothData.ReadVector(geometry, page, "Front");
			teeth[i] = new Tooth(i, info);
		}

		SoundManager.The();
		mainScreen = new MainScreen();
		mainScreen.Init();
		SelectGroup((int)Groups.COMPLETE_DENTITION);
		GameCamera.The().LevelStartZoomIn();
	}

	void Update()
	{
		ui.Update();
		mainScreen.Update(Time.deltaTime);
		for(int i = 0; i < NUM_TEETH; i++)
		{
			teeth[i].Update(explodeLevel, dropped[i]);
		}
		SoundManager.The().UpdateSoundManager(Time.deltaTime);
	}

	void FixedUpdate()
	{
		GameCamera.The().FixedUpdate();
	}

	void OnGUI()
	{
		mainScreen.OnGUI();
	}

	/// <summary>
	/// The first touch, else the mouse, with y counted down from the top as the UI does.
	/// </summary>
	public static Vector2 GetMouseOrTouchPosition()
	{
		Vector2 p = Input.mousePosition;
		if(Input.touchCount > 0)
		{
			p = Input.GetTouch(0).position;
		}
		p.y = Screen.height - p.y;
		return p;
	}

	public static Vector2 GetMouseOrTouchPositionNormalised()
	{
		Vector2 p = GetMouseOrTouchPosition();
		return new Vector2(p.x / Screen.width, p.y / Screen.height);
	}

	public static Vector3 GetCentrePointFromTooth(int idx)
	{
		return The.teeth[idx].info.centrePoint;
	}

	public static Vector3 GetUpFromTooth(int idx)
	{
		return The.teeth[idx].info.upDirection;
	}

	public static Vector3 GetSideFromTooth(int idx)
	{
		return The.teeth[idx].info.sideDirection;
	}

	public static Vector3 GetFrontFromTooth(int idx)
	{
		return The.teeth[idx].info.frontDirection;
	}

	/// <summary>
	/// Camera angles (degrees) about the tooth's front, up and side axes, turned into the world
	/// direction they point the tooth's front direction to.
	/// </summary>
	public static Vector3 GetDirectionFromTooth(int idx, Vector3 euler)
	{
		Vector3 d = Quaternion.Euler(euler.x, euler.y, euler.z) * new Vector3(1f, 0f, 0f);
		return d.x * GetFrontFromTooth(idx) + d.y * GetUpFromTooth(idx) + d.z * GetSideFromTooth(idx);
	}

	/// <summary>
	/// A point in the space the tooth's meshes hang in, in world space.
	/// </summary>
	public static Vector3 GetPointFromTooth(int idx, Vector3 point)
	{
		return The.teeth[idx].dentineObject.GetRoot().transform.TransformPoint(point);
	}

	/// <summary>
	/// Every tooth in the full version; in the free version only the trial tooth and its sheet twin.
	/// </summary>
	public static bool ToothInTrial(Tooth tooth)
	{
		if(!FREE_VERSION)
		{
			return true;
		}
		int idx = System.Array.IndexOf(The.teeth, tooth);
		return idx == TRIAL_TOOTH || idx == TRIAL_TOOTH - ToothData.NUM_SHEET_TEETH;
	}

	public void SelectGroup(int grp)
	{
		mainScreen.theHUD.SetButtonsForGroup(grp);
		Vector3 centre = Vector3.zero;
		int num = 0;
		for(int i = 0; i < NUM_TEETH; i++)
		{
			dropped[i] = !ToothInGroup(i, grp);
			if(!dropped[i])
			{
				centre += GetCentrePointFromTooth(i);
				num++;
			}
		}
		mainScreen.theMap.LookAtPoint(centre / Mathf.Max(num, 1), mainScreen.theHUD.directionZoom);
	}

	public void DropOtherTeeth(int idx)
	{
		for(int i = 0; i < NUM_TEETH; i++)
		{
			dropped[i] = (i != idx);
		}
		mainScreen.theHUD.SetButtonsForTooth(idx);
	}

	public void UnDropTeeth()
	{
		for(int i = 0; i < NUM_TEETH; i++)
		{
			dropped[i] = false;
		}
	}

	/// <summary>
	/// Solid shows the enamel opaque; otherwise it is see-through.
	/// </summary>
	public void SetSolid(bool isSolid)
	{
		solid = isSolid;
		foreach(Tooth t in teeth)
		{
			Material m = t.enamelObject.gameObject.renderer.material;
			Color c = m.color;
			c.a = solid ? 1.0f : CLEAR_ALPHA;
			m.color = c;
		}
	}

	public bool SwitchSolid()
	{
		SetSolid(!solid);
		return solid;
	}

	public string GetTitleForTooth(int idx)
	{
		string arch = (idx / 8) % 2 == 1 ? "Maxillary " : "Mandibular ";
		string side = idx < 16 ? "Left " : "Right ";
		return arch + side + TOOTH_NAMES[idx % 8];
	}

	public bool ToothInGroup(int idx, int grp)
	{
		bool maxillary = (idx / 8) % 2 == 1;
		bool left = idx < 16;
		bool anterior = idx % 8 <= 2;
		switch((Groups)grp)
		{
		case Groups.COMPLETE_DENTITION:
			return true;
		case Groups.MAXILLARY_LEFT:
			return maxillary && left;
		case Groups.MAXILLARY_RIGHT:
			return maxillary && !left;
		case Groups.MANDIBULAR_LEFT:
			return !maxillary && left;
		case Groups.MANDIBULAR_RIGHT:
			return !maxillary && !left;
		case Groups.MAXILLARY_LEFT_POSTERIORS:
			return maxillary && left && !anterior;
		case Groups.MAXILLARY_RIGHT_POSTERIORS:
			return maxillary && !left && !anterior;
		case Groups.MANDIBULAR_LEFT_POSTERIORS:
			return !maxillary && left && !anterior;
		case Groups.MANDIBULAR_RIGHT_POSTERIORS:
			return !maxillary && !left && !anterior;
		case Groups.MAXILLARY_ANTERIORS:
			return maxillary && anterior;
		case Groups.MANDIBULAR_ANTERIORS:
			return !maxillary && anterior;
		}
		return false;
	}
}
