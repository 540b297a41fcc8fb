/*
 * Holds the position, name and value labels of one ranking row for other code to fill.
 */
using UnityEngine;

public class RankingSlot : MonoBehaviour{
    public UILabel position;
    public UILabel name;
    public UILabel value;
}
