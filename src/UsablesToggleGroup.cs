/*
 * Returns the assigned toggle group; if none was assigned, it falls back to the ToggleGroup on
 * this object and caches it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UsablesToggleGroup : MonoBehaviour
{
	[SerializeField] private ToggleGroup myToggleGroup;

	public ToggleGroup GetToggleGroup()
	{
		if (myToggleGroup == null)
		{
			myToggleGroup = GetComponent<ToggleGroup>();
		}
		return myToggleGroup;
	}
}
