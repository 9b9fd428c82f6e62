/*
 * Gives every living team survivor and every enemy listed by the kill observer a permanent buff
 * that carries multiplier and is keyed to this modifier. Event handlers extend the buff to
 * survivors added and enemies spawned later. Disabling unsubscribes the handlers and removes the
 * buff from those still present.
 */
using UnityEngine;

namespace Assets.Scripts.Daily.Modifiers
{
    public class GlobalDamageMultiplier : AbstractDailyGameModifier
    {
        private SurvivorManager survivorManager;
        private EnemySpawnObserver spawnObserver;
        private KillObserver killObserver;
        
        [SerializeField] 
        private float multiplier;
        public override void ActivateModifier()
        {
            survivorManager = GameObjectSingleton<SurvivorManager>.Instance;
            this.survivorManager.SurvivorAdded += AddBuffToNewCharacter;
            
            spawnObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EnemySpawnObserver>();
            this.spawnObserver.SpawnedDamagable += AddBuffToEnemy;

            this.killObserver = GameObjectSingleton<KillObserver>.Instance;
            foreach (var e in killObserver.AllStupidEnemies)
                AddBuffToEnemy(e);
            
            foreach (var s in survivorManager.AliveSurvivorsInTeam)
                AddBuffToNewCharacter(s);
        }

        private void AddBuffToEnemy(IDamagable damagable)
        {
            // The pattern match already rules out a null reference. The extra != null check only
            // adds a destroyed-object test if StupidEnemy uses UnityEngine.Object's operator.
            if (damagable is StupidEnemy se && se != null)
                se.BuffAccounting.AddBuff(this, EffectBuffPriorities.Permanent, multiplier);
        }

        private void AddBuffToNewCharacter(CharacterBehaviour character)
            => character.BuffAccounting.AddBuff(this, EffectBuffPriorities.Permanent, multiplier);

        public override void DisableModifier()
        {
            // ReferenceEquals checks only the C# reference, so the handlers are removed even from
            // an object that has been destroyed. The buff removal below uses != null instead,
            // which for Unity objects skips destroyed ones.
            if (!ReferenceEquals(this.survivorManager, null))
                this.survivorManager.SurvivorAdded -= AddBuffToNewCharacter;

            if (!ReferenceEquals(this.spawnObserver, null))
                this.spawnObserver.SpawnedDamagable -= AddBuffToEnemy;
            
            if (this.survivorManager != null)
            {
                foreach (var s in survivorManager.AliveSurvivorsInTeam)
                    s.BuffAccounting.RemoveBuff(this, EffectBuffPriorities.Permanent);
            }

            if (this.killObserver != null)
            {
                foreach (var e in killObserver.AllStupidEnemies)
                    e.BuffAccounting.RemoveBuff(this, EffectBuffPriorities.Permanent);
            }
        }
    }
}
