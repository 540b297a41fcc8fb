using System;

/// <summary>
/// A pack of levels sold in the menu shop; it keeps the plain bought state of ShopItem.
/// </summary>
[Serializable]
public class UnlockLevelsItem : ShopItem
{
}
