/// <summary>
/// Unit and target with ZombieType stats; new Position resolves both inherited Position members.
/// </summary>
public interface IEnemy : IUnit, IDamagable, ICharacterTarget
{
	ZombieType TypeStats { get; }
	new UnityEngine.Vector3 Position { get; }
}
