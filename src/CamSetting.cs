/*
 * Serializable camera configuration: a target Transform, four edge bounds, zoom values and two pan
 * flags.
 */
using System;
using UnityEngine;

[Serializable]
public struct CamSetting
{
	public Transform cameraTarget;

	public float topBound;

	public float bottomBound;

	public float leftBound;

	public float rightBound;

	public float camZoom;

	public float maxZoomin;

	public float maxZoomout;

	public bool allowPanBefore;

	public bool allowPanAfter;
}
