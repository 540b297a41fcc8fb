using System;

/// <summary>
/// A pack bought with diamonds, not at a store: it takes hardMoney diamonds and gives softMoney
/// coins, or tells the player how many diamonds are missing.
/// </summary>
[Serializable]
public class ExchangeableMoneyItem : MoneyItem
{
    protected override void consumeEvent(string id, bool success)
    {
        if (this.id == id && success)
        {
            PlayerProfile player = GameManager.Instance.dummy.player;
            if (player.BigPoints >= hardMoney)
            {
                player.BigPoints -= hardMoney;
                player.SmallPoints += softMoney;
            }
            else
            {
                player.OnInsufficientFounds(new InsuficientFoundsEventArgs(0, hardMoney - player.BigPoints));
            }
        }
    }
}
