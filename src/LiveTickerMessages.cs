/*
 * Asset holding the list of ticker message strings, created from the editor's asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LiveTickerMessages", menuName = "LiveTicker/Messages", order = 1)]
public class LiveTickerMessages : ScriptableObject
{
    [SerializeField]
    private string[] messages;

    public string[] Messages => messages;
}
