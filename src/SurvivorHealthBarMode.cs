/*
 * Serializable health bar modes: compact, detailed or expandable, numbered 0 to 2.
 */
using System;

[Serializable]
public enum SurvivorHealthBarMode
{
	health_compact,
	health_detailed,
	health_expandable
}
