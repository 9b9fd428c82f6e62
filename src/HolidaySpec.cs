/*
 * Serializable link from a HolidayObject to the GameObjects in objectsToActivateOnSpecial.
 */
using System;
using UnityEngine;

[Serializable]
public struct HolidaySpec
{
	public HolidayObject holiday;

	public GameObject[] objectsToActivateOnSpecial;
}
