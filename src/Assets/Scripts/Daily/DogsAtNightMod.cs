/*
 * Sets useNightAtDay on the spawner chosen below while the modifier is active, and clears it again
 * when the modifier is disabled.
 */
using System.Linq;

namespace Assets.Scripts.Daily
{
    public class DogsAtNightMod : AbstractDailyGameModifier
    {
        private ProgressBasedZombieSpawner normalZombieSpawner;
        
        public override void ActivateModifier()
        {
            // Picks the first ProgressBasedZombieSpawner whose GameObject name contains "Normal";
            // if there is none, nothing changes.
            normalZombieSpawner = FindObjectsOfType<ProgressBasedZombieSpawner>()
                .FirstOrDefault(s => s.gameObject.name.Contains("Normal"));
            if (this.normalZombieSpawner != null)
                this.normalZombieSpawner.useNightAtDay = true;
        }

        public override void DisableModifier()
        {
            if (this.normalZombieSpawner != null)
                this.normalZombieSpawner.useNightAtDay = false;
        }
    }
}
