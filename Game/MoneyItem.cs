/*
 * Credits the player with a money pack's coins and diamonds when its consumption succeeds, logging
 * analytics events first. It also formats a display name from both amounts.
 */
using GA;
using UnityEngine;

[System.Serializable]
public class MoneyItem : ShopItem {

	public int hardMoney;
	public int softMoney;

	public MoneyItem() : base() { }

    protected override void consumeEvent(string id, bool success)
    {
        if (this.id == id && success)
        {
            // Two business events are logged: one for the soft amount and one counting a single
            // purchase of this pack id.
            API.Business.NewEvent("Bought", "Soft", softMoney);
            API.Business.NewEvent("Bought", id, 1);
            GameManager.Instance.dummy.player.SmallPoints += softMoney;
            GameManager.Instance.dummy.player.BigPoints += hardMoney;
        }
    }

	public override string getName()
	{
		string format = "{0} HARD $;\n {1} SOFT $";
		return string.Format(format, this.hardMoney, this.softMoney);
	}
}
