/*
 * Tracks a character's level, badge level and skill. Start gathers the character's stats, copies
 * the stored level into the badge and activates the skin's skill, or a seeded fallback skill.
 * RewardXP scales incoming experience and levels up once the threshold is reached. A level-up
 * raises stats below the cap or over-level at the cap. Its effect plays sound and particles, then
 * pushes and damages nearby StupidEnemy instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using RoboRyanTron.SearchableEnum;
using Sirenix.OdinInspector;
using UnityEngine;

public class CharacterRank : MonoBehaviour, IBadgeLevel {
    public static int maxLevel = 19;
    [SerializeField] private RunSpecializationSignatureFilter skinLookup;
    private CharacterBehaviour character;
    private CharacterStats characterStats;

    private int _badgeLvl;
    /// <summary>
    /// Static buffer shared by every instance; OverlapCircle refills it on each level-up, and only
    /// the first returned count of entries is read.
    /// </summary>
    private static readonly List<Collider2D> colliderCache = new();
    [SerializeField] private int levelUPEndDamage = 20;
    [SerializeField] private int levelUpInitialDamage = 10;
    [SerializeField] private int levelUpPushRange = 3;
    [SerializeField] private VariableSound levelUpSound;
    [SerializeField] private LayerMask mask;

    private Transform myCharTransform;
    [SerializeField] private ParticleSystem particle;
    [SerializeField] private float pushforce = 2f;
    [SerializeField] private float xpMultiplier = 1f;
    private ContactFilter2D contactFilter2D = new ContactFilter2D().NoFilter();

    public float XpMultiplier {
        get => xpMultiplier;
        set => xpMultiplier = value;
    }

    public AbstractCharacterSkill CurrentCharacterSkill { get; set; }

    public int BadgeLvl {
        get => _badgeLvl;
        private set {
            _badgeLvl = value;
            BadgeLevelChanged?.Invoke();
        }
    }

    public event Action BadgeLevelChanged;

    private void Start() {
        // Reset to zero before the references exist; applyCurrentCharacterState then overwrites it
        // with the stored level.
        BadgeLvl = 0;
        BadgeLevelChanged?.Invoke();
        character = GetComponentInParent<CharacterBehaviour>();
        characterStats = character.Character.Stats;
        myCharTransform = character.GetComponentInChildren<Collider2D>().transform;
        applyCurrentCharacterState();
        // The layer mask is applied here, so overlap queries made before Start use the unfiltered
        // contact filter.
        contactFilter2D.SetLayerMask(mask);
    }

    public static bool CanCharacterBeUpgraded(CharacterBehaviour character) {
        return true;
    }

    private void applyCurrentCharacterState() {
        BadgeLvl = characterStats.Level;
        var skin = character.Character.Representation.Skin;
        var skill = skin.Skill;
        if (skill == null) {
            // Seeding with the run seed plus the skin id hash makes the same skin in the same run
            // always draw the same fallback skill.
            var rng = new RandomNumberGeneration.Random(RunStateFactory.Instance.RandomGeneratorForRun.Seed + skin.Id.GetHashCode());
            var randomSkins = skinLookup.Objects<CharacterSkinDefinition>()
                .Where(t => t.IsSpecialSkin == false).ToArray();
            skill = randomSkins[rng.Next(0, randomSkins.Length)].Skill;
        }
        if (skill != null)
            activateSkill(skill);
    }

    public void RewardXP(int amount) {
        if (GameObjectSingleton<TutorialManager>.Instance.Active && GameObjectSingleton<TutorialManager>.Instance.currentState == TutorialState.BusBreakdown) {
            return;
        }
        // Gain is amount × xpMultiplier × (1 + buff sum), truncated: amount 10, multiplier 1.5,
        // buff 0.2 gives (int)18.0 = 18.
        characterStats.Experience += (int)((amount * xpMultiplier) * (1 + characterStats.BuffAccounting.ReadBuffSum(BuffEffect.ExperienceGainMultiplier)));
        // Reaching the threshold grants exactly one level per call and resets experience to 0, so
        // any surplus above the requirement is not carried over.
        if (characterStats.Experience < characterStats.RequiredExperienceForNextLevel) return;
        IncreaseLevel();
        characterStats.Experience = 0;
    }

    [Button]
    public void IncreaseLevel() {
        IncreaseLevelWithoutEffect();
        levelUpEffect();
    }

    /// <summary>
    /// Below maxLevel (19) the level and badge rise and the active skill recomputes its values, so
    /// CurrentCharacterSkill must already be set; at the cap only OverLevel grows.
    /// </summary>
    public void IncreaseLevelWithoutEffect() {
        if (characterStats.Level < maxLevel) {
            increaseStats();
            CurrentCharacterSkill.UpdateValues(character);
        } else
            increaseOverLevel();
    }

    private void activateSkill(AbstractCharacterSkill skill) {
        CurrentCharacterSkill = skill;
        skill.EnableSkill(character);
        // Records the skill id on the stats so it persists with the character.
        characterStats.MaxLevelSkillId = skill.SkillId;
    }

    public void levelUpEffect() {
        GameObjectSingleton<SoundSpawner>.Instance.PlaySound(levelUpSound, transform.position);
        particle.Play();
        LevelUpWorldSpaceFeedback.Instance.ShowEmission(character.transform.position);
        // Only colliders inside levelUpPushRange that pass the layer mask are returned; non-enemy
        // hits are skipped below.
        var cnt = Physics2D.OverlapCircle(myCharTransform.position, levelUpPushRange, contactFilter2D, colliderCache);
        for (var i = 0; i < cnt; i++) {
            if (!colliderCache[i].TryGetComponent<StupidEnemy>(out StupidEnemy sEnemy)) continue;
            var trans = sEnemy.transform;
            var enemyPos = trans.position;
            var direction = enemyPos - myCharTransform.position;
            // Pushes the enemy straight away from the character: an enemy at (1,0) with the
            // character at the origin and pushforce 2 targets (3,0), then snaps to the nearest
            // pathfinding position.
            var tweenTarget = enemyPos + direction.normalized * pushforce;
            tweenTarget = PathfindingHelper.ClosestPosition(tweenTarget);
            // Damage lands twice: levelUpInitialDamage (10 by default) at once, and
            // levelUPEndDamage (20) when the 0.66 s move tween completes.
            sEnemy.DealDamage(new Damage { damage = levelUpInitialDamage });
            trans.DOMove(tweenTarget, 0.66f).OnComplete((() => {
                sEnemy.DealDamage(new Damage { damage = levelUPEndDamage });
            }));
        }
    }

    private void increaseStats() {
        BadgeLvl++;
        characterStats.Level++;
        BadgeLevelChanged?.Invoke();
    }
    
    private void increaseOverLevel() {
        characterStats.OverLevel++;
    }
}
