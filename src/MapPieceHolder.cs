using UnityEngine;

/// <summary>
/// The map in the base that shows the pieces found so far; one object a piece, shown once that
/// many pieces are held.
/// </summary>
public class MapPieceHolder : MonoBehaviour
{
    [SerializeField] private MapPieceManager mapPieceManager;
    [SerializeField] private GameObject[] pieces = new GameObject[0];
    [SerializeField] private GameObject completeRepresentation;

    private void OnEnable()
    {
        if (mapPieceManager != null)
        {
            mapPieceManager.OnPiecesUpdated += OnPiecesUpdated;
        }
        Refresh();
    }

    private void OnDisable()
    {
        if (mapPieceManager != null)
        {
            mapPieceManager.OnPiecesUpdated -= OnPiecesUpdated;
        }
    }

    private void OnPiecesUpdated(int pieces)
    {
        Refresh();
    }

    public void Refresh()
    {
        if (mapPieceManager == null)
        {
            return;
        }
        int held = mapPieceManager.CurrentPieces;
        for (int i = 0; i < pieces.Length; i++)
        {
            if (pieces[i] != null)
            {
                pieces[i].SetActive(i < held);
            }
        }
        if (completeRepresentation != null)
        {
            completeRepresentation.SetActive(mapPieceManager.HasEnoughPieces);
        }
    }
}
