/*
 * Button for a leveled upgrade shown as a row of stars. SetUpgradeLevel lights the first lvl
 * stars, and the upgrade counts as bought only when lvl equals the star count, which dims the
 * slot. SetPrice must follow, because it hides prices once the upgrade is bought; with 3 stars,
 * level 2 keeps prices visible and level 3 hides them.
 */
using UnityEngine;

public class UpgradeSlot : HUDButton 
{
	public string BaseName = "GUN DAMAGE";
	public UISprite[] StarSprites;
	public UILabel UpgradeNameLabel;
	public UILabel HardPriceLabel;
	public UILabel SoftPriceLabel;
	public GameObject DarkerRoot;
	public GameObject PriceRoot;
	
	private bool isBought = false;
	public void SetUpgradeLevel(int lvl)
	{
		
		// lvl must not exceed StarSprites.Length.
		for(int i = 0; i < lvl; ++i)
		{
			StarSprites[i].gameObject.SetActive(true);
		}
		for(int i = lvl; i < StarSprites.Length; ++i)
		{
			StarSprites[i].gameObject.SetActive(false);
		}
		UpgradeNameLabel.SetLocalizedText(BaseName);
		
		isBought = lvl == StarSprites.Length;
		
		DarkerRoot.SetActive(isBought);
	}
	
	public void SetPrice(int hardPrice, int softPrice)
	{
		PriceRoot.SetActive((hardPrice != 0 || softPrice != 0) && !isBought);
		HardPriceLabel.text = hardPrice.ToString(GameManager.Instance.GameDeployType==GameType.Demo ? string.Empty : "N0");
		SoftPriceLabel.text = softPrice.ToString(GameManager.Instance.GameDeployType==GameType.Demo ? string.Empty : "N0");
	}
	
	public void Activate(bool activate)
	{
		DarkerRoot.SetActive(!activate);
	}	                     
 }
