/*
 * Serializable pair of a shop category name and its scroll position.
 */
using System;

[Serializable]
public struct ShopCategoryScrollPosition
{
	public string category;

	public float scrollPosition;
}
