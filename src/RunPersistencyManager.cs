/*
 * Saves and restores the current run as one RunState under a single key, plus the data of optional
 * sub-persistency modules. Save copies difficulty, specialization, balances, map pieces, rocket
 * stage and threat into the RunState before writing it. Load reverses this and falls back to a
 * default run when no usable state exists; then it restores balances and runs each sub-module.
 * Daily mode and tutorial runs are never saved.
 */
using System.Linq;
using ES3Types;
using PS.SaveX;
using Sirenix.OdinInspector;
using UnityEngine;

public class RunPersistencyManager : ScriptableObject, ISubPersistencyModule
{
    private const string runStateKey = "runState";
    public AvailableCharacterSkins Skins
    {
        get { return _skins; }
        private set { _skins = value; }
    }

    [SerializeField]
    private AvailableCharacterSkins _skins;
    
    [SerializeField]
    private DifficultyList difficultyList;

    [SerializeField]
    private AbstractScriptableObjectList runSpecializationList;

    [SerializeField]
    private ScriptableObject[] subPersisterProviders;

    /// <summary>
    /// Saves whose version is below this value are wiped by checkDownwardsCompatibility before
    /// anything is read.
    /// </summary>
    [SerializeField]
    private int clearWhenBelowVersion;

    /// <summary>
    /// Built once from subPersisterProviders on first use; entries that do not implement
    /// ISubPersistencyModule are dropped.
    /// </summary>
    private ISubPersistencyModule[] subPersisters;
    
    [SerializeField]
    private MapPieceManager mapPieceManager;
    
    [SerializeField]
    private RocketManager rocketManager;
    
    public void Save(ES3File es3)
    {
        if (GameObjectSingleton<DailyModeController>.Instance.Active)
        {
            return;
        }
        if (GameObjectSingleton<TutorialManager>.Instance.Active)
        {
            return;
        }

        resolveSubPersisters();
        var runState = RunStateFactory.Instance;
        // The run state is filled from the live singletons first, so the written copy reflects the
        // current game.
        injectDifficultyData(runState);
        injectSpecializationData(runState);
        injectGameBalanceData(runState);
        
        es3.Save(runStateKey, runState);
        if (subPersisters == null)
        {
            return;
        }
        foreach (var persister in subPersisters)
        {
            persister.Save(es3);
        }
    }

    private void injectSpecializationData(RunState runState)
    {
        runState.SetRunSpecialization(GameObjectSingleton<RunSpecializationSelection>.Instance.CurrentRunSpecialization);
    }

    public void Load(ES3File es3, float loadedVersion, float currentVersion)
    {
        resolveSubPersisters();
        // Runs before the key check, so an outdated save loses its run key and falls through to
        // setupDefault.
        checkDownwardsCompatibility(es3, loadedVersion);
        
        if (es3.KeyExists(runStateKey))
        {
            var loadedState = es3.Load<RunState>(runStateKey);
            // Fails if any character lacks Representation or Stats, and then the whole loaded
            // state is discarded for a default one.
            var canLoadState = resolveCharacterReferences(loadedState);
            if (canLoadState)
            {
                // Random generator states are restored from the loaded state before it becomes the
                // RunStateFactory instance.
                reinitializeRandomGenerator(loadedState);
                restoreDifficulty(loadedState);
                restoreRunSpecialization(loadedState);
                RunStateFactory.InjectInstance(loadedState);
            }
            else
            {
                setupDefault();
            }
        }
        else
        {
            setupDefault();
        }
        
        // Runs for loaded and default states alike; a default state carries the 10 food set in
        // setupDefault.
        restoreGameBalanceData(RunStateFactory.Instance);

        if (subPersisters == null)
        {
            return;
        }
        foreach (var persister in subPersisters)
        {
            persister.Load(es3, loadedVersion, currentVersion);
        }
    }

    private void setupDefault()
    {
        RunStateFactory.ResetInstance();
        if (GameObjectSingleton<DailyModeController>.Instance.Active)
        {
            // In daily mode the fresh state takes the day's seed instead of its own.
            RunStateFactory.Instance.__DebugChangeSeed(GameObjectSingleton<DailyModeController>.Instance.CurrentDailyModeInformation.seed);
        }
        
        RunStateFactory.Instance.FoodAmount = 10;
        RunStateFactory.Instance.DistributedFood = true;
    }

    private void checkDownwardsCompatibility(ES3File es3, float loadedVersion)
    {
        if (loadedVersion < clearWhenBelowVersion)
        {
            Clear(es3);
        }
    }

    private void restoreRunSpecialization(RunState loadedState)
    {
        // Null when no specialization has the saved id; that null is passed on as is.
        var spec = runSpecializationList.Objects<RunSpecialization>().FirstOrDefault(r => r.SpecializationId == loadedState.SpecializationId);

        GameObjectSingleton<RunSpecializationSelection>.Instance.ChangeSpecilization(spec);
    }

