using System;

/// <summary>
/// Shop of the China Telecom carrier: purchases are ordered through the China billing controller.
/// </summary>
[Serializable]
public class TelecomMenuShop : MenuShop
{
    public override void buyItem(string itemId)
    {
        ChinaIAPController.Instance.Order(itemId);
    }
}
