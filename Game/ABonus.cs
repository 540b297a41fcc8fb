using System;
using UnityEngine;

/// <summary>
/// A pick-up on the track. A ship whose collider enters it takes it: BonusTakenEvent fires, the
/// bonus kind executes its effect on that ship, and a hiddenable bonus then hides, so it is taken
/// once.
/// </summary>
public abstract class ABonus : MonoBehaviour
{
    /// <summary>
    /// The voice played when the player takes the bonus.
    /// </summary>
    public AudioClip audioS;

    /// <summary>
    /// Kinds that stay on the track (checkpoints, jumps, speed strips ...) clear it in execute.
    /// </summary>
    public bool hiddenable = true;

    /// <summary>
    /// Shown on the player's HUD for IconTime seconds when the player takes the bonus.
    /// </summary>
    public GameObject IconPrefab;
    public float IconTime = 1.5f;

    /// <summary>
    /// The ship that took the bonus last; execute acts on it.
    /// </summary>
    protected Ship ship;

    private TutorialArrow _arrow;

    public event EventHandler<BonusTakenEventArgs> BonusTakenEvent;

    protected virtual void OnBonusTakenEvent(BonusTakenEventArgs e)
    {
        EventHandler<BonusTakenEventArgs> handler = BonusTakenEvent;
        if (handler != null) handler(this, e);
    }

    public abstract void execute();

    public virtual void show()
    {
        gameObject.SetActive(true);
    }

    public virtual void hide()
    {
        gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        Ship taker = other.GetComponent<Ship>();
        // A hidden bonus, or anything that is not a ship, takes nothing.
        if (taker == null || !gameObject.activeInHierarchy)
        {
            return;
        }
        ship = taker;
        OnBonusTakenEvent(new BonusTakenEventArgs(ship));
        execute();
        if (hiddenable)
        {
            hide();
        }
    }

    /// <summary>
    /// Puts the bonus icon on the HUD for IconTime seconds.
    /// </summary>
    protected void showIcon(HUD hud)
    {
        if (IconPrefab == null || hud == null)
        {
            return;
        }
        GameObject icon = NGUITools.AddChild(hud.gameObject, IconPrefab);
        Destroy(icon, IconTime);
    }

    /// <summary>
    /// Puts the current tutorial's arrow height units above the bonus; it follows the bonus until
    /// FreeArrowAbove.
    /// </summary>
    public void CreateArrowAbove(float height)
    {
        FreeArrowAbove();
        _arrow = Instantiate(GameManager.Instance.TutorialManager.tutArrow) as TutorialArrow;
        _arrow.transform.parent = transform;
        _arrow.transform.localPosition = Vector3.up * height;
    }

    public void FreeArrowAbove()
    {
        if (_arrow != null)
        {
            Destroy(_arrow.gameObject);
        }
        _arrow = null;
    }
}
