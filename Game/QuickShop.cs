/*
 * Runs the in-race quick shop panel, which holds a row of item buttons, a buy button, currency
 * labels and per-item counters. Awake wires button clicks to select an item and buy it through
 * GameManager.Instance.quickShop, attaching HandleInsufficientFounds only for the length of each
 * purchase call. Start adds the Start amounts to the race player's ship and subscribes to the
 * ship's amount events, whose cached counts feed DeactivateBuyButtonIfNecessary. Setting Show, or
 * calling Toogle, runs DoShow or DoHide. These play the panel's tweens and unblock or block the
 * key bindings. In multiplayer WorldPaid games they also start a countdown that closes the panel.
 */
using System.Collections;
using System;
using System.Linq;
using UnityEngine;

public class QuickShop : MonoBehaviour
{
    public string OkText = "ok";
    /// <summary>
    /// Length of the multiplayer countdown in whole seconds; TimeLimitCounter shows one less each
    /// second before closing the panel.
    /// </summary>
    public int MultiplayerShoppingTimeLimit = 30;
    public delegate void ShowChangeHandler(bool show);
    /// <summary>
    /// The Show setter raises this only when visibility actually changes, and ForceHideNotify
    /// raises it too; Toogle changes visibility without raising it.
    /// </summary>
    public ShowChangeHandler OnShowChangeEvent;

    public HUDButton CloseButton;
    public HUDButton BuyButton;

    /// <summary>
    /// Each button's ItemName is the id passed to the quick shop model, and RefreshFilters turns
    /// the buttons on or off.
    /// </summary>
    public QuickShopButton[] Buttons;
    public UILabel GunAmmountLabel;
    public UILabel RocketsAmmountLabel;
    public UILabel NitrosAmmountLabel;
    public UILabel ShieldsAmmountLabel;
    public UILabel MinesAmmountLabel;

    public UILabel HardMoney;
    public UILabel SoftMoney;

    public InfoWindow InfoPopup;
    public string InsufficientFoundsMessage;
    public string ExchangeDiamondsMessage;
    /// <summary>
    /// Id of the selected button's item; it stays null until a button or the default item is
    /// selected, and GetItem then returns null for it.
    /// </summary>
    private string currentItemId;
    private QuickShopButton activeItem;
    private string[] filters;
    bool show;

    /// <summary>
    /// Caps that hide the buy button only in WorldPaid games; outside Premium they are also shown
    /// as the denominator of each counter label.
    /// </summary>
    public int MaxShields, MaxNitros, MaxMines, MaxRockets, MaxGun;
    /// <summary>
    /// Added once to the race player's ship counts in Start, before any amount event is subscribed.
    /// </summary>
    public int StartShields, StartNitros, StartMines, StartRockets, StartGun;

    public UIButtonKeyBinding backKeyBinding;
    public UIButtonKeyBinding buyKeyBinding;
    public UILabel raceDescription;

    #region Time limited shop

    /// <summary>
    /// StopTimeLimit clears this flag. TimeLimitCounter checks it every second and again before
    /// closing, so hiding the panel ends the countdown without stopping the coroutine directly.
    /// </summary>
    private bool isTimeLimitOn;
    public UILabel TimeLeftLabel;

    #endregion

    public AudioClip showSound;

    /// <summary>
    /// Item selected on the next DoShow; SelectDefaultItem clears it after use so later shows keep
    /// the player's own choice.
    /// </summary>
    private QuickShopButton defaultItem;
    /// <summary>
    /// Latest counts reported by the ship's amount events, compared against the Max caps in
    /// DeactivateBuyButtonIfNecessary.
    /// </summary>
    private int Shields, Nitros, Mines, Rockets, Gun;

