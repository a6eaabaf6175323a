using UnityEngine;

/// <summary>
/// Activity tab. Display takes no data and draws nothing.
/// </summary>
public class CategoryActivity : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	internal void Display ()
	{

	}
}
