/*
 * Map piece loot: on enable it shows the sprite for the current piece count; looting adds a piece,
 * flags an event choice for the run, and plays a special sound once enough pieces are collected,
 * otherwise the normal loot sound.
 */
using UnityEngine;
using UnityEngine.Events;

public class LootableMapPiece : AbstractCurrencyLoot {
    [SerializeField] private MapPieceManager mapPieceManager;
    [SerializeField] private SpriteRenderer mapPieceRenderer;
    [SerializeField] private VariableSound allMapPiecesFoundSound;

    protected override void onEnable() {
        base.onEnable();

        mapPieceRenderer.sprite = mapPieceManager.PieceRepresentations[mapPieceManager.CurrentPieces];
    }

    protected override void lootImpl() {
        mapPieceManager.AddPiece();
        RunStateFactory.Instance.HasEventChoice = true;
        if (mapPieceManager.HasEnoughPieces) {
            GameObjectSingleton<SoundSpawner>.Instance.PlaySound(allMapPiecesFoundSound);
        } else {
            PlayLootSound();
        }

        lootAnimation(true, null);
    }
}
