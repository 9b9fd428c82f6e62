/*
 * Serializable scope unit: Days (0) or Seconds (1).
 */
using System;

[Serializable]
public enum ScopeType
{
	Days,
	Seconds
}
