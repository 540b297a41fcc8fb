/// <summary>
/// A way to drive a ship: the player's control schemes and the computer's driver.
/// </summary>
public interface IControl
{
	void init();
	float turning();
	bool accelerating();
	bool braking();
	bool usingNitro();
	float Sensitivity { get; set; }
	bool shield();
	bool quickRespawn();
	bool usingMine();
	bool usingGun();
	bool usingRockets();
	void setHud(HUD hud);
	string Name { get; }
}
