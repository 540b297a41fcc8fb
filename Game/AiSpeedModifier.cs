using UnityEngine;
using System.Collections;

/// <summary>
/// Class which is putting speed modifier on ai ship based on distance to player
/// </summary>
public class AiSpeedModifier : MonoBehaviour
{
	private const float CHECK_POSITION_TIME = 1f;

	private enum PositionRelativeToPlayer : byte
	{
		Ahead,
		Close,
		Behind
	}

	#region Public Fields
	public Ship Ship;
	#endregion

	#region Private Fields
	private float _behindTriggerDistance;
	private float _aheadTriggerDistance;
	private float _closeTriggerDistance;
	private float _speedModifier;
	private Movement _shipMovment;
	private Ship _ship;
	private PlayerShip _player;
	private PositionRelativeToPlayer _positionRelativeToPlayer = PositionRelativeToPlayer.Close;
	private float _originalCurrentMaxSpeed;
	#endregion

	#region Properties
	public Movement ShipMovment
	{
		get
		{
			return _shipMovment;
		}
		set
		{
			_shipMovment = value;
		}
	}
	#endregion

	#region Unity Functions
	void Start()
	{
		SingleplayerMode.AiSpeedModifier aiSpeedModifierConfig = GameManager.Instance.CurrentModel.GetAiSpeedModifier();
		_speedModifier = aiSpeedModifierConfig.AiDistanceSpeedModifier;
		_player = GameManager.Instance.CurrentModel.RaceRules.Player;
		_behindTriggerDistance = aiSpeedModifierConfig.AiBehindTriggerDistance;
		_aheadTriggerDistance = aiSpeedModifierConfig.AiAheadTriggerDistance;
		_closeTriggerDistance = aiSpeedModifierConfig.AiCloseTriggerDistance;
		// Saves the base max speed so the distance offset is added to it and not applied twice.
		_originalCurrentMaxSpeed = ShipMovment.mode.ActualCurrentMaxSpeed;

		// Adds this ship's distance rule to the max speed read by its movement.
		ShipMovment.mode.MaxSpeedModifier += ModifyMaxSpeedOfMovment;
		StartCoroutine(CheckDistanceToPlayerCorutine());
	}

    void OnDestroy()
    {
        this.StopAllCoroutines();
    }

	private IEnumerator CheckDistanceToPlayerCorutine()
	{
		// Re-checks position once per second; the max speed is set again, so that the movement
		// reads it through the modifier, only when the relative position changes.
		while (true)
		{
			PositionRelativeToPlayer prevRelPos = _positionRelativeToPlayer;
			CheckDistanceToPlayer();
			if (prevRelPos != _positionRelativeToPlayer)
			{
				ShipMovment.mode.CurrentMaxSpeed = _originalCurrentMaxSpeed;
			}
			yield return new WaitForSeconds(CHECK_POSITION_TIME);
		}
	}

	private void CheckDistanceToPlayer()
	{
		int playerPlace = _player.Stats.Place;
		int aiPlace = Ship.Stats.Place;

		// Destruction races rank by physical place rather than race place.
		if ((GameManager.Instance.CurrentModel.RaceRules is DestructionRace) || (GameManager.Instance.CurrentModel.RaceRules is MultiplayerDestructionRace))
		{
			playerPlace = _player.Stats.PhysicalPlace;
			aiPlace = Ship.Stats.PhysicalPlace;
		}

		// Currently we ignore situation, when AI is behind player and has finished this lap and player hasn't, because AI will be on the first checkpoint and player on the last one
		if ((_player.Stats.LastCheckpoint == null) || (Ship.Stats.LastCheckpoint == null) || _player.Stats.IsOffroad || Ship.Stats.IsOffroad)
		{
			return;
		}

		float distance;

		// Check RACE case (we're behind of player in the race)
		if (playerPlace < aiPlace)
		{
			// If we're already behind the player, ignore checkpoints check, don't decrease speed
			if (_positionRelativeToPlayer == PositionRelativeToPlayer.Behind)
			{
				return;
			}

			// sum up distance to player
			distance = Vector3.Distance(_player.transform.position, _player.Stats.LastCheckpoint.transform.position);
			for (RaceCheckpoint chk = _player.Stats.LastCheckpoint; chk != Ship.Stats.LastCheckpoint; chk = chk.PrevCheckpoint)
			{
				distance += chk.DistanceToPreviousCheckpoint;
			}
			distance -= Vector3.Distance(Ship.transform.position, Ship.Stats.LastCheckpoint.transform.position);

			// Check if we're too close
			if (distance >= _behindTriggerDistance)
			{
				_positionRelativeToPlayer = PositionRelativeToPlayer.Behind;
			}
			else if (_positionRelativeToPlayer == PositionRelativeToPlayer.Ahead)
			{
				_positionRelativeToPlayer = PositionRelativeToPlayer.Close;
			}
		}
		else if (playerPlace > aiPlace) // Check if we're ahead of the player, in this case check distance to checkpoint settings
		{
			// sum up distance to player
			distance = Vector3.Distance(Ship.transform.position, Ship.Stats.LastCheckpoint.transform.position);
			for (RaceCheckpoint chk = Ship.Stats.LastCheckpoint; chk != _player.Stats.LastCheckpoint; chk = chk.PrevCheckpoint)
			{
				distance += chk.DistanceToPreviousCheckpoint;
			}
			distance -= Vector3.Distance(_player.transform.position, _player.Stats.LastCheckpoint.transform.position);

			if (_positionRelativeToPlayer == PositionRelativeToPlayer.Ahead && distance <= _closeTriggerDistance)
			{
				//We're ahead, player came close
				_positionRelativeToPlayer = PositionRelativeToPlayer.Close;
			}
			else if (_positionRelativeToPlayer != PositionRelativeToPlayer.Ahead && distance >= _aheadTriggerDistance)// Player is far behind
			{
				_positionRelativeToPlayer = PositionRelativeToPlayer.Ahead;
			}
		}
	}

	/// <summary>
	/// Recomputes the position on each read and treats the incoming value as the new base, e.g.
	/// base 200 with modifier 20 gives 220 behind and 180 ahead.
	/// </summary>
	private float ModifyMaxSpeedOfMovment(float currentMaxValue)
	{
		CheckDistanceToPlayer();

		_originalCurrentMaxSpeed = currentMaxValue;

		if (_positionRelativeToPlayer == PositionRelativeToPlayer.Behind)
		{
			return currentMaxValue + _speedModifier;
		}
		else if (_positionRelativeToPlayer == PositionRelativeToPlayer.Ahead)
		{
			return currentMaxValue - _speedModifier;
		}
		else
		{
			return currentMaxValue;
		}
	}
	#endregion
}
