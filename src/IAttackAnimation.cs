/// <summary>
/// Single-method contract for playing an attack animation.
/// </summary>
public interface IAttackAnimation
{
	void Play();
}
