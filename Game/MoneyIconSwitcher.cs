/*
 * Sets the attached UISprite's sprite name, scale and local position from either the singleplayer
 * or multiplayer field set, depending on whether multiplayer is active.
 */
using UnityEngine;

public class MoneyIconSwitcher : MonoBehaviour
{
    public string SingleplayerSpriteName;
    public string MultiplayerSpriteName;
    public Vector3 SingleplayerSpritePos;
    public Vector3 MultiplayerSpritePos;
    public Vector3 SingleplayerSpriteScale;
    public Vector3 MultiplayerSpriteScale;

	/// <summary>
	/// This runs only once, at Start, so a later change to the multiplayer state does not switch
	/// the icon on an instance that already exists.
	/// </summary>
	private void Start ()
    {
        this.GetComponent<UISprite>().spriteName = GameManager.Instance.multiplayer.IsActive ? this.MultiplayerSpriteName : this.SingleplayerSpriteName;
        this.transform.localScale = GameManager.Instance.multiplayer.IsActive ? this.MultiplayerSpriteScale : this.SingleplayerSpriteScale;
        this.transform.localPosition = GameManager.Instance.multiplayer.IsActive ? this.MultiplayerSpritePos : this.SingleplayerSpritePos;
	}
}
