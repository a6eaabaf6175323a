/*
 * Holds the union store's exp and the item set from its most recent refresh. Each `InitData` call
 * replaces the items wholesale, taking only the first refresh entry under "items", and builds one
 * `UnionStoreItemObj` per item key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;

namespace DataObj
{
    public class UnionStoreObj
    {

        public int UnionStoreExp;
        public string LastRefreshTime;

        public Dictionary<int, UnionStoreItemObj> LastRefreshDict = new Dictionary<int, UnionStoreItemObj>();

        public UnionStoreObj()
        {
        }

        public int Level
        {
            // calc level by exp
            get { return GlobalUtils.GetUnionStoreLevelByExp(UnionStoreExp); }
        }

        public void InitData(IDictionary data)
        {
            if (data == null) return;

            // Clearing first means the dictionary always reflects only this payload. If "items" is
            // missing or empty, it stays empty while LastRefreshTime keeps its old value.
            LastRefreshDict.Clear();

            // 最新的刷新时间
            if (data.Contains("items"))
            {
                var items = data.GetValue<IDictionary>("items");
                foreach (DictionaryEntry entry in items)
                {
                    // The refresh key is stored as the time string; which entry counts as first
                    // depends on the dictionary's enumeration order.
                    LastRefreshTime = Convert.ToString(entry.Key);

                    var refreshMap = (IDictionary) entry.Value;
                    foreach(DictionaryEntry refreshItem in refreshMap)
                    {
                        // Item keys are converted to int and reused both as the object's Key and
                        // as the dictionary key, so duplicate keys keep the last one.
                        var key = Convert.ToInt32(refreshItem.Key);
                        var storeObj = new UnionStoreItemObj {Key = key};
                        storeObj.InitData((IDictionary)refreshItem.Value);
                        LastRefreshDict[key] = storeObj;
                    }
                    // Stops after the first refresh entry, so any later refresh entries are
                    // ignored.
                    break;
                }
            }


            if (data.Contains("exp"))
                UnionStoreExp = data.GetValue<int>("exp");
        }

    }
}
