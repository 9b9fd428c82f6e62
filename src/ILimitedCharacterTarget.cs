/*
 * Exposes MaxClaims and a HashSet of claimers, which holds each character only once.
 */
using System.Collections.Generic;

public interface ILimitedCharacterTarget
{
	int MaxClaims { get; }

	HashSet<CharacterBehaviour> Claimers { get; }
}
