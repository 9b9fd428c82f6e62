/*
 * Serializable threshold that pairs a health percentage with a Color.
 */
using System;
using UnityEngine;

[Serializable]
public struct HealthColorThreshhold
{
	public float percentage;

	public Color color;
}
