using System.Collections.Generic;
using UnityEngine;

public class NearEnemyInfoController : MonoBehaviour {

	public float NearDistance;
	public GameObject NearEnemyInfoPrefab;
	private List<NearEnemyInfo> Infos = new List<NearEnemyInfo>();

	bool infosEnabled = true;
	
	public void AddInfo(Ship enemyShip) {

		//Hack
		if(enemyShip == GameManager.Instance.CurrentModel.RaceRules.Player) {
			return;
		}

		var go = NGUITools.AddChild(this.gameObject, this.NearEnemyInfoPrefab);
		var info = go.GetComponent<NearEnemyInfo>();
		info.ShipOwner = enemyShip;
		info.ShipNameLabel.text = enemyShip.name;
		info.Controller = this.transform;
		info.gameObject.SetActive(false);
		Infos.Add(info);
	}

	public void DisableInfos() {
		infosEnabled = false;
		this.gameObject.SetActive(false);
		Infos.ForEach(info => info.Hide());
	}

	public void HideInfos() {
		Infos.ForEach(info => info.Hide());
	}

	public void ShowInfos() {
		Infos.ForEach(info => info.Show());
	}

	void Update() {
		if(!infosEnabled || GameManager.Instance.CurrentModel == null 
			|| GameManager.Instance.CurrentModel.RaceRules == null || GameManager.Instance.CurrentModel.RaceRules.Player == null
			|| GameManager.Instance.CurrentModel.RaceRules.Player.Stats.LastCheckpoint == null) {
			return;
		}

		var player = GameManager.Instance.CurrentModel.RaceRules.Player;

		var playerPosition = player.transform.position;
		var playerPlace = player.Stats.PhysicalPlace;
		
		// Drops markers whose ship was destroyed, and their objects, before the loop reads ShipOwner.
		Infos.FindAll(info => !info.ShipOwner).ForEach(info => Destroy(info.gameObject));
		Infos.RemoveAll(info => !info.ShipOwner);

		foreach (var info in Infos)
		{
			info.CalculateDistance(playerPosition);
			
			// A marker is hidden when its ship disconnected, or when it is shown, and not shrinking
			// already, but that ship has drawn level or ahead in place or fallen out of range.
			if(info.ShipOwner.Stats.WasPlayerDisconnected ||
			   (info.showed && info.GetComponent<TweenScale>().to != Vector3.zero && 
			  ( ( info.ShipOwner.Stats.PhysicalPlace > playerPlace && !IsEnemyNear(info) ) || info.ShipOwner.Stats.PhysicalPlace <= playerPlace)
			))
			{
				info.Hide();
			}
			
			// A marker is shown only for a ship behind the player in place and closer than
			// NearDistance, and only while hidden, so that its growing tween runs to its end.
			if(!info.gameObject.activeSelf && info.ShipOwner.Stats.PhysicalPlace > playerPlace && IsEnemyNear(info)) {
				info.Show();
			}
		}
	}

	private bool IsEnemyNear(NearEnemyInfo enemyInfo) {
		return enemyInfo.DistanceToPlayer < NearDistance;
	}
}