    void Awake()
    {
        // The keys stay blocked until DoShow, so the back and buy bindings do nothing while the
        // panel is hidden.
        backKeyBinding.Block();
        buyKeyBinding.Block();

        TimeLeftLabel.text = string.Empty;

        raceDescription.SetLocalizedText(GameManager.Instance.CurrentModel.CurrentTrackComponent.Name());
        CloseButton.OnButtonUp += () =>
        {
            // Going through Show rather than DoHide also raises OnShowChangeEvent when the panel
            // was visible.
            Show = false;
        };
        foreach (QuickShopButton b in Buttons)
        {
            // Copied on each iteration so each click handler keeps its own button instead of
            // sharing the loop variable.
            QuickShopButton button = b;
            button.OnButtonUp += () =>
            {
                // Only one button stays highlighted: the previous selection is turned off before
                // the new one is turned on.
                if (activeItem != null)
                {
                    activeItem.Activate(false);
                }
                activeItem = button;
                activeItem.Activate(true);
                currentItemId = activeItem.ItemName;
                DeactivateBuyButtonIfNecessary();

                // Outside WorldPaid, picking a money pack buys it at once instead of waiting for
                // the buy button.
                if (GameManager.Instance.GameDeployType != GameType.WorldPaid)
                {
                    QuickShopModel quickShop = GameManager.Instance.quickShop;
                    IBuyable item = quickShop.GetItem(currentItemId);
                    // moneys builds a fresh array on every read, but Contains checks the items it
                    // holds, so any money item or exchangeable pack matches here.
                    if (quickShop.moneys.Contains(item))
                    {
                        // The handler is attached only around this call. QuickShopModel.buyItem
                        // raises OnBuyEvent synchronously, so the item's funds check and any
                        // InsufficientFounds event happen before the handler is detached.
                        GameManager.Instance.dummy.player.InsufficientFounds += HandleInsufficientFounds;
                        quickShop.buyItem(currentItemId);
                        GameManager.Instance.dummy.player.InsufficientFounds -= HandleInsufficientFounds;
                    }
                    // Store-specific price text: a Google shop supplies the product price for the
                    // label, and a NokiaX shop shows none.
                    if (GameManager.Instance.shop is GoogleMenuShop)
                    {
                        button.PriceLabel.text = ((GoogleMenuShop)GameManager.Instance.shop).GetProductPrice(currentItemId);
                    }
                    if (GameManager.Instance.shop is NokiaXMenuShop)
                    {
                        button.PriceLabel.text = string.Empty;
                    }
                }
            };
        }

        // Uses the same attach, buy and detach pattern as selecting a money pack, for whichever
        // item is currently selected.
        BuyButton.OnButtonUp += () =>
        {
            QuickShopModel quickShop = GameManager.Instance.quickShop;
            GameManager.Instance.dummy.player.InsufficientFounds += HandleInsufficientFounds;
            quickShop.buyItem(currentItemId);
            GameManager.Instance.dummy.player.InsufficientFounds -= HandleInsufficientFounds;
        };
    }

    /// <summary>
    /// Only stores the item; it is applied on the next DoShow, not right away.
    /// </summary>
    public void SetDefaultItem(QuickShopButton item)
    {
        defaultItem = item;
    }

