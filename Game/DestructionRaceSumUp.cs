using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс, который отображает промежуточные итоги Destruction Race. Содержит грид.
/// </summary>
public class DestructionRaceSumUp : MonoBehaviour
{
	public GameObject LabelPrefab;
	public UIGrid Grid;
	
	/// <summary>
	/// Все игроки, которые списаны.
	/// </summary>
	Dictionary<Ship, DestructionRaceSumUpLabel> _labels = new Dictionary<Ship, DestructionRaceSumUpLabel>();
	
	/// <summary>
	/// Ну, цвета всё таки не гаардкодят в самом лейбле.
	/// </summary>
	public string PlayerLabelColor = "23DF13";
	
	/// <summary>
	/// Вносит пилота в общую таблицу.
	/// </summary>
	/// <param name='ship'>
	/// Ship.
	/// </param>
	public void Add(Ship ship)
	{
		GameObject label = NGUITools.AddChild(Grid.gameObject, LabelPrefab);

		DestructionRaceSumUpLabel sumUpLabel = label.GetComponent<DestructionRaceSumUpLabel>();
		// Adding the same ship twice throws, and the row object has already been created by then.
		_labels.Add(ship, sumUpLabel);
		if (!(GameManager.Instance.CurrentModel is ChinaKillMatchModel))
		{
			// The player's row shows the dummy player's name inside an NGUI colour tag. Other rows
			// show the ship name.
			sumUpLabel.NameLabel.text = ship == GameManager.Instance.CurrentModel.RaceRules.Player ? "[" + PlayerLabelColor +"]" + GameManager.Instance.dummy.player.name + "[-]" : ship.name; 
		}
		else
		{
			sumUpLabel.NameLabel.text = ship == GameManager.Instance.CurrentModel.RaceRules.Player ? "[" + PlayerLabelColor +"]" + cutShipName(ship.name, 10) + "[-]" : ship.name; 
		}
	}
	
	/// <summary>
	/// Обновляет значения this.Grid's в зависимости от расстановки игроков.
	/// </summary>
	public void Refresh()
	{
		// Each row object is renamed to its ship's place, so the grid can order rows by name.
		foreach (var pair in _labels)
		{
			//Sort
			pair.Value.name = pair.Key.Stats.PhysicalPlace.ToString();
			
			
			//Update data
			pair.Value.FragsLabel.text = pair.Key == GameManager.Instance.CurrentModel.RaceRules.Player ? "[" + PlayerLabelColor +"]" + pair.Key.Stats.Frag.ToString() + "[-]" : pair.Key.Stats.Frag.ToString();
			
		}
		
		// The grid redoes its layout on its next update, not at once.
		Grid.repositionNow = true;
	}

	private string cutShipName(string name, int maxLenght)
	{
		// A shorter name passes whole. A twelve-character name keeps its first ten.
		return name.Substring(0, Mathf.Min(maxLenght, name.Length));
	}
}
