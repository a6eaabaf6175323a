/*
 * Shows the player's union rune-combine level and the success bonus read from the
 * "main/unionCombineRuneRate" config. Whenever it is enabled, it hides itself if the player has no
 * union. Otherwise it fetches union info when not yet loaded and then refreshes the labels.
 */
using System.Collections;
using Common;
using UnityEngine;

public class UnionRuneCompositeInfo : MonoBehaviour
{
    public UILabel LabelLevel;
    public UILabel LabelSuccessRate;

    void Start()
    {
        RefreshVal();
    }

    void Update()
    {

    }

    void OnEnable()
    {
        Init();
    }

    void Init()
    {
        var unionId = Common.GlobalData.Player.UnionId;
        if (unionId <= 0)
        {
            gameObject.SetActive(false);
            return;
        }

        if (GlobalData.Player.Union == null)
        {
            // The overlay sits on this object during the fetch. The reply refreshes whether or not
            // it succeeded, so a failed fetch shows level 0.
            Waiting.Display(gameObject, Vector3.zero, 0.4f);
            RemoteClient.Instance.GetUnionInfo(unionId, (RemoteService.RemoteServiceResponseResult result) =>
            {
                Waiting.Remove(gameObject);
                RefreshVal();
            });
        }
        else
        {
            RefreshVal();
        }


    }

    void RefreshVal()
    {
        int lvVal = 0;
        if (GlobalData.Player.Union != null)
        {
            lvVal = GlobalData.Player.Union.UnionRuneLevel;
        }

        LabelLevel.text = string.Format("公会宝石合成: Lv{0}", lvVal);
        var dict = ConfigUtil.GetConfig<IDictionary>("main/unionCombineRuneRate");
        // The config is keyed by level as a string. For an unlisted level, the label hints at the
        // lowest "max" across all entries.
        if (!dict.Contains(lvVal.ToString()))
        {
            LabelSuccessRate.text = string.Format("{0}级后增加宝石合成概率", GetMinUnionRuneLevel(dict));
        }
        else
        {
            var info = dict.GetValue<IDictionary>(lvVal.ToString());
            int upLevel = info.GetValue<int>("max");
            float rate = info.GetValue<float>("rate");
            // The shown rate has a floor of 5%: a rate of 0.02 displays as "5%" through the {1:0%}
            // format.
            if (rate < 0.05f)
            {
                rate = 0.05f;
            }

            LabelSuccessRate.text = string.Format("提高{0}级以下宝石成功率: {1:0%}", upLevel, rate);
        }
    }

    int GetMinUnionRuneLevel(IDictionary dict)
    {
        // Starting at 100 means an empty config yields 100.
        int minLevel = 100;
        foreach (DictionaryEntry entry in dict)
        {
            var v = (entry.Value as IDictionary).GetValue<int>("max");
            if (minLevel > v)
            {
                minLevel = v;
            }
        }
        return minLevel;
    }
}
