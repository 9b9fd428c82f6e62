/// <summary>
/// Each wave start subscribes OnZombieKilled to the current KillObserver after Cleanup has removed
/// the earlier subscription, so repeated wave starts don't stack handlers; wave end, game end and
/// disable detach it.
/// </summary>
public abstract class AbstractZombieKillAchievement : AbstractGameplayAchievement
{
    protected KillObserver killObserver;

    protected override void Gameplaystarted()
    {
        Cleanup();
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        killObserver.DestroyedDamagable += OnZombieKilled;
    }

    protected override void Cleanup()
    {
        if (killObserver != null)
        {
            killObserver.DestroyedDamagable -= OnZombieKilled;
        }
    }

    protected abstract void OnZombieKilled(IDamagable zombie, IDamageDealer dealer);
}
