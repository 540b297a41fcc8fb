using UnityEngine;

/// <summary>
/// One row of the versus race summary: place, time and name.
/// </summary>
public class SingleRaceSummaryPlace : MonoBehaviour
{
	public UILabel PlaceLabel;
	public UILabel TimeLabel;
	public UILabel NameLabel;
}
