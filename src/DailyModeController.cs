/*
 * Fetches the daily challenge (seed, start and version) as JSON from a web endpoint. It expands
 * the seed into a full DailyModeInformation: modifiers, items, powers, leader buffs, starting
 * skins and difficulty. Every pick uses a generator re-created from the day's seed and advanced by
 * a fixed offset, so a given seed always expands to the same daily. ModeInformationForDay turns
 * the daily blacklists and filter overrides on while drawing and then restores them with
 * DisableDailyMode. PrepareRunForDaily applies them again when a run starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using RogueArchitect.Save;

public class DailyModeController : GameObjectSingleton<DailyModeController>
{
	[SerializeField]
	private int clientVersionCodeSwitch = 3;

	[SerializeField]
	private string dailyInfoProviderSwitch = "https://daily-seed.example/default/dd-seed-switch";

	[SerializeField]
	private int clientVersionCode;

	[SerializeField]
	private string dailyInfoProvider;

	[SerializeField]
	private AbstractScriptableObjectList itemList;

	[SerializeField]
	private AbstractScriptableObjectList powerList;

	[SerializeField]
	private AbstractScriptableObjectList dailyModifierList;

	[SerializeField]
	private RunSpecializationSignatureFilter[] signatureFilters;

	[SerializeField]
	private AbstractScriptableObjectList skinList;

	[SerializeField]
	private LeaderBuffTier[] tieredLeaderBoosts;

	[SerializeField]
	private AbstractScriptableObjectList difficultyList;

	[SerializeField]
	private ScriptableObject[] unlockedFilters;

	[SerializeField]
	private BlackListFilter itemBlacklist;

	[SerializeField]
	private BlackListFilter powerBlacklist;

	[SerializeField]
	private BlackListFilter skinBlacklist;

	[SerializeField]
	private WeaponRarityFilter[] rarityFiltersToReset;

	[SerializeField]
	private TimeoutTimer connectionTimeout;

	private DailyModeInformation _currentDailyModeInformation;

	/// <summary>
	/// The running fetch coroutine. It is stopped before a new fetch starts, so an older request
	/// cannot call back later.
	/// </summary>
	private Coroutine currentRequest;

	private NetworkChecker networkChecker;

	public bool Active { get; private set; }

	public bool ScoreSubmissionAllowed { get; set; }

	public int ClientVersionCode
	{
		get
		{
			return clientVersionCode;
		}
	}

	public AbstractScriptableObjectList DailyModifierList
	{
		get
		{
			return dailyModifierList;
		}
	}

	public TimeoutTimer ConnectionTimeout
	{
		get
		{
			return connectionTimeout;
		}
	}

	/// <summary>
	/// Rebuilds the information for a chosen seed, keeping the current start and version.
	/// ModeInformationForDay ends by setting Active to false, so the setter then accepts the
	/// result. With no current information, null is stored.
	/// </summary>
	public void DebugForceDailySeed(int seed)
	{
		DailyModeInformation currentDailyModeInformation = CurrentDailyModeInformation;
		if (currentDailyModeInformation != null)
		{
			CurrentDailyModeInformation = ModeInformationForDay(seed, currentDailyModeInformation.started, currentDailyModeInformation.version);
		}
		else
		{
			CurrentDailyModeInformation = null;
		}
	}

	public DailyModeInformation CurrentDailyModeInformation
	{
		get
		{
			return _currentDailyModeInformation;
		}
		private set
		{
			// An assignment is dropped while information exists and Active is true, which keeps a
			// running daily fixed. The event fires only for non-null values.
			if (!(_currentDailyModeInformation != null && Active))
			{
				_currentDailyModeInformation = value;
				if (_currentDailyModeInformation != null)
				{
					this.DailyInformationReceived?.Invoke(_currentDailyModeInformation);
				}
			}
		}
	}

	public event Action<DailyModeInformation> DailyInformationReceived;

	/// <summary>
	/// Pulls once at startup, then again whenever the main menu loads or the network reconnects.
	/// </summary>
	private void Start()
	{
		TryPullInformation();
		SceneManager.sceneLoaded += OnSceneLoaded;
		networkChecker = GameObjectSingleton<NetworkChecker>.Instance;
		networkChecker.OnNetworkStatusChanged += OnNetworkStatusChanged;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if ((UnityEngine.Object)networkChecker != (UnityEngine.Object)null)
		{
			networkChecker.OnNetworkStatusChanged -= OnNetworkStatusChanged;
		}
	}

	private void OnNetworkStatusChanged(bool connectedToNetwork)
	{
		if (connectedToNetwork)
		{
			ForcePullInformation();
		}
	}

	/// <summary>
	/// Waits for NetworkChecker to report a connection. ForcePullInformation skips that wait.
	/// </summary>
	public void TryPullInformation()
	{
		GameObjectSingleton<NetworkChecker>.Instance.DoWithNetworkConnection(delegate
		{
			ForcePullInformation();
		}, null, false);
	}

	public void ForcePullInformation()
	{
		pullDailyModeInformation(delegate(DailyModeInformation d)
		{
			// A null result, from being offline or an HTTP error, clears the stored information
			// unless a daily is active and already has information.
			if (!(Active && CurrentDailyModeInformation != null))
			{
				CurrentDailyModeInformation = ((d != null) ? ModeInformationForDay(d.seed, d.started, d.version) : null);
			}
			if (d != null)
			{
				// Only a successful response cancels the timeout that pullDailyModeInformation
				// started.
				connectionTimeout.CancelTimeoutRoutine();
			}
		});
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (scene.name == "Main Menu")
		{
			// Returning to the menu leaves daily mode and resets the difficulty before the
			// refresh.
			DisableDailyMode();
			TryPullInformation();
		}
	}

	public DailyModeInformation ModeInformationForDay(int seed, string started, int version)
	{
		DailyModeInformation information = new DailyModeInformation
		{
			seed = seed,
			started = started,
			version = version,
			modSeedGenerator = new RandomNumberGeneration.Random(seed)
		};
		// Activates the daily blacklists and filter overrides so the draws below use them. It also
		// applies the current information's difficulty, if there is one.
		PrepareRunForDaily();
		setStatusOfBlacklists(status: true);
		SetIgnoreOnFilters(ignore: true);
		// Modifiers are drawn first because InstantModifyDaily may change the extra counts that
		// the item, power, skin and modifier draws read. Difficulty comes last because it counts
		// negative modifiers.
		information.DailyModifiers = modifiersForDay(information);
		information.Items = itemsForDay(information);
		information.Powers = powersForDay(information);
		information.LeaderBuffs = leaderBuffsForDay(information);
		information.StartSkins = skinsForDay(information);
		information.difficulty = difficultyForDay(information);
		// Restores the filters and blacklists and sets the difficulty back to easy, so building
		// information leaves Active false.
		DisableDailyMode();
		return information;
	}

	public void DisableDailyMode()
	{
		Active = false;
		SetIgnoreOnFilters(ignore: false);
		setStatusOfBlacklists(status: false);
		setIgnoreForRarityFilters(ignore: false);
		GameObjectSingleton<DifficultySelectionState>.Instance.ChangeDifficulty(difficultyList.Objects<Difficulty>().FirstOrDefault((Difficulty d) => d.DifficultyId == "easy"));
	}

	private void setIgnoreForRarityFilters(bool ignore)
	{
		foreach (WeaponRarityFilter weaponRarityFilter in rarityFiltersToReset)
		{
			weaponRarityFilter.IgnoreFilter = ignore;
		}
	}

	private void SetIgnoreOnFilters(bool ignore)
	{
		// Union merges both arrays without duplicates, and only entries that implement
		// IIgnorableFilter are changed.
		foreach (IIgnorableFilter ignorableFilter in signatureFilters.Union(unlockedFilters).OfType<IIgnorableFilter>().ToArray())
		{
			ignorableFilter.IgnoreFilter = ignore;
		}
	}

	public void PrepareRunForDaily()
	{
		Active = true;
		setStatusOfBlacklists(status: true);
		if (CurrentDailyModeInformation != null && (UnityEngine.Object)CurrentDailyModeInformation.difficulty != (UnityEngine.Object)null)
		{
			GameObjectSingleton<DifficultySelectionState>.Instance.ChangeDifficulty(CurrentDailyModeInformation.difficulty);
		}
		SetIgnoreOnFilters(ignore: true);
	}

	private void setStatusOfBlacklists(bool status)
	{
		// One chained assignment gives all three blacklists the same state.
		itemBlacklist.active = (powerBlacklist.active = (skinBlacklist.active = status));
	}

	/// <summary>
	/// Resets modifiers that need it, then draws 3 plus _internalGenerationMoreMods modifiers. Mods
	/// pulled in through Generates are added on top of that count. The draw stops early when no
	/// candidates remain.
	/// </summary>
	private IDailyModifier[] modifiersForDay(DailyModeInformation d)
	{
		foreach (IRunModifier item in dailyModifierList.Objects<IRunModifier>())
		{
			if (item.NeedsReset)
			{
				item.DisableModifier();
			}
		}
		int baseModCount = 3;
		HashSet<IDailyModifier> chosenMods = new HashSet<IDailyModifier>();
		HashSet<IDailyModifier> remainingPossibleMods = new HashSet<IDailyModifier>(dailyModifierList.Objects<IDailyModifier>());
		// The bound is re-read on every pass, so if a chosen mod raises
		// _internalGenerationMoreMods the loop runs longer.
		for (int j = 0; j < baseModCount + d._internalGenerationMoreMods; j++)
		{
			IDailyModifier dailyModifier;
			bool compatible;
			do
			{
				// Every retry uses the same offset, so only the shrinking candidate set changes
				// the pick. For example, after one rejection out of five candidates, the next draw
				// indexes into four.
				dailyModifier = thingForDay(remainingPossibleMods, d, 10000 + j);
				compatible = isModCompatibleWithChosenMods(dailyModifier, chosenMods);
				if (!compatible)
				{
					remainingPossibleMods.Remove(dailyModifier);
				}
			}
			while (dailyModifier != null && !compatible);
			if (dailyModifier == null)
			{
				break;
			}
			addNewMod(d, chosenMods, remainingPossibleMods, dailyModifier);
		}
		return chosenMods.ToArray();
	}

	private static bool isModCompatibleWithChosenMods(IDailyModifier newMod, HashSet<IDailyModifier> chosenMods)
	{
		if (newMod == null)
		{
			return true;
		}
		// When no mods have been chosen yet, All returns true. Only the new mod's Blacklist is
		// checked here. Blacklists of mods already chosen were removed from the candidates in
		// addNewMod.
		return chosenMods.All((IDailyModifier c) => !newMod.Blacklist.Contains(c));
	}

	private static void addNewMod(DailyModeInformation d, HashSet<IDailyModifier> chosenMods, HashSet<IDailyModifier> remainingPossibleMods, IDailyModifier newMod)
	{
		chosenMods.Add(newMod);
		remainingPossibleMods.Remove(newMod);
		// Each mod's seed comes from the shared modSeedGenerator in the order mods are added, so
		// the order of selection decides every mod's seed.
		newMod.GeneratedModSeed = d.modSeedGenerator.Next(0, int.MaxValue);
		if (newMod is IDailyGenerationModifier dailyGenerationModifier)
		{
			dailyGenerationModifier.InstantModifyDaily(d);
		}
		if (newMod.Blacklist != null)
		{
			foreach (IDailyModifier blacklisted in newMod.Blacklist)
			{
				remainingPossibleMods.Remove(blacklisted);
			}
		}
		if (newMod.Generates == null)
		{
			return;
		}
		// Generated mods skip the random draw and need only pass the compatibility check. They are
		// added recursively together with their own Generates.
		foreach (IDailyModifier dailyModifier in newMod.Generates)
		{
			if (isModCompatibleWithChosenMods(dailyModifier, chosenMods))
			{
				addNewMod(d, chosenMods, remainingPossibleMods, dailyModifier);
			}
		}
	}

	private Difficulty difficultyForDay(DailyModeInformation d)
	{
		List<Difficulty> difficulties = difficultyList.Objects<Difficulty>().ToList();
		int negativeModCount = d.DailyModifiers.Count((IDailyModifier m) => m.ModType == DailyModType.Negative);
		// With no negative modifiers "easy" is removed; with any negative modifier "hard" is
		// removed. The negativeModCount >= 2 branch is unreachable because negativeModCount >= 1
		// catches it first.
		if (negativeModCount == 0)
		{
			difficulties.RemoveAll((Difficulty di) => di.DifficultyId == "easy");
		}
		else if (negativeModCount >= 1)
		{
			difficulties.RemoveAll((Difficulty di) => di.DifficultyId == "hard");
		}
		else if (negativeModCount >= 2)
		{
			difficulties.RemoveAll((Difficulty di) => di.DifficultyId == "medium");
		}
		// Each difficulty is repeated ceil(50 / EnemyDMGMultiplier) times. A multiplier of 1 gives
		// 50 copies, 2 gives 25 and 0.5 gives 100, so difficulties with lower enemy damage are
		// likelier.
		IEnumerable<Difficulty> weightedDifficulties = from di in difficulties
			from _ in Enumerable.Repeat(di, Mathf.CeilToInt(1f / di.EnemyDMGMultiplier * 50f))
			select di;
		return thingForDay(weightedDifficulties, d, 0);
	}

	private BaseItemDefinition[] itemsForDay(DailyModeInformation d)
	{
		// Draw offsets keep the lists apart: items use 0 upward, powers 1000 upward, skins 2000
		// upward, leader buffs 2, and modifiers 10000 upward.
		int itemCount = 1 + d._internalGenerationMoreItems;
		return thingsForDay<BaseItemDefinition>(itemList, d, 0, itemCount);
	}

	private SpecialPowerDefinition[] powersForDay(DailyModeInformation d)
	{
		int powerCount = 1 + d._internalGenerationMorePowers;
		return thingsForDay<SpecialPowerDefinition>(powerList, d, 1000, powerCount);
	}

	private CharacterSkinDefinition[] skinsForDay(DailyModeInformation d)
	{
		int skinCount = 2 + d._internalGenerationMoreSurvivors;
		return thingsForDay<CharacterSkinDefinition>(skinList, d, 2000, skinCount, drawDuplicates: true);
	}

	private AbstractCharacterBoostEffect[] leaderBuffsForDay(DailyModeInformation d)
	{
		if (d == null)
		{
			return null;
		}
		List<AbstractCharacterBoostEffect> leaderBuffs = new List<AbstractCharacterBoostEffect>();
		RandomNumberGeneration.Random random = randomGenForRun(d, 2);
		// Draws one buff from each of the first four tiers with a single generator, so
		// tieredLeaderBoosts needs at least four entries.
		for (int i = 0; i < 4; i++)
		{
			LeaderBuffTier leaderBuffTier = tieredLeaderBoosts[i];
			AbstractCharacterBoostEffect leaderBuff = leaderBuffTier.availableLeaderBuffs[random.Next(0, leaderBuffTier.availableLeaderBuffs.Length)];
			leaderBuffs.Add(leaderBuff);
		}
		return leaderBuffs.ToArray();
	}

	private T thingForDay<T>(IScriptableObjectList db, DailyModeInformation d, int offset, IEnumerable<T> except = null) where T : class
	{
		if (d == null)
		{
			return null;
		}
		return thingForDay(db.Objects<T>(), d, offset, except);
	}

	private T thingForDay<T>(IEnumerable<T> db, DailyModeInformation d, int offset, IEnumerable<T> except = null) where T : class
	{
		if (d == null)
		{
			return null;
		}
		RandomNumberGeneration.Random random = randomGenForRun(d, offset);
		T[] candidates = db.ToArray();
		if (except != null)
		{
			// Except also drops duplicates within the candidates themselves, because LINQ Except
			// returns distinct elements.
			candidates = candidates.Except(except).ToArray();
		}
		int count = candidates.Length;
		if (count == 0)
		{
			return null;
		}
		return candidates[random.Next(0, count)];
	}

	private T[] thingsForDay<T>(IScriptableObjectList db, DailyModeInformation d, int randomOffset, int count, bool drawDuplicates = false) where T : class
	{
		List<T> picked = new List<T>();
		for (int i = 0; i < count; i++)
		{
			// Skins may repeat. For the other lists, earlier picks are excluded, and pick i uses
			// offset randomOffset + i.
			List<T> except = (drawDuplicates ? null : picked);
			T thing = thingForDay(db, d, randomOffset + i, except);
			if (thing == null)
			{
				// An exhausted list ends the draw, so the result can be shorter than count.
				break;
			}
			picked.Add(thing);
		}
		return picked.ToArray();
	}

	/// <summary>
	/// Replays offset NextDouble calls on a fresh generator seeded with d.seed. The cost grows with
	/// the offset, so each modifier draw replays more than ten thousand values.
	/// </summary>
	private RandomNumberGeneration.Random randomGenForRun(DailyModeInformation d, int offset)
	{
		RandomNumberGeneration.Random random = new RandomNumberGeneration.Random(d.seed);
		for (int i = 0; i < offset; i++)
		{
			random.NextDouble();
		}
		return random;
	}

	private void pullDailyModeInformation(Action<DailyModeInformation> callback)
	{
		if (currentRequest != null)
		{
			StopCoroutine(currentRequest);
		}
		// The timeout starts with every request and is cancelled only on success in
		// ForcePullInformation.
		connectionTimeout.StartTimeoutRoutine();
		currentRequest = StartCoroutine(asyncWebRequest(callback));
	}

	private IEnumerator asyncWebRequest(Action<DailyModeInformation> callback)
	{
		// When no network is reachable, the callback gets null right away and no request is sent.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(null);
			yield break;
		}
		// The using block disposes the request once its result has been read.
		using (UnityWebRequest wr = UnityWebRequest.Get(dailyInfoProvider))
		{
			yield return wr.SendWebRequest();
			// Network and HTTP errors both reach the callback as null.
			if (wr.isNetworkError || wr.isHttpError)
			{
				callback(null);
				yield break;
			}
			callback(JsonUtility.FromJson<DailyModeInformation>(wr.downloadHandler.text));
		}
	}
}
