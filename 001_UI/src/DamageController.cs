/*
 * Floating HP-change number over a battler card. It lays out one sprite per character of the
 * signed value, grows and rises with iTween, rises again after a delay, then destroys itself. A
 * critical hit makes it grow larger with a spring ease.
 */
using Battle;
using UnityEngine;
using System.Collections.Generic;
using Common;
using System.Collections;

public class DamageController : MonoBehaviour {

    public GameObject Target;
    public List<GameObject> Numbers;

	private const float NumberOffset = 120f;

    public int HpVar { get; set; }

    public bool IsCritical { get; set; }

	void Awake() {


	}

    void Start() {
        //设置显示_数字_贴图

		var dtvtype = HpVar > 0 ? "green_" : "red_";
		// Example: HpVar -70 gives '-', '7', '0' and the sprites red_-, red_7 and red_0; zero
		// gives "+0" in red, since only positive values use green.
		var pcs = string.Format("{0}{1}", HpVar < 0 ? "-" : "+", Mathf.Abs(HpVar)).ToCharArray();

		var initX = CalcInitX(pcs.Length);
		
		for (int i = 0; i < Numbers.Count; i++) {
			var obj = Numbers[i];
			// Slots past the string are hidden, and characters beyond Numbers.Count are not shown.
			if (i < pcs.Length) {
				var tempPos = obj.transform.localPosition;
				obj.transform.localPosition = GlobalUtils.TranformOffset(tempPos, initX + NumberOffset * i, 0, 0);
				var sprite = Numbers[i].GetComponentInChildren<UISprite>();
				sprite.spriteName = dtvtype + pcs[i];
				sprite.MakePixelPerfect();
			}
			else {
				obj.SetActive(false);
			}
		}

		// Every scale and move amount below is divided by this camera ratio.
		var ratioIn = AutoAdaptiveCamera.Instance.DeltaRatio;

        Vector3 to = Vector3.one;
        //爆击
		string type = "easeOutExpo";
        if (IsCritical) {
            to = Vector3.one*2 / ratioIn;
			type = "spring";
        }

		Hashtable hashTable;
		Hashtable dTable;
		Hashtable onDisappearTable = new Hashtable();
        hashTable = new Hashtable();
		hashTable.Add("amount", to);
        hashTable.Add("easetype", type);
        hashTable.Add("time", 0.6f);
        iTween.ScaleAdd(gameObject, hashTable);


        dTable = new Hashtable();
		dTable.Add("amount", new Vector3(0, 1.2f / ratioIn, 0));
        dTable.Add("easetype", type);
        dTable.Add("time", 1f);
        iTween.MoveAdd(gameObject, dTable);

		//消失
		onDisappearTable.Add ("amount", new Vector3 (0, 1 / ratioIn, 0));
		onDisappearTable.Add ("easetype", "easeOutExpo");
		onDisappearTable.Add ("delay", 1.2f);
		onDisappearTable.Add ("time", 1f);
		// The second rise begins after a 1.2 s delay, and its completion destroys the popup.
		onDisappearTable.Add("oncomplete", "OnDisplayDamageComp");
		onDisappearTable.Add("oncompletetarget", this.gameObject);
		iTween.MoveAdd(gameObject, onDisappearTable);
    }
    private void OnDisplayDamageComp() {
		Destroy (this.gameObject);
    }

	//使始终面向做直坐标轴方向
	void LateUpdate() {
        // Copies the main camera's rotation every frame so the number faces it.
        transform.rotation = BattleViewController.Instance.MainCam.gameObject.transform.rotation;
	}

	/// <summary>
	/// Gives the x of the first character so the row is centred on zero: 3 characters give -120
	/// (then -120, 0, 120), and 4 give -180 (then -180, -60, 60, 180).
	/// </summary>
	private float CalcInitX(int count) {
		float result;
		if (count % 2 == 1) {
			result = (count - 1) / 2f * NumberOffset;
		}
		else {
			result = (count - 1) * NumberOffset / 2f;
		}
		return -result;
	}
}
