/*
 * Fills a bet label with the entry cost and prize for one difficulty level of a multiplayer race,
 * and passes that level to a target object when clicked. Start reads kill-match values, swaps in
 * speed-match values when raceType asks for them, then rewrites the placeholder text. OnClick
 * forwards dificultLev by SendMessage.
 */
using UnityEngine;

public class ChinaMultiRaceCost : MonoBehaviour
{
    public enum RaceType
    {
        SpeedMatch, KillMatch
    }

    public GameObject target;
    public int dificultLev;
    public ChinaMultiRaceCost.RaceType raceType;
    private string CostLabelName { get { return "bet_info_label"; } }
    
    void Start()
    {
        // The label is searched for by name anywhere under this object, not only among its direct
        // children.
        Transform tr = HandyUtilities.FindChildRecursively(transform, CostLabelName);
        UILabel costLabel = tr.GetComponent<UILabel>();

        // Kill-match figures are read first as the default; the SpeedMatch branch below overwrites
        // all four.
        int costHard = GameManager.Instance.
            multiplayer.killMatch.difficulty[this.dificultLev].CostHard;

        int costSoft = GameManager.Instance.multiplayer.killMatch.difficulty[this.dificultLev].CostSoft;

        int prizeHard = GameManager.Instance.multiplayer.killMatch.difficulty[this.dificultLev].PrizeHard;

        int prizeSoft = GameManager.Instance.multiplayer.killMatch.difficulty[this.dificultLev].PrizeSoft;

        if (this.raceType == RaceType.SpeedMatch) {
            costHard = GameManager.Instance.
                multiplayer.speedMatch.difficulty[this.dificultLev].CostHard;

            costSoft = GameManager.Instance.multiplayer.speedMatch.difficulty[this.dificultLev].CostSoft;

            prizeHard = GameManager.Instance.multiplayer.speedMatch.difficulty[this.dificultLev].PrizeHard;

            prizeSoft = GameManager.Instance.multiplayer.speedMatch.difficulty[this.dificultLev].PrizeSoft;
        }

        // Soft currency is shown unless its cost is zero, in which case hard currency is shown.
        // Example: CostSoft 0 and CostHard 5 turn "(cost)" into "5 (h)"; CostSoft 300 gives "300
        // (s)".
        if (costSoft == 0) {
            costLabel.text = costLabel.text.Replace("(cost)", costHard.ToString() + " (h)");
        }
        else {
            costLabel.text = costLabel.text.Replace("(cost)", costSoft.ToString() + " (s)");
        }

        // The prize placeholder follows the same rule, so after both replacements the label holds
        // neither placeholder.
        if (prizeSoft == 0)
        {
            costLabel.text = costLabel.text.Replace("(price)", prizeHard.ToString() + " (h)");
        }
        else
        {
            costLabel.text = costLabel.text.Replace("(price)", prizeSoft.ToString() + " (s)");
        }
    }

    void OnClick()
    {
        // Only levels 0 to 2 are sent; DontRequireReceiver keeps the call silent when target has
        // no SetRaceDiff method.
        if (this.dificultLev >= 0 && this.dificultLev < 3)
        {
            target.SendMessage("SetRaceDiff", dificultLev, SendMessageOptions.DontRequireReceiver);
        }
    }
}
