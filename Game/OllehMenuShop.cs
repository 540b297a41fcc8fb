/*
 * Connects the menu shop to the Olleh store SDK. After the catalogue is built, it sets the app id,
 * hooks the purchase callbacks and starts the SDK. Both callbacks clear the transaction flag and
 * report the result through OnBuyEvent.
 */
using System;

[System.Serializable]
public class OllehMenuShop : MenuShop {

	public override void init() {
 		base.init();
        OllehStore sdk = OllehStore.Instance;

        // The indexer throws KeyNotFoundException if the plugin's additional data has no appID
        // entry.
        sdk.appID = AdditionalData["appID"];

        // Handlers are added to a shared singleton, so each init call adds another pair.
        sdk.OnPurchaseSuccess += (itemID) => {
            StillInTransaction = false;
            if (OnBuyEvent != null) {
                OnBuyEvent(itemID, true);
            }
        };

        sdk.OnPurchaseError += (itemID) => {
            StillInTransaction = false;
            if (OnBuyEvent != null) {
                OnBuyEvent(itemID, false);
            }
        };

        sdk.init();
	}

	public override void buyItem(string itemId) {
		if (StillInTransaction)
			return;

		// The flag is set before calling the SDK and is cleared only by the success or error
		// callbacks.
		StillInTransaction = true;
		OllehStore.Instance.purchase(itemId);
    }
}
