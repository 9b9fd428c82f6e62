using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

namespace Start
{
    public static partial class Scenes
    {
        // Combat in the Game scene: bullets fly past the survivors (the project's collision
        // matrix), blood splatter, the camera shake of explosions and the pre-pooled blood pixels.
        static partial void GameCombat(GameObject camera, RectTransform canvas)
        {
            Physics2D.IgnoreLayerCollision(WeaponBulletLayer(), CombatLayer("PlayerUnit"));
            new GameObject("Splatter").AddComponent<MeshSplatterFactory>();
            new GameObject("Explosion Shake").AddComponent<ExplosionShakeManager>();
            camera.AddComponent<ProCamera2DShake>();
            new GameObject("Blood Pool").AddComponent<PrePoolBlood>().Set("count", 50).Set("pixelPrefab", ZombieGore().PixelExplosion.pixelPrefab);
        }

        // What a survivor shows when a zombie hits it: the short stop and the flash.
        private static void CombatSurvivor(GameObject survivor)
        {
            survivor.AddComponent<StopOnDamage>();
            survivor.AddComponent<FlashOnDamage>().Set("spriteRenderer", survivor.GetComponent<SpriteRenderer>());
        }

        // A bullet prefab: a small body on the bullet layer that flies until it hits.
        private static GameObject CombatBullet(string name)
        {
            var bullet = EngineLoop.NewPrefab(name, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Bullet));
            bullet.layer = WeaponBulletLayer();
            bullet.GetComponent<CircleCollider2D>().radius = 0.1f;
            return bullet;
        }

        // A layer of the project's settings, named on first use.
        private static int CombatLayer(string name)
        {
            if (LayerMask.NameToLayer(name) < 0)
            {
                LayerMask.SetLayerName(Enumerable.Range(8, 24).First(l => LayerMask.LayerToName(l) == ""), name);
            }
            return LayerMask.NameToLayer(name);
        }
    }
}
