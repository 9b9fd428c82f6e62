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
            BuffPoison(survivor);
        }

        // The buffs: a zombie frozen by a freeze bomb or the gas tank shows the ice and takes more
        // damage while it lasts; the gas itself; the med station's toughness for the squad; the
        // healing strike's growing area; zombies spawned burning while the fire trail's upgrade is
        // equipped; and the poison a survivor can carry, off until something poisons it.
        private static GameObject BuffFreezeEffect()
        {
            if (freezeEffect != null)
            {
                return freezeEffect;
            }
            freezeEffect = EngineLoop.NewPrefab("Freeze Effect", typeof(SpriteRenderer), typeof(DestroyAfterDuration), typeof(FreezeEffect), typeof(AddBuffToStupidEnemy));
            freezeEffect.GetComponent<DestroyAfterDuration>().Set("duration", -1f).Set("scaleDown", false);
            freezeEffect.GetComponent<FreezeEffect>().Set("freezeSound", Sound("Freeze"));
            freezeEffect.GetComponent<AddBuffToStupidEnemy>().Set("buff", BuffType.VulnerabilitySum).Set("buffAmount", 0.5f).Set("destroyer", freezeEffect.GetComponent<DestroyAfterDuration>());
            return freezeEffect;
        }

        private static GameObject freezeEffect;

        private static SlowGas BuffSlowGas(GameObject holder)
        {
            return holder.AddComponent<SlowGas>().Set("gasAnimator", holder.AddComponent<Animator>()).Set("freezeDuration", 1f).Set("freezeEffect", BuffFreezeEffect()).Set("freezeSound", Sound("Freeze"));
        }

        private static GiveAllBuff BuffGiveAll(GameObject holder)
        {
            return holder.AddComponent<GiveAllBuff>().Set("buffs", new[] { new BuffStruct { type = BuffType.DamageResistance, amount = 0.25f } });
        }

        private static void BuffGrowingArea(MonoBehaviour area)
        {
            area.gameObject.AddComponent<GrowPulsingAreaOfEffect>().Set("areaOfEffect", area).Set("growDuration", 1f).Set("startValue", 0.5f).Set("endValue", 2f);
        }

        private static void BuffFireDamage(GameObject holder)
        {
            holder.AddComponent<FireDamageBuff>();
        }

        private static void BuffPoison(GameObject survivor)
        {
            var particles = new GameObject("Poison Particles");
            particles.transform.SetParent(survivor.transform, false);
            survivor.AddComponent<Poisonable>().Set("poisonParticleSystem", particles.AddComponent<ParticleSystem>()).enabled = false;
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
