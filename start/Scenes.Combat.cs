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

        // What a survivor fights with: its body on the player layer, the weapon's muzzle with its
        // flash and light, the attack executer that fires the equipped weapon, the fight handler
        // that aims it at zombies in sight, and the short stop when a zombie hits it.
        private static void CombatSurvivor(GameObject survivor)
        {
            survivor.layer = CombatLayer("PlayerUnit");
            var enemies = (LayerMask)(1 << CombatLayer("EnemyUnit"));
            survivor.AddComponent<CircleCollider2D>().radius = 0.4f;
            survivor.AddComponent<AudioSource>();
            var muzzle = new GameObject("Muzzle", typeof(ParticleSystem));
            muzzle.transform.SetParent(survivor.transform, false);
            muzzle.transform.localPosition = new Vector3(0.3f, 0.2f, 0f);
            var light = new GameObject("Muzzle Light", typeof(Light2D), typeof(AnimateLightRadius));
            light.transform.SetParent(survivor.transform, false);
            survivor.AddComponent<AttackExecuter>()
                .Set("muzzleFlash", muzzle.GetComponent<ParticleSystem>())
                .Set("muzzleLight", light.GetComponent<AnimateLightRadius>());
            survivor.AddComponent<FightHandler>()
                .Set("sightCheckLayerMask", (LayerMask)(enemies | 1 << CombatLayer("Obstacles")))
                .Set("muzzleTransform", muzzle.transform);
            survivor.AddComponent<StopOnDamage>();
            survivor.AddComponent<FlashOnDamage>().Set("spriteRenderer", survivor.GetComponent<SpriteRenderer>());
            survivor.GetComponent<CharacterBehaviour>().Set("targetLayers", enemies);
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
