/*
 * Holds one public height value for other components to set or read.
 */
using UnityEngine;

public class BuildingHeightController : MonoBehaviour {

    public float BuildingHeight = 0;

}
