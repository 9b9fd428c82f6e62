using PS.OptimizationTools;

/// <summary>
/// The scene's shared object pool, kept as a component beside the factory so pooled instances live under it.
/// </summary>
public class DDPoolFactory : GameObjectSingleton<DDPoolFactory>
{
    private GameObjectPool pool;

    public GameObjectPool Pool
    {
        get
        {
            if (pool == null)
            {
                pool = GetComponent<GameObjectPool>();
                if (pool == null)
                {
                    pool = gameObject.AddComponent<GameObjectPool>();
                }
            }
            return pool;
        }
    }
}
