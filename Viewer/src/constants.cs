/*
 * Arrow point and direction data, where SetNumArrows replaces the array with that many empty
 * ArrowData entries.
 */
using UnityEngine;

public class ArrowData {
	public string name;
	public Vector3 thePoint;
	public Vector3 outDirection;
	public Vector3 camDirection;
}

public class ArrowInfo {
	public int numArrows;
	public ArrowData[] arrows;
	
	public void SetNumArrows(int num) {
		numArrows = num;
		arrows = new ArrowData[numArrows];
		for(int i = 0; i < numArrows; i++) {
			arrows[i] = new ArrowData();
		}
	}
}
