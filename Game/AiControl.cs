/*
 * Drives a non-player ship by reacting to that ship's own events instead of polling input, and
 * always accelerates. It raises the shield when the ship is aimed at and shields remain. It picks
 * rockets or gun when a target is aimable, and fires nitro whenever nitros remain in normal mode.
 * The constructor wires every one of these subscriptions.
 */
using UnityEngine;

public class AiControl : IControl {

	private SensitivityHandler onSensitivityEvent;
	private bool useShield = false;
	private bool useGun = false;
	private bool useRockets = false;
	public float sensitivity = 1f;
	private Ship ship;
	private float turn;
		
	public AiControl(Ship ship){
		sensitivity = 0.5f;
		this.ship = ship;
		// Each AI ship gets a correction multiplier within 5 of the shared base value, so ships
		// differ slightly.
		ship.ShipMovement.CorrectionMultiplier = GameManager.Instance.aiCorrectionMultiplier + Random.Range(-5f, 5f);
		
		ship.ShipEnergy.AimingEvent += checkShield;
		ship.ShipFight.OnAimEvent += checkAim;
		ship.ShipMovement.mode.NitroAmountEvent += delegate(int amount) {
			checkNitro();
		};
		ship.ShipMovement.mode.MovementChangeEvent += delegate(MovementSpeedMode.MovementType movement) {
			checkNitro();
		};
	}
	
	public void init(){}
	
	public float turning(){
		return turn;
	}
	
	public bool accelerating(){
		return true;
	}
	
	public bool braking(){
		return false;
	}
	
	public bool usingNitro(){
		return false;
	}
	
	public float Sensitivity{
		get{
			return sensitivity;
		} 
		set{
			sensitivity = value;
			if(onSensitivityEvent != null){
				onSensitivityEvent(value);
			}
		}
	}
	
	public bool shield(){
		return useShield;
	}
	
	public bool quickRespawn(){
		return false;
	}
	
	public bool usingMine(){
		return false;
	}
	
	public bool usingGun(){
		return useGun;
	}
	
	public bool usingRockets(){
		return useRockets;
	}
	
	public void setHud ( HUD hud){}
	
	public string Name{
		get{
			return "AI";
		}
	}
	
	public void checkShield(bool isAimed){

		if(isAimed && ship.ShipEnergy.Shields > 0)
			useShield = true;
		else
			useShield = false;
	}
	
	/// <summary>
	/// Rockets win while any remain; with an aimable target but no ammo of either kind, both flags
	/// keep their previous values.
	/// </summary>
	public void checkAim(IDestructable aim){

		if(aim != null && aim.isAimable()){
			if(ship.ShipFight.rockets.Ammo > 0){
				useGun = false;
				useRockets = true;
			} else if (ship.ShipFight.gun.Ammo > 0){
				useGun = true;
				useRockets = false;
			}
		} else {
			useGun = false;
			useRockets = false;
		}
	}
	
	
	public SensitivityHandler OnSensitivityEvent{
		get{
			return onSensitivityEvent;
		}
		set{
			onSensitivityEvent += value;
		}
	}
	
	/// <summary>
	/// Runs on both nitro-count and movement-mode changes, so a nitro is used again as soon as the
	/// ship is in NORMAL mode with nitros left.
	/// </summary>
	private void checkNitro(){
		if(ship.ShipMovement.mode.MType == MovementSpeedMode.MovementType.NORMAL && ship.ShipMovement.mode.Nitros > 0){
			ship.ShipMovement.nitro();
		}
	}
}
