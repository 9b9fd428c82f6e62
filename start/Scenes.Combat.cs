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
            var blood = new GameObject("Blood Pool");
            blood.AddComponent<PrePoolBlood>().Set("count", 50).Set("pixelPrefab", ZombieGore().PixelExplosion.pixelPrefab);
            blood.AddComponent<PixelBloodRecycling>();
        }

        // What a survivor shows when a zombie hits it: the short stop and the flash.
        private static void CombatSurvivor(GameObject survivor)
        {
            survivor.AddComponent<StopOnDamage>();
            survivor.AddComponent<FlashOnDamage>().Set("spriteRenderer", survivor.GetComponent<SpriteRenderer>());

            // A melee weapon's blade hits what it touches; the muzzle light follows the weapon's
            // setting; a bubble above the head fills while a long reload runs.
            var blade = survivor.transform.Find("Weapon Holder/Weapon").gameObject;
            blade.layer = survivor.layer;
            blade.transform.localScale = new Vector3(2.5f, 2.5f, 1f);
            blade.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            blade.AddComponent<SpriteRenderer>();
            blade.AddComponent<WeaponCollisionDamager>();
            var light = survivor.transform.Find("Muzzle Light");
            light.gameObject.AddComponent<MuzzleSettingChanger>()
                .Set("light", light.GetComponent<Light2D>())
                .Set("lightAnimator", light.GetComponent<AnimateLightRadius>());
            var bubble = UI("Reload Bubble", survivor.transform, new Vector2(20f, 20f));
            bubble.localPosition = new Vector3(0f, 1.3f, 0f);
            bubble.gameObject.AddComponent<Canvas>();
            bubble.gameObject.AddComponent<CanvasGroup>();
            bubble.gameObject.AddComponent<ReloadingInfoBubble>()
                .Set("tweenSetting", PanelTween(0.2f, 0.2f))
                .Set("fillImage", UI("Fill", bubble, new Vector2(20f, 20f)).gameObject.AddComponent<UnityEngine.UI.Image>())
                .Set("minimumReloadTime", 1f)
                .Set("minimumDisplayTime", 0.5f)
                .Set("closeDelay", 0.2f);
            BuffPoison(survivor);
        }

        // The special weapons' projectiles: a crossbow bolt that sticks in what it hits and sets
        // off the crossbow upgrades' effects, a flame that burns all it passes, an ice shard that
        // stops a zombie, and an anti-matter orb whose field pulls zombies in, then explodes.
        private static GameObject CombatCrossbowBolt()
        {
            var bolt = CombatBullet<CrossbowBullet>("Crossbow Bolt", false);
            var sprite = new GameObject("Bolt Sprite", typeof(SpriteRenderer), typeof(Evrivik.PerspectiveSortOrder));
            sprite.transform.SetParent(bolt.transform, false);
            GameObject Effect(string name, DamageType type) => CombatArea(name, type, 1.5f, 2f);
            return bolt.GetComponent<CrossbowBullet>()
                .Set("rotationTransform", sprite.transform)
                .Set("myPso", sprite.GetComponent<Evrivik.PerspectiveSortOrder>())
                .Set("firePrefab", Effect("Bolt Fire", DamageType.Fire))
                .Set("lightningPrefab", Effect("Bolt Lightning", DamageType.Lightning))
                .Set("gasPrefab", Effect("Bolt Gas", DamageType.Poison))
                .Set("freezePrefab", Effect("Bolt Frost", DamageType.Ice)).gameObject;
        }

        private static GameObject CombatFlame()
        {
            return CombatBullet<FlamethrowerEffect>("Flame", true).GetComponent<FlamethrowerEffect>().Set("mask", CombatEnemies()).gameObject;
        }

        private static GameObject CombatIceShard()
        {
            return CombatBullet<IceBullet>("Ice Shard", true).GetComponent<IceBullet>()
                .Set("freezeDuration", 2f).Set("freezeEffect", CombatFrost()).Set("mask", CombatEnemies()).gameObject;
        }

        private static GameObject CombatAntiMatterOrb()
        {
            var blast = EngineLoop.NewPrefab("Anti Matter Blast", typeof(Explodable));
            blast.GetComponent<Explodable>().Set("targetLayers", CombatEnemies());
            var field = EngineLoop.NewPrefab("Anti Matter Field", typeof(SpriteRenderer), typeof(_2dxFX_DesintegrationFX), typeof(AntiMatter));
            field.GetComponent<AntiMatter>()
                .Set("effectLayerMask", CombatEnemies()).Set("effectInterval", 0.25f).Set("effectRadius", 3f)
                .Set("antiMatterExplosion", blast).Set("damageRadius", 1.5f).Set("effect", field.GetComponent<_2dxFX_DesintegrationFX>())
                .Set("duration", 2f).Set("explosionRadius", 2.5f).Set("pullForce", 1f);
            return CombatBullet<AntiMatterBullet>("Anti Matter Orb", true).GetComponent<AntiMatterBullet>().Set("prefab", field).Set("mask", CombatEnemies()).gameObject;
        }

        // The heal drone's shot: it lands on the survivor the drone chose and heals it.
        public static GameObject CombatHealingBullet()
        {
            var trail = EngineLoop.NewPrefab("Heal Trail", typeof(TrailRenderer));
            // It flies on the default layer: bullets pass through survivors, this one must meet its own.
            var bullet = CombatBullet<HealingBullet>("Healing Bullet", false);
            bullet.layer = 0;
            return bullet.GetComponent<HealingBullet>().Set("trailPrefab", trail.transform).gameObject;
        }

        // What the weapon mods spawn: a blast where a hit lands, a fire patch burning at a share of
        // the weapon's damage, a trail of fire behind each bullet, a shockwave pushing zombies off,
        // and the frost of a freeze.
        private static GameObject CombatHitBlast()
        {
            var blast = EngineLoop.NewPrefab("Hit Blast", typeof(Explodable), typeof(ExplodingBullet));
            blast.GetComponent<Explodable>().Set("targetLayers", CombatEnemies());
            return blast;
        }

        private static GameObject CombatHitFire()
        {
            var fire = CombatArea("Hit Fire", DamageType.Fire, 1f, 2f);
            fire.AddComponent<ApplyWeaponDamage>().Set("weaponDamageMultiplier", 0.5f);
            return fire;
        }

        private static GameObject CombatFireTrail()
        {
            var fire = CombatArea("Fire Trail", DamageType.Fire, 0.5f, 1f);
            fire.AddComponent<DamageTypeProxy>().DamageType = DamageType.Fire;
            return fire;
        }

        private static GameObject CombatShockwave()
        {
            var wave = EngineLoop.NewPrefab("Shockwave", typeof(PushbackEffect), typeof(DestroyAfterDuration));
            wave.GetComponent<DestroyAfterDuration>().Set("duration", 1f);
            wave.GetComponent<PushbackEffect>().Set("range", 3f).Set("mask", CombatEnemies()).Set("pushForce", 2f).Set("damage", 3f)
                .Set("sound", Sound("Shockwave"));
            return wave;
        }

        private static GameObject CombatFrost()
        {
            return EngineLoop.NewPrefab("Frost", typeof(SpriteRenderer));
        }

        // What a weapon mod hands its survivor: a turret on the back that fires a shot at each
        // reload, spiked armor that hurts and pushes zombies that touch it, and a muzzle booster
        // that enlarges the melee slash.
        private static GameObject CombatReloadTurret()
        {
            var turret = EngineLoop.NewPrefab("Reload Turret", typeof(EventOnReload));
            var barrel = new GameObject("Barrel").AddComponent<BulletShooter>()
                .Set("bulletPrefab", CombatBullet("Turret Bullet")).Set("damage", 5).Set("lifeTime", 0.5f).Set("travelSpeed", 12f);
            barrel.transform.SetParent(turret.transform, false);
            var onReload = new UnityEngine.Events.UnityEvent();
            onReload.AddListener(barrel.Shoot);
            turret.GetComponent<EventOnReload>().OnReload = onReload;
            return turret;
        }

        private static GameObject CombatSpikedArmor()
        {
            var armor = EngineLoop.NewPrefab("Spiked Armor", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(KnockbackOnContact));
            armor.layer = CombatLayer("PlayerUnit");
            armor.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            armor.GetComponent<CircleCollider2D>().isTrigger = true;
            armor.GetComponent<CircleCollider2D>().radius = 0.7f;
            armor.GetComponent<KnockbackOnContact>().Set("knockbackForce", 1f).Set("baseDamage", 2).Set("perLevelDamage", 1);
            return armor;
        }

        private static GameObject CombatMuzzleBooster()
        {
            return EngineLoop.NewPrefab("Muzzle Booster", typeof(MuzzleFlashModifier)).GetComponent<MuzzleFlashModifier>().Set("multiplier", 3f).gameObject;
        }

        // A flame weapon's muzzle light: warm, wide and flickering.
        private static MuzzleSetting CombatFlameLight()
        {
            var setting = ScriptableObject.CreateInstance<MuzzleSetting>();
            setting.LightColor = new Color(1f, 0.6f, 0.2f);
            setting.InnerRadius = 0.5f;
            setting.OuterRadius = 3f;
            setting.InnerAngle = 360f;
            setting.OuterAngle = 360f;
            setting.Duration = 0.1f;
            return setting;
        }

        private static GameObject CombatArea(string name, DamageType type, float radius, float duration)
        {
            var area = EngineLoop.NewPrefab(name, typeof(ApplyDamageWhileActive), typeof(DestroyAfterDuration));
            area.GetComponent<DestroyAfterDuration>().Set("duration", duration);
            area.GetComponent<ApplyDamageWhileActive>().Set("effectLayerMask", CombatEnemies()).Set("effectInterval", 0.5f).Set("effectRadius", radius)
                .Set("damagePerSecond", 5f).Set("damageType", type);
            return area;
        }

        private static LayerMask CombatEnemies()
        {
            return 1 << CombatLayer("EnemyUnit");
        }

        private static GameObject CombatBullet<T>(string name, bool trigger) where T : AbstractBullet
        {
            var bullet = EngineLoop.NewPrefab(name, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(T));
            bullet.layer = WeaponBulletLayer();
            bullet.GetComponent<CircleCollider2D>().radius = 0.1f;
            bullet.GetComponent<CircleCollider2D>().isTrigger = trigger;
            return bullet;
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
            return CombatBullet<Bullet>(name, false);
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
