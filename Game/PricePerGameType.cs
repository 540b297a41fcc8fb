/*
 * Links a game type to the single price used for it.
 */
using System;

[Serializable]
public class PricePerGameType
{
	public GameType PriceForGameType;
	public Price Price;
}
