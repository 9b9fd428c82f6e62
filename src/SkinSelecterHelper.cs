using System.Linq;

/// <summary>
/// Picks a random skin with no unlock code, preferring ones no run character already wears. When
/// onlySpecialSkin is set and a free special skin exists, only special ones are eligible. If no
/// free skin remains, any skin without an unlock code can be picked again.
/// </summary>
public static class SkinSelecterHelper
{
    public static CharacterSkinDefinition GetRandomFreeSkin(AbstractScriptableObjectList availableSkins, bool onlySpecialSkin)
    {
        var rng = RunStateFactory.Instance.RandomGeneratorForRun;
        var unlockedSkins = RunStateFactory.Instance.Characters.Select(t => t.Representation.Skin).ToList();
        var allSkins = availableSkins.Objects<CharacterSkinDefinition>().ToList();
        allSkins.RemoveAll(s => !string.IsNullOrEmpty(s.UnlockCode));
        var freeSkins = allSkins.Except(unlockedSkins).ToList();

        if (onlySpecialSkin)
        {
            if (freeSkins.Any(s => s.IsSpecialSkin))
            {
                freeSkins.RemoveAll(s => !s.IsSpecialSkin);
            }
        }

        if (freeSkins.Count == 0) {
            freeSkins = allSkins.ToList();
        }

        return freeSkins[rng.Next(0, freeSkins.Count)];
    }
}
