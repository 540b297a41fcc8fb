using UnityEngine;

public class Player : MonoBehaviour {

	/// <summary>
	/// Must be assigned in the Inspector before SetLabel runs, or setting its text throws.
	/// </summary>
	public TextMesh textmesh;

	// Use this for initialization
	void Start () {
	}
	
	private void SetLabel(string labeltext)
	{
		textmesh.text = labeltext;
	}
}
