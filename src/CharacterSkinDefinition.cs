using UnityEngine;

/// <summary>
/// A survivor's look: sprite, name pools, its skill, and whether it is special, bought with a code
/// or selectable as start survivor.
/// </summary>
[CreateAssetMenu(menuName = "RA/Character Skin")]
public class CharacterSkinDefinition : ScriptableObject, IEncyclopediaEntry, IScriptableObjectGUID
{
    [SerializeField] private string id;
    [SerializeField] private string skinName;
    [SerializeField] private string description;
    [SerializeField] private Sprite characterSkin;
    [SerializeField] private AbstractCharacterSkill skill;
    [SerializeField] private bool isSpecialSkin;
    [SerializeField] private bool selectableForStart;
    [SerializeField] private string unlockCode;

    [Header("Names")]
    [SerializeField] private string[] firstNames = new string[0];
    [SerializeField] private string[] lastNames = new string[0];

    public string Id => id;

    public string GUID => id;

    /// <summary>
    /// Ignored, since the GUID always comes from the serialized id.
    /// </summary>
    public void __SetGUID(string guid)
    {
    }

    public Sprite CharacterSkin => characterSkin;

    public Sprite Icon => characterSkin;

    public string Name => Loca.Get(skinName);

    public string Description => Loca.Get(description);

    public AbstractCharacterSkill Skill => skill;

    public bool IsSpecialSkin => isSpecialSkin;

    public bool SelectableForStart => selectableForStart;

    /// <summary>
    /// Empty for skins that need no code.
    /// </summary>
    public string UnlockCode => unlockCode;

    public string GenerateFirstName()
    {
        return pick(firstNames);
    }

    public string GenerateLastName()
    {
        return pick(lastNames);
    }

    /// <summary>
    /// Drawn from the run's generator, so a run seed gives the same names again.
    /// </summary>
    private static string pick(string[] names)
    {
        if (names == null || names.Length == 0)
        {
            return string.Empty;
        }

        return names[RunStateFactory.Instance.RandomGeneratorForRun.Next(0, names.Length)];
    }
}
