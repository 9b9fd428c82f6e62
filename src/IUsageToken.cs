/*
 * Token counter: a settable count, a change event, and adding and using tokens with a bool result.
 */
using System;

public interface IUsageToken
{
	int AvailableTokens { get; set; }

	event Action<IUsageToken, int> AvailableTokensChanged;

	void AddTokens(int num);

	bool UseTokens(int num);
}
