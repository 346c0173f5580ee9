using UnityEngine;
using Priralin;

/// <summary>
/// The viewer's text data: the per-tooth sheet (Tooth_0 to Tooth_15, shared by both sides of the
/// mouth), the dental terms sheet (Info_N), and each sheet tooth's arrows, read from its Arrows,
/// Arrow_N, Arrow_N_Point, Arrow_N_Out and Arrow_N_Camera cells.
/// </summary>
public class ToothData
{
	public const int NUM_SHEET_TEETH = 16;

	private static ToothData instance;

	public Spreadsheet toothInfoSheet;
	public Spreadsheet dentalTermsSheet;
	public ArrowInfo[] arrowInf = new ArrowInfo[NUM_SHEET_TEETH];

	private ToothData()
	{
		toothInfoSheet = new Spreadsheet("Data/ToothInfo");
		dentalTermsSheet = new Spreadsheet("Data/DentalTerms");
		for(int i = 0; i < NUM_SHEET_TEETH; i++)
		{
			string page = "Tooth_" + i;
			arrowInf[i] = new ArrowInfo();
			arrowInf[i].SetNumArrows(toothInfoSheet.GetInt(page, "Arrows", 0));
			for(int a = 0; a < arrowInf[i].numArrows; a++)
			{
				string arrow = "Arrow_" + (a+1);
				ArrowData d = arrowInf[i].arrows[a];
				d.name = toothInfoSheet.GetString(page, arrow, string.Empty);
				d.thePoint = ReadVector(toothInfoSheet, page, arrow + "_Point");
				d.outDirection = ReadVector(toothInfoSheet, page, arrow + "_Out");
				d.camDirection = ReadVector(toothInfoSheet, page, arrow + "_Camera");
			}
		}
	}

	/// <summary>
	/// A cell holding "x,y,z"; zero when it is missing.
	/// </summary>
	public static Vector3 ReadVector(Spreadsheet sheet, string page, string key)
	{
		string[] p = sheet.GetString(page, key, "0,0,0").Split(',');
		System.Globalization.CultureInfo c = System.Globalization.CultureInfo.InvariantCulture;
		return new Vector3(float.Parse(p[0], c), float.Parse(p[1], c), float.Parse(p[2], c));
	}

	public static ToothData The()
	{
		if(instance == null)
		{
			instance = new ToothData();
		}
		return instance;
	}
}