    public void Clear(ES3File es3)
    {
        // Only sub-persisters that are already resolved get cleared. IsThereRunToContinue does not
        // resolve them, so a clear from there may remove only the run key.
        es3.DeleteKey(runStateKey);

        if (subPersisters == null)
        {
            return;
        }
        foreach (var persister in subPersisters)
        {
            persister.Clear(es3);
        }
    }

    public void InitializeSkinLookup(AvailableCharacterSkins skins)
    {
        Skins = skins;
    }

    private void resolveSubPersisters()
    {
        if (subPersisters == null && subPersisterProviders != null)
        {
            subPersisters = subPersisterProviders.Select(s => s as ISubPersistencyModule)
                .Where(s => s != null)
                .ToArray();
        }
    }

    public bool IsThereRunToContinue()
    {
        var saveGameFile = SaveFactory.SaveFile as ES3SaveFile;
        var es3 = saveGameFile.ES;
        // May delete the run key of an outdated save, in which case this returns false.
        checkDownwardsCompatibility(es3, SaveGameManager.CurrentSaveFileVersion(es3));
        return es3.KeyExists(runStateKey);
    }

    private void injectGameBalanceData(RunState runState)
    {
        runState.FoundMapPieces = mapPieceManager.CurrentPieces;
        runState.RocketStage = rocketManager.RocketStage;
        
        // Balances are narrowed to int with a cast.
        runState.Parts = (int)GameBalance.Instance.PartsBalance.Amount;
        runState.FoodAmount = (int)GameBalance.Instance.FoodBalance.Amount;
        runState.Tools = (int)GameBalance.Instance.ToolBalance.Amount;
        
        // The threat manager is optional; without it, the threat level is neither saved nor
        // restored.
        if (GameObjectSingleton<ZombieThreatManager>.Instance != null)
        {
            runState.ThreatLevel = GameObjectSingleton<ZombieThreatManager>.Instance.ZombieThreatLevel;
        }
    }

    private void restoreGameBalanceData(RunState loadedState)
    {
        // Each balance is zeroed by adding its negative, then set by adding the saved value: 35
        // current and 20 saved gives 35 - 35 + 20 = 20.
        GameBalance.Instance.PartsBalance.AddAmount(-GameBalance.Instance.PartsBalance.Amount);
        GameBalance.Instance.PartsBalance.AddAmount(loadedState.Parts);
        
        GameBalance.Instance.FoodBalance.AddAmount(-GameBalance.Instance.FoodBalance.Amount);
        GameBalance.Instance.FoodBalance.AddAmount(loadedState.FoodAmount);
        
        GameBalance.Instance.ToolBalance.AddAmount(-GameBalance.Instance.ToolBalance.Amount);
        GameBalance.Instance.ToolBalance.AddAmount(loadedState.Tools);
        
        var threatManager = GameObjectSingleton<ZombieThreatManager>.Instance;
        if (threatManager != null)
        {
            threatManager.ZombieThreatLevel = loadedState.ThreatLevel;
        }

        mapPieceManager.CurrentPieces = loadedState.FoundMapPieces;
        rocketManager.RocketStage = loadedState.RocketStage;
    }
    
    private void injectDifficultyData(RunState runState)
    {
        runState.SetDifficulty(GameObjectSingleton<DifficultySelectionState>.Instance.CurrentDifficulty);
    }

    private void restoreDifficulty(RunState loadedState)
    {
        var difficulties = difficultyList.Objects<Difficulty>();
        // Null when no difficulty matches the saved id.
        var difficulty = difficulties.FirstOrDefault(d => d.DifficultyId == loadedState.DifficultyId);
        GameObjectSingleton<DifficultySelectionState>.Instance.ChangeDifficulty(difficulty);
    }

    private void reinitializeRandomGenerator(RunState loadedState)
    {
        loadedState.PropagateRandomGenStates();
    }

    private bool resolveCharacterReferences(RunState state)
    {
        var characters = state.Characters;
        // An empty array passes, since Any finds nothing.
        if (characters == null || characters.Any(c => c.Representation == null || c.Stats == null))
        {
            return false;
        }
        
        ResolveCharacterSkins(characters);
        return true;
    }
    
    public void ResolveCharacterSkins(Character[] characters)
    {
        var skinDefinitions = Skins.Objects<CharacterSkinDefinition>();

        foreach (var character in characters)
        {
            var representation = character.Representation;
            // Falls back to the first non-special skin when the saved id is unknown; the result is
            // still null if every skin is special.
            var characterSkin = skinDefinitions.FirstOrDefault(s => s.Id == representation.SkinId);
            if (characterSkin == null)
            {
                characterSkin = skinDefinitions.FirstOrDefault(s => !s.IsSpecialSkin);
            }
            representation.LoadSkin(characterSkin);
        }
    }
}
