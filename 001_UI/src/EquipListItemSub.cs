/*
 * Shows an equip's rune sockets. The EquipInfo setter maps rune keys 1 to 3 onto Runes slots 0 to
 * 2, and a missing key passes null, so that slot shows as empty.
 */
using UnityEngine;
using DataObj;

public class EquipListItemSub : MonoBehaviour
{
    public EquipListItem EquipItem;
    public RuneItemInfo[] Runes;
    private EquipObj eInfo;
    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }

    public EquipObj EquipInfo
    {
        set
        {
            eInfo = value;
            for (int i = 0; i < 3; ++i)
            {
                if (eInfo.Runes.ContainsKey(i + 1))
                {
                    Runes[i].RuneInfo = eInfo.Runes[i + 1];
                }
                else
                {
                    Runes[i].RuneInfo = null;
                }
            }
        }
    }
}
