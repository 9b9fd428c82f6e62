using PS.OptimizationTools;

/// <summary>
/// The scene's shared object pool.
/// </summary>
public class DDPoolFactory : GameObjectSingleton<DDPoolFactory>
{
    private GameObjectPool pool;

    public GameObjectPool Pool => pool ?? (pool = new GameObjectPool());
}
