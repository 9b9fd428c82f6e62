/*
 * One-time setup that adds and configures a death gore effect from the enemy type's gore preset,
 * when one exists and none is attached yet.
 */
using UnityEngine;

public class DeathGoreEnemySetup : MonoBehaviour {
    private void Awake() {
        setupDeathGore(GetComponent<IEnemy>());
        // Removes only this setup component once it has run; the enemy object stays.
        Destroy(this);
    }

    private void setupDeathGore(IEnemy enemy) {
        // Requires an IEnemy on the same object, since its TypeStats are read without a null check
        // on the enemy itself.
        if (GetComponent<DeathGoreEffect>() == null && enemy.TypeStats != null &&
            enemy.TypeStats.GorePreset != null) {
            var deathGore = gameObject.AddComponent<DeathGoreEffect>();
            deathGore.SpriteRenderer = GetComponentInChildren<SpriteRenderer>();
            deathGore.GorePreset = enemy.TypeStats.GorePreset;
        }
    }
}
