using System;
using UnityEngine;

/// <summary>
/// Counts the map pieces found in a run as an asset shared by the base, the map and the save;
/// with PiecesNeeded pieces the final mission is offered.
/// </summary>
[CreateAssetMenu(menuName = "RA/Map Piece Manager")]
public class MapPieceManager : ScriptableObject
{
    [SerializeField] private int piecesNeeded = 4;
    [SerializeField] private Sprite[] pieceRepresentations = new Sprite[0];

    private int currentPieces;

    public event Action<int> OnPiecesUpdated;

    public int PiecesNeeded => piecesNeeded;

    public Sprite[] PieceRepresentations => pieceRepresentations;

    public int CurrentPieces
    {
        get => currentPieces;
        set
        {
            currentPieces = Mathf.Max(0, value);
            OnPiecesUpdated?.Invoke(currentPieces);
        }
    }

    public bool HasEnoughPieces => currentPieces >= piecesNeeded;

    public void AddPiece()
    {
        CurrentPieces = currentPieces + 1;
    }
}
