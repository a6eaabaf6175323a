/*
 * Spawns copies of a hidden template die, stacks them above it, gives each a random Value and
 * starts its rotation, then sets IsStop on all of them two seconds later through a delayed call.
 * ChangeLuck calls ChangeLuck on each die whose Type is not DiceType.金币 and schedules the same
 * stop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Timers;

public class DiceController2 : MonoBehaviour {

    /// <summary>
    /// 骰子对象
    /// </summary>
    public Transform Dice;

    /// <summary>
    /// 生成的骰子列表
    /// </summary>
    private IList<Dice> DiceList;

	// Use this for initialization
	void Start () {
        Dice.gameObject.SetActive(false);
        this.RollDice(6);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// 随机生成骰子
    /// </summary>
    /// <param name="num">骰子数量</param>
    public void RollDice(int num)
    {
        if(null == DiceList)
        {
            DiceList = new List<global::Dice>();
        }

        for (int i = 0; i < num; i++)
        {
            Transform t = Instantiate(Dice) as Transform;
            // The template was deactivated in Start, so each clone starts inactive and must be
            // switched on.
            t.gameObject.SetActive(true);
            t.parent = Dice.parent;
            t.localScale = Dice.localScale;

            Vector3 position = Dice.localPosition;
            // Each die sits 100 units above the one before: i = 0 lands at +100 and i = 5 at +600.
            position.y += (i + 1) * 100;
            t.localPosition = position;

            Dice dice = t.GetComponent<Dice>();

            dice.Value = NGUITools.RandomRange(0, 5);
            dice.StartRotation();

            DiceList.Add(dice);
        }

        Invoke("StopTest", 2);
    }

    /// <summary>
    /// 停止移动
    /// </summary>
    private void StopTest()
    {
        // DiceList keeps every die spawned so far, so this also stops dice from earlier rolls.
        foreach (var d in DiceList)
        {
            d.IsStop = true;
        }
    }

    /// <summary>
    /// 改变运气
    /// </summary>
    public void ChangeLuck()
    {
        float b = 0 ;
        foreach (var d in DiceList)
        {
            if (d.Type != DiceType.金币)
            {
                d.ChangeLuck();
                b += 0.1f;
            }
        }
        Invoke("StopTest", 2);
    }
}