    void Start()
    {
        // The currency labels follow the player's BigPoints and SmallPoints;
        // HandleLevelLoadingEvent removes these three subscriptions again.
        GameManager.Instance.dummy.player.BigPointsChanged += UpdateBigPoints;
        GameManager.Instance.dummy.player.SmallPointsChanged += UpdateSmallPoints;
        GameManager.Instance.LevelLoadingEvent += HandleLevelLoadingEvent;

        // Premium shows the plain integer and other builds use N0 group separators, so 12345 reads
        // 12345 or 12,345, with the separator depending on culture.
        HardMoney.text = GameManager.Instance.dummy.player.BigPoints.ToString(GameManager.Instance.GameDeployType == GameType.Premium ? string.Empty : "N0");
        SoftMoney.text = GameManager.Instance.dummy.player.SmallPoints.ToString(GameManager.Instance.GameDeployType == GameType.Premium ? string.Empty : "N0");
        
        // These amounts are added, not assigned, and before the handlers below are subscribed, so
        // any event they raise is not seen here; the labels are filled explicitly at the end
        // instead.
        GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.Shields += StartShields;
        GameManager.Instance.CurrentModel.RaceRules.Player.ShipMovement.mode.Nitros += StartNitros;
        GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.gun.Ammo += StartGun;
        GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.rockets.Ammo += StartRockets;
        GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.mines.Ammo += StartMines;

        // Each counter handler caches the new amount and redraws its label as (n) in Premium or as
        // (n)/max otherwise, for example (3)/10. It then rechecks the buy button, because the
        // count may have reached its cap.
        GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.ShieldAmountEvent += (int amount) =>
        {
            Shields = amount;
            ShieldsAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.Premium ? string.Format("({0})", amount.ToString()) : string.Format("({0})/{1}", amount.ToString(), MaxShields.ToString());
            DeactivateBuyButtonIfNecessary();
        };
        GameManager.Instance.CurrentModel.RaceRules.Player.ShipMovement.mode.NitroAmountEvent += (int amount) =>
        {
            Nitros = amount;
            NitrosAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.Premium ? string.Format("({0})", amount.ToString()) : string.Format("({0})/{1}", amount.ToString(), MaxNitros.ToString());
            DeactivateBuyButtonIfNecessary();
        };
        GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.rockets.AmmoChangeEvent += (int amount) =>
        {
            Rockets = amount;
            RocketsAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.Premium ? string.Format("({0})", amount.ToString()) : string.Format("({0})/{1}", amount.ToString(), MaxRockets.ToString());
            DeactivateBuyButtonIfNecessary();
        };
        GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.gun.AmmoChangeEvent += (int amount) =>
        {
            Gun = amount;
            GunAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.Premium ? string.Format("({0})", amount.ToString()) : string.Format("({0})/{1}", amount.ToString(), MaxGun.ToString());
            DeactivateBuyButtonIfNecessary();
        };
        GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.mines.AmmoChangeEvent += (int amount) =>
        {
            Mines = amount;
            MinesAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.Premium ? string.Format("({0})", amount.ToString()) : string.Format("({0})/{1}", amount.ToString(), MaxMines.ToString());
            DeactivateBuyButtonIfNecessary();
        };

        // Labels and the cached counts are filled once here because the amount events only fire on
        // later changes.
        Shields = GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.Shields;
        Nitros = GameManager.Instance.CurrentModel.RaceRules.Player.ShipMovement.mode.Nitros;
        Rockets = GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.rockets.Ammo;
        Gun = GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.gun.Ammo;
        Mines = GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.mines.Ammo;
        ShieldsAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.Premium ? string.Format("({0})", GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.Shields.ToString()) : string.Format("({0})/{1}", GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.Shields.ToString(), MaxShields.ToString());
        NitrosAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.Premium ? string.Format("({0})", GameManager.Instance.CurrentModel.RaceRules.Player.ShipMovement.mode.Nitros.ToString()) : string.Format("({0})/{1}", GameManager.Instance.CurrentModel.RaceRules.Player.ShipMovement.mode.Nitros.ToString(), MaxNitros.ToString());
        RocketsAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.Premium ? string.Format("({0})", GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.rockets.Ammo.ToString()) : string.Format("({0})/{1}", GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.rockets.Ammo.ToString(), MaxRockets.ToString());
        GunAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.Premium ? string.Format("({0})", GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.gun.Ammo.ToString()) : string.Format("({0})/{1}", GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.gun.Ammo.ToString(), MaxGun.ToString());
        MinesAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.Premium ? string.Format("({0})", GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.mines.Ammo.ToString()) : string.Format("({0})/{1}", GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.mines.Ammo.ToString(), MaxMines.ToString());
    }

