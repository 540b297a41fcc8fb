/*
 * Button for a one-time upgrade. SetUpgaded records whether it is bought, dims the slot and shows
 * the bought mark; SetPrice then reads that flag to hide the price, so SetUpgaded has to be called
 * first.
 */
using UnityEngine;

public class SimpleUpgradeSlot : HUDButton
{
	public GameObject UpgradeBoughtIndicator;
	public GameObject DarkerRoot;
	public UILabel HardPriceLabel;
	public UILabel SoftPriceLabel;
	public GameObject PriceRoot;

	private bool upgraded = false;
	
	public void SetUpgaded(bool isUpgraded)
	{
		if(null != UpgradeBoughtIndicator)
		{	
			UpgradeBoughtIndicator.SetActive(isUpgraded);
		}
		upgraded = isUpgraded;
		DarkerRoot.SetActive(isUpgraded);
	}
	
	public void SetPrice(int hardPrice, int softPrice)
	{
		PriceRoot.SetActive((hardPrice != 0 || softPrice != 0) && !upgraded);
		HardPriceLabel.text = hardPrice.ToString(GameManager.Instance.GameDeployType == GameType.Demo ? string.Empty : "N0");
		SoftPriceLabel.text = softPrice.ToString(GameManager.Instance.GameDeployType == GameType.Demo ? string.Empty : "N0");
	}
	
	public void Activate(bool activate)
	{
		DarkerRoot.SetActive(!activate);
	}
}
