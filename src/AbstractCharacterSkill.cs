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

    /// <summary>
    /// Falls back to the asset name when no id is set.
    /// </summary>
    public string SkillId => string.IsNullOrEmpty(skillId) ? name : skillId;

    public string SkillName => skillName;

    public float SkillBaseValue => skillBaseValue;

    public float SkillPerLevelValue => skillPerLevelValue;

    public abstract void EnableSkill(CharacterBehaviour character);

    public abstract void UpdateValues(CharacterBehaviour character);
}
