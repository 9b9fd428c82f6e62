/*
 * Serializable key and int value pair for run rating stats.
 */
using System;

[Serializable]
public struct RunRatingStatEntry
{
	public string key;

	public int value;
}
