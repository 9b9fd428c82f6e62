/*
 * Shows this badge only while its character is the current leader from LeaderManager. The
 * character comes from a parent CharacterPortrait's reference when treatAsPortrait is set, else
 * from a parent CharacterBehaviour. The handler stays subscribed while the badge is inactive, so a
 * leader change can switch it back on.
 */
using UnityEngine;
using TMPro;

public class LeaderBadge : MonoBehaviour
{
    private CharacterBehaviour character;
    private LeaderManager leaderManager;

    [SerializeField]
    private bool treatAsPortrait;

    private bool hasSetup = false;

    void Start()
    {
        if (hasSetup)
        {
            return;
        }
        if (treatAsPortrait)
        {
            character = GetComponentInParent<CharacterPortrait>().CharacterReference;
        }
        else
        {
            character = GetComponentInParent<CharacterBehaviour>();
        }

        leaderManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<LeaderManager>();
        leaderManager.NewLeaderAssigned += NewLeaderAssigned;
        NewLeaderAssigned(leaderManager.CurrentLeader);
        hasSetup = true;
    }

    void OnEnable()
    {
        // Skipped on the first enable, which precedes Start; later enables re-apply the current
        // leader.
        if (!hasSetup)
        {
            return;
        }
        NewLeaderAssigned(leaderManager.CurrentLeader);
    }

    private void OnDestroy()
    {
        if (leaderManager != null)
        {
            leaderManager.NewLeaderAssigned -= NewLeaderAssigned;
        };
    }

    private void NewLeaderAssigned(CharacterBehaviour newLeader)
    {
        if (newLeader == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        this.gameObject.SetActive(newLeader == character);
    }
}
