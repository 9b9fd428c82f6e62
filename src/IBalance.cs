/*
 * Balance contract: the current amount, a float change event and AddAmount.
 */
using System;

public interface IBalance
{
	float Amount { get; }

	event Action<float> BalanceChanged;

	void AddAmount(float amount);
}
