/*
 * Keeps the catalogue set up by the base init but turns purchases and restores into no-ops.
 */
using System;

[System.Serializable]
public class NoChinaMenuShop : MenuShop {

    public NoChinaMenuShop() : base() { }

	public override void init() {
 		base.init();

	}

    /// <summary>
    /// Requests to buy anything are accepted and then ignored.
    /// </summary>
    public override void buyItem(string itemId) {
    }

    public override void RestoreTransactions()
    {
    }

} // class
