using System;

/// <summary>
/// The full game: once the store reports it paid, it is marked bought and the demo lock is lifted.
/// </summary>
[Serializable]
public class UnlockGameItem : ShopItem
{
    protected override void consumeEvent(string id, bool success)
    {
        if (this.id == id && success)
        {
            Bought = true;
            GameManager.Instance.DemoLockManager.UnlockGame();
        }
    }
}
