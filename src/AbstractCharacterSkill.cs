using UnityEngine;

/// <summary>
/// A survivor's rank skill: enabled once on the character and updated on every level-up.
/// Percentage skills read SkillBaseValue plus SkillPerLevelValue per level.
/// </summary>
public abstract class AbstractCharacterSkill : ScriptableObject
{
    [SerializeField] private string skillId;
    [SerializeField] private string skillName;
    [SerializeField] private float skillBaseValue;
    [SerializeField] private float skillPerLevelValue;
    [SerializeField] private string skillDescription;

    /// <summary>
    /// Falls back to the asset name when no id is set.
    /// </summary>
    public string SkillId => string.IsNullOrEmpty(skillId) ? name : skillId;

    public string SkillName => skillName;

    public float SkillBaseValue => skillBaseValue;

    public float SkillPerLevelValue => skillPerLevelValue;

    /// <summary>
    /// The skill's description with its value at the level filled in.
    /// </summary>
    public string GetDynamicDescription(int level)
    {
        return string.Format(Loca.Get(skillDescription), SkillBaseValue + SkillPerLevelValue * level);
    }

    /// <summary>
    /// How the value grows with the level, or nothing for a skill that does not grow.
    /// </summary>
    public string AddCalculation()
    {
        return SkillPerLevelValue == 0f ? string.Empty : string.Format(Loca.Get("survivor_skills/per_level"), SkillPerLevelValue);
    }

    public abstract void EnableSkill(CharacterBehaviour character);

    public abstract void UpdateValues(CharacterBehaviour character);
}