    /// <summary>
    /// Shows or hides the buy button for the selected item. In WorldPaid an item at its cap hides
    /// it: with MaxShields 10 the button goes away at Shields 10 and stays at 9. In Premium, money
    /// items are bought on selection, so the button is hidden for them. Every other case shows it,
    /// including a null item outside WorldPaid.
    /// </summary>
    private void DeactivateBuyButtonIfNecessary()
    {
        QuickShopModel quickShop = GameManager.Instance.quickShop;
        IBuyable item = quickShop.GetItem(currentItemId);
        if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
        {
            // With no selection in WorldPaid, the button is left as it was.
            if (item == null)
            {
                return;
            }
            else if (item == quickShop.shields && Shields >= MaxShields)
            {
                BuyButton.gameObject.SetActive(false);
                return;
            }
            else if (item == quickShop.gun && Gun >= MaxGun)
            {
                BuyButton.gameObject.SetActive(false);
                return;
            }
            else if (item == quickShop.rockets && Rockets >= MaxRockets)
            {
                BuyButton.gameObject.SetActive(false);
                return;
            }
            else if (item == quickShop.mines && Mines >= MaxMines)
            {
                BuyButton.gameObject.SetActive(false);
                return;
            }
            else if (item == quickShop.nitros && Nitros >= MaxNitros)
            {
                BuyButton.gameObject.SetActive(false);
                return;
            }
        }
        if (GameManager.Instance.GameDeployType == GameType.Premium && quickShop.moneys.Contains(item))
        {
            BuyButton.gameObject.SetActive(false);
            return;
        }
        BuyButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Uses the same format rule as the initial label fill in Start; UpdateSmallPoints is the soft
    /// currency counterpart.
    /// </summary>
    private void UpdateBigPoints(object sender, EventArgs e)
    {
        HardMoney.text = GameManager.Instance.dummy.player.BigPoints.ToString(GameManager.Instance.GameDeployType == GameType.Premium ? string.Empty : "N0");
    }

    /// <summary>
    /// Reacts to a purchase the player cannot afford. In Premium, a coin shortfall opens a popup.
    /// Its confirm action exchanges diamonds for the missing coins and buys the returned pack when
    /// the id is non-empty, and its cancel action does nothing. In every other case, including when
    /// only hard currency is short, it buys the money pack the shop picks for the two shortfalls. A
    /// shortfall can be zero or negative for a currency that is covered.
    /// </summary>
    private void HandleInsufficientFounds(object sender, InsuficientFoundsEventArgs e)
    {
        if (e.MissingSoftFounds > 0 && GameManager.Instance.GameDeployType == GameType.Premium)
        {
            GameManager.Instance.CurrentModel.RaceRules.Player.Hud.WindowPopup.ShowLocalizedPopup(() =>
            {
                string coinsID = GameManager.Instance.shop.ExchangeDiamondsToCoins(e.MissingSoftFounds, e.MissingHardFounds);
                if (coinsID.Length > 0)
                {
                    GameManager.Instance.shop.buyItem(coinsID);
                }
            }, () =>
            {

            }, ExchangeDiamondsMessage);

        }
        else
        {
            GameManager.Instance.shop.buyItem(GameManager.Instance.shop.GetOptimalMoneyId(e.MissingSoftFounds, e.MissingHardFounds));
        }
    }

    private void UpdateSmallPoints(object sender, EventArgs e)
    {
        SoftMoney.text = GameManager.Instance.dummy.player.SmallPoints.ToString(GameManager.Instance.GameDeployType == GameType.Premium ? string.Empty : "N0");
    }

    /// <summary>
    /// Drops the subscriptions made in Start, including this handler's own, so events raised after
    /// a level load no longer reach this component.
    /// </summary>
    private void HandleLevelLoadingEvent(object sender, EventArgs e)
    {
        GameManager.Instance.dummy.player.BigPointsChanged -= UpdateBigPoints;
        GameManager.Instance.dummy.player.SmallPointsChanged -= UpdateSmallPoints;
        GameManager.Instance.LevelLoadingEvent -= HandleLevelLoadingEvent;
    }

    /// <summary>
    /// Applies the stored default selection once, using the same highlight and buy-button steps as
    /// a button click, then clears it. With no default, the current selection is kept.
    /// </summary>
    private void SelectDefaultItem()
    {
        if (defaultItem == null)
        {
            return;
        }
        if (activeItem != null)
        {
            activeItem.Activate(false);
        }
        activeItem = defaultItem;
        activeItem.Activate(true);
        currentItemId = activeItem.ItemName;
        DeactivateBuyButtonIfNecessary();
        defaultItem = null;
    }

    /// <summary>
    /// Setting the list immediately shows only the buttons whose ItemName it contains and
    /// deactivates the rest.
    /// </summary>
    public string[] Filters
    {
        get
        {
            return filters;
        }
        set
        {
            filters = value;
            RefreshFilters();
        }
    }

    /// <summary>
    /// The setter raises OnShowChangeEvent only on a real change but runs DoShow or DoHide on every
    /// assignment. Setting true while visible therefore replays the default selection, tweens,
    /// sound and timer restart.
    /// </summary>
    public bool Show
    {
        get
        {
            return show;
        }
        set
        {
            bool isChange = show != value;
            show = value;

            if (isChange && OnShowChangeEvent != null)
            {
                OnShowChangeEvent(value);
            }

            if (show)
            {
                DoShow();
            }
            else if (!show)
            {
                DoHide();
            }
        }
    }

    /// <summary>
    /// The default item is selected before the tweens start, and the key bindings are freed only
    /// while the panel is shown. The countdown runs only when multiplayer is active in a WorldPaid
    /// game.
    /// </summary>
    void DoShow()
    {
        GameManager.Instance.settings.ResetTemporaryMute();
        SelectDefaultItem();
        //Show
        TweenHierarchy(gameObject, true);
        backKeyBinding.Unblock();
        buyKeyBinding.Unblock();

        RaceSfxPlayer.Instance.playInterruptedSound(showSound, 1);

        if (GameManager.Instance.multiplayer.IsActive && GameManager.Instance.GameDeployType == GameType.WorldPaid)
        {
            StartTimeLimit();
        }
    }
    /// <summary>
    /// Reverses DoShow. StopTimeLimit only clears a flag, so a running countdown ends at its next
    /// check.
    /// </summary>
    void DoHide()
    {
        //Hide
        TweenHierarchy(gameObject, false);
        backKeyBinding.Block();
        buyKeyBinding.Block();

        StopTimeLimit();
    }

    /// <summary>
    /// Plays every UITweener under the target whose tweenGroup matches, forward to show and in
    /// reverse to hide. A null target falls back to this object. An inactive target is activated
    /// once, just before its first matching tween plays. With no matching tween nothing changes.
    /// </summary>
    private void TweenHierarchy(GameObject tweenTarget, bool forward, int tweenGroup = 0)
    {
        GameObject localTweenTarget = tweenTarget == null ? gameObject : tweenTarget;
        UITweener[] tweeners = localTweenTarget.GetComponentsInChildren<UITweener>();
        if (tweeners.Length > 0)
        {
            bool activated = false;
            for (int i = 0, imax = tweeners.Length; i < imax; ++i)
            {
                UITweener current = tweeners[i];
                if (current.tweenGroup == tweenGroup)
                {
                    if (!activated && !NGUITools.GetActive(localTweenTarget))
                    {
                        activated = true;
                        NGUITools.SetActive(localTweenTarget, true);
                    }
                    current.Play(forward);
                }
            }
        }    
    }

    /// <summary>
    /// Raises OnShowChangeEvent(false) without changing show or hiding anything, so listeners hear
    /// a hide while the panel's own state stays as it is.
    /// </summary>
    public void ForceHideNotify()
    {
        if (OnShowChangeEvent != null)
        {
            OnShowChangeEvent(false);
        }
    }

    /// <summary>
    /// Calls DoShow or DoHide directly and then inverts show, so unlike the Show setter it never
    /// raises OnShowChangeEvent.
    /// </summary>
    public void Toogle()
    {
        if (show)
        {
            DoHide();
        }
        else
        {
            DoShow();
        }
        show = !show;
    }

    void RefreshFilters()
    {
        foreach (QuickShopButton button in Buttons)
        {
            button.gameObject.SetActive(Filters.Contains(button.ItemName));
        }
    }

    #region Time limited shop

    void StartTimeLimit()
    {
        // The flag is set before the coroutine starts because TimeLimitCounter checks it on its
        // first pass.
        isTimeLimitOn = true;
        TimeLeftLabel.gameObject.SetActive(true);
        // Started by name so that a countdown still running from an earlier show can be stopped.
        StopCoroutine("TimeLimitCounter");
        StartCoroutine("TimeLimitCounter");
    }

    void StopTimeLimit()
    {
        isTimeLimitOn = false;
    }

    /// <summary>
    /// Counts down once per second from MultiplayerShoppingTimeLimit. With 30, the label shows 30,
    /// 29 and so on down to 1, each for one second; it shows 0 after 30 seconds, and half a second
    /// later the panel closes through Show. Each step first checks isTimeLimitOn, so a hide in
    /// between ends the coroutine without closing again. A limit of 0 or less goes straight to
    /// showing 0.
    /// </summary>
    private IEnumerator TimeLimitCounter()
    {
        for (int i = 0; i < MultiplayerShoppingTimeLimit; i++)
        {
            if (isTimeLimitOn)
            {
                int timeLeft = MultiplayerShoppingTimeLimit - i;
                TimeLeftLabel.text = timeLeft.ToString();
                yield return new WaitForSeconds(1.0f);
            }
            else
            {
                yield break;
            }
        }

        if (isTimeLimitOn)
        {
            Debug.Log("Count: 0");
            TimeLeftLabel.text = "0";
            yield return new WaitForSeconds(0.5f);
            if (isTimeLimitOn)
            {
                Show = false;
            }
        }

        yield break;
    }

    #endregion
}
