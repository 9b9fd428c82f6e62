/*
 * Counts kills per configured zombie-type group and unlocks once every group has reached its
 * target. OnZombieKilled matches each kill to the first requirement whose targetTypes contain the
 * enemy's TypeStats, then increments that requirement's count. The count is written through
 * RunRatingStatsFactory under a key built from IdSuffix, so progress persists across runs.
 * Requirements that reach TargetAmount are recorded once in completedRequirements, and
 * CheckAchievement compares that list's size with the number of requirements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class DefeatSpecificZombieAchievement : AbstractZombieKillAchievement
{
    [SerializeField]
    private ZombieKillRequirement[] requirements = null;

    private List<ZombieKillRequirement> completedRequirements = new List<ZombieKillRequirement>();

    protected override void OnZombieKilled(IDamagable damagable, IDamageDealer dealer)
    {
        MonoBehaviour monoBeh = damagable as MonoBehaviour;
        if (damagable == null)
        {
            return;
        }
        IEnemy zombie = monoBeh.GetComponent<IEnemy>();
        if (zombie == null)
        {
            return;
        }
        // Only the first matching requirement is credited, so a type listed in two requirements
        // advances only the earlier one.
        ZombieKillRequirement requirement = requirements.FirstOrDefault((t) =>
        {
            return t.IsValidType(zombie.TypeStats);
        });
        if (requirement == null) { return; }
        requirement.CurrentAmount += 1;
        if (requirement.SatisfiedRequirement && !completedRequirements.Contains(requirement))
        {
            completedRequirements.Add(requirement);
        }
        CheckAchievement();
    }

    public override void CheckAchievement()
    {
        if (completedRequirements.Count >= requirements.Length)
        {
            Unlocked = true;
        }
    }

    [Serializable]
    public class ZombieKillRequirement
    {
        public string IdSuffix = null;
        public ZombieType[] targetTypes = null;
        public bool IsValidType(ZombieType type)
        {
            return targetTypes.Contains(type);
        }

        /// <summary>
        /// -1 marks a value not yet loaded; the getter then reads the stored count, defaulting to
        /// 0.
        /// </summary>
        private int currentAmount = -1;

        public int CurrentAmount 
        {
            get
            {
                if (currentAmount == -1)
                {
                    currentAmount = RunRatingStatsFactory.Instance.LoadStat("killCountFor_"+IdSuffix, 0);
                }
                return currentAmount;
            } 
            set
            {
                currentAmount = value;
                RunRatingStatsFactory.Instance.SaveStat("killCountFor_"+IdSuffix, currentAmount);
            }
        }
        public bool SatisfiedRequirement { get { return CurrentAmount >= TargetAmount; } }

        public int TargetAmount = 1;

    }
}
