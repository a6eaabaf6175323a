/*
 * When the scene starts, sets Dice0 spinning endlessly with iTween: each loop adds -720 degrees of
 * local Z rotation with elastic in-out easing at speed 2000. Dice1 to Dice5 are not animated here.
 */
using UnityEngine;
using System.Collections;
using System.Timers;

public class DiceController : MonoBehaviour {
    public GameObject Dice0;
    public GameObject Dice1;
    public GameObject Dice2;
    public GameObject Dice3;
    public GameObject Dice4;
    public GameObject Dice5;

	// Use this for initialization
	void Start () {
        Vector3 amount = new Vector3(0, 0, -720);
        Hashtable arg = new Hashtable();
        arg.Add("amount", amount);
        arg.Add("islocal", true);
        arg.Add("looptype", iTween.LoopType.loop);
        arg.Add("easetype", iTween.EaseType.easeInOutElastic);
        arg.Add("speed", 2000);

        iTween.RotateAdd(Dice0, arg);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
