using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the objective assets: counts progress toward Quantity in a memory whose values last one
/// scope (a number of days or seconds from the scope start; a duration of 0 never runs out).
/// </summary>
public abstract class AbstractObjectiveDefinition : ScriptableObject, IGameObjective
{
    [SerializeField] private string id;
    [SerializeField] private string descriptionKey;
    [SerializeField] protected int quantity = 1;
    [SerializeField] protected GameObjectiveScope scope;

    protected ObjectiveMemory memory;
    private bool completed;

    public event Action<float> ProgressChanged;

    public string ID => string.IsNullOrEmpty(id) ? name : id;

    public string Description => formatDescription(Loca.Get(descriptionKey));

    public bool Active { get; set; }

    public int Quantity { get; set; }

    public abstract float TrackedProgress { get; }

    public bool Completed => completed || (Quantity > 0 && TrackedProgress >= Quantity);

    public float Progress
    {
        get
        {
            if (completed)
            {
                return 1f;
            }
            if (Quantity <= 0)
            {
                return 0f;
            }
            return Mathf.Clamp01(TrackedProgress / Quantity);
        }
    }

    public void Start()
    {
        memory = new ObjectiveMemory(scope);
        completed = false;
        Quantity = quantity;
        startImpl();
        notifiyAboutProgress();
    }

    public void Cleanup()
    {
        cleanUpImpl();
        Active = false;
    }

    public void InjectCompleted()
    {
        completed = true;
    }

    /// <summary>
    /// Raises the target, e.g. for every house a marker on the map counts toward a dynamic
    /// objective.
    /// </summary>
    public void IncreaseQuantity(int amount)
    {
        Quantity += amount;
        notifiyAboutProgress();
    }

    /// <summary>
    /// Fills in the target quantity and the scope; objectives whose text names more override it.
    /// </summary>
    protected virtual string formatDescription(string input)
    {
        input = input.Replace("{{quantity}}", Quantity.ToString());
        input = input.Replace("{{scope}}", scopeString(scope));
        return input;
    }

    protected abstract void startImpl();

    protected abstract void cleanUpImpl();

    protected void notifiyAboutProgress()
    {
        ProgressChanged?.Invoke(Progress);
    }

    /// <summary>
    /// Counts amount under key, completes the objective once the count reaches its quantity, and
    /// reports the progress.
    /// </summary>
    protected void advance(string key, long amount = 1)
    {
        memory.Increase(key, amount);
        if (Completed)
        {
            InjectCompleted();
        }
        notifiyAboutProgress();
    }

    protected void startScope(string key)
    {
        memory?.StartScope(key);
    }

    protected static string scopeString(GameObjectiveScope scope)
    {
        if (scope.duration <= 0)
        {
            return Loca.Get("objectives/scope_mission");
        }
        if (scope.scopeType == ScopeType.Seconds)
        {
            return string.Format(Loca.Get("objectives/scope_seconds"), Mathf.RoundToInt(scope.duration));
        }
        if (Mathf.RoundToInt(scope.duration) == 1)
        {
            return Loca.Get("objectives/scope_day");
        }
        return string.Format(Loca.Get("objectives/scope_days"), Mathf.RoundToInt(scope.duration));
    }

    /// <summary>
    /// Counters of one objective; a counter reads 0 once its scope has run out.
    /// </summary>
    protected sealed class ObjectiveMemory
    {
        private readonly GameObjectiveScope scope;
        private readonly Dictionary<string, long> values = new Dictionary<string, long>();
        private readonly Dictionary<string, float> scopeStartTimes = new Dictionary<string, float>();
        private readonly Dictionary<string, int> scopeStartDays = new Dictionary<string, int>();

        public ObjectiveMemory(GameObjectiveScope scope)
        {
            this.scope = scope;
        }

        public void StartScope(string key)
        {
            values[key] = 0;
            scopeStartTimes[key] = Time.time;
            scopeStartDays[key] = currentDay();
        }

        public long RememberLong(string key, long defaultValue = 0)
        {
            if (!values.TryGetValue(key, out long value) || scopeRanOut(key))
            {
                return defaultValue;
            }
            return value;
        }

        public void Increase(string key, long amount = 1)
        {
            if (!values.ContainsKey(key) || scopeRanOut(key))
            {
                StartScope(key);
            }
            values[key] += amount;
        }

        private bool scopeRanOut(string key)
        {
            if (scope.duration <= 0)
            {
                return false;
            }
            if (scope.scopeType == ScopeType.Seconds)
            {
                return scopeStartTimes.TryGetValue(key, out float start) && Time.time - start > scope.duration;
            }
            return scopeStartDays.TryGetValue(key, out int day) && currentDay() - day >= Mathf.RoundToInt(scope.duration);
        }

        private static int currentDay()
        {
            RAGameManager gameManager = RAGameManager.FindInstance();
            return gameManager != null && gameManager.WaveInfo != null ? gameManager.WaveInfo.WaveNumber : 0;
        }
    }
}
