/*
 * Serializable connection categories: house, road, anything or joined.
 */
using System;

[Serializable]
public enum ConnectionType
{
	House,
	Road,
	Anything,
	Joined
}
