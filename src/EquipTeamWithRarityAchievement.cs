/*
 * Unlocks when at least minimumSurvivorsNeeded alive team members carry a weapon of targetRarity
 * while the GUI is in the Game state. Enabling subscribes to survivor spawning and GUI state
 * changes and evaluates at once. Each relevant event re-reads the alive team, subscribes to every
 * character's WeaponChanged and replays their current weapon slot. survivorsWithTargetRarity
 * tracks owners whose current weapon matches, and CheckAchievement compares its count with the
 * minimum.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class EquipTeamWithRarityAchievement : AbstractAchievement
{
    [SerializeField]
    private int minimumSurvivorsNeeded = 0;
    [SerializeField]
    private Rarity targetRarity = null;

    private List<CharacterBehaviour> charBevs = null;
    private List<Character> survivors = null;
    private List<Character> survivorsWithTargetRarity = new List<Character>();

    private SurvivorManager survivorManager = null;
    private GUIStateManager guiStateManager = null;
    protected override void OnEnable()
    {
        base.OnEnable();
        survivorManager = GameObjectSingleton<SurvivorManager>.Instance;
        survivorManager.FinishedSpawning += OnSurvivorsSpawned;

        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
        guiStateManager.OnStateChange += OnStateChange;

        // Evaluates the team already present, so survivors spawned before enabling are still
        // counted.
        OnSurvivorsSpawned(survivorManager.AliveSurvivorsInTeam);
    }


    protected override void OnDisable()
    {
        base.OnDisable();
        ForgetAllSurvivors();
        if (survivorManager!=null)
        {
            survivorManager.FinishedSpawning -= OnSurvivorsSpawned;
        }
        if (guiStateManager!=null)
        {
            guiStateManager.OnStateChange -= OnStateChange;
        }
    }

    private void OnSurvivorsSpawned(IEnumerable<CharacterBehaviour> spawnedCharacters)
    {
        OnStateChange(guiStateManager.CurrentState);
    }

    private void OnStateChange(GUIState state)
    {
        // Handlers from the previous survivor list are removed first, so repeated state changes
        // don't stack handlers on the same character.
        ForgetAllSurvivors();
        if (state == GUIState.Game)
        {
            survivorsWithTargetRarity.Clear();
            survivors = survivorManager.AliveSurvivorsInTeam.Select((t) => t.Character).ToList();
            foreach (Character character in survivors)
            {
                character.Stats.WeaponChanged += OnWeaponChanged;
                // Replaying the current slot counts weapons equipped before the subscription
                // existed.
                OnWeaponChanged(character.Stats.WeaponItemSlot);
            }
        }
    }

    private void ForgetAllSurvivors()
    {
        if(survivors == null) { return; }
        foreach (Character character in survivors)
        {
            if (character != null)
            {
                character.Stats.WeaponChanged -= OnWeaponChanged;
            }
        }
    }

    private void OnWeaponChanged(WeaponInstance weapon)
    {
        if (weapon == null) { return; }
        if(weapon.Character == null) { return; }
        Character owner = weapon.Character.Character;
        // Adding and removing by owner keeps one entry per character; e.g. swapping a matching
        // weapon for one of another rarity drops that character from the count.
        if (weapon.WeaponType.Rarity == targetRarity && !survivorsWithTargetRarity.Contains(owner))
        {
            survivorsWithTargetRarity.Add(owner);
        }
        else if(weapon.WeaponType.Rarity != targetRarity && survivorsWithTargetRarity.Contains(owner))
        {
            survivorsWithTargetRarity.Remove(owner);
        }
        CheckAchievement();
    }

    public override void CheckAchievement()
    {
        if (survivorsWithTargetRarity.Count >= minimumSurvivorsNeeded)
        {
            Unlocked = true;
        }
    }
}
