using UnityEngine;

public class startLevel1 : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Animation event target: when the intro finishes, the player's room scene is loaded.
	/// </summary>
	public void OnFinishAnim()
	{
		Application.LoadLevel("personal_cab");
	}

}
