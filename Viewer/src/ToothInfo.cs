using UnityEngine;

 //data structure to hold info about each loaded tooth as a mesh
public class ToothInfo {//basically an empty object for shared data
    /// <summary>
    /// Only one vertex is stored, so distance checks against it are approximate.
    /// </summary>
    public Vector3 centrePoint;//used to hold one point in the mesh for distance checks
    public Vector3 upDirection;//could be used to point up
    public Vector3 sideDirection;
    public Vector3 frontDirection;
}
