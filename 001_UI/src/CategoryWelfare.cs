using UnityEngine;

public class CategoryWelfare : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void Display ()
	{
		
	}
}
