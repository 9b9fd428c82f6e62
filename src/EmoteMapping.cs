/*
 * Serializable link from an Emote to one sprite and a sprite array.
 */
using System;
using UnityEngine;

[Serializable]
public struct EmoteMapping
{
	public Emote emoteKey;

	public Sprite sprite;

	public Sprite[] sprites;
}
