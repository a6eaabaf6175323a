/*
 * Builds the exchange list on the first RefreshUi call only, because later calls find ItemList
 * already set. That first call clones the template eight times into the grid container. It then
 * hands each entry of "main/exchangeHeroGradeCost", with a hero id as key and a price as value, to
 * the next item in order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Common;
using DataObj;
using RemoteService;


public class PanelExchangeInn : MonoBehaviour {
	
	public GameObject Container;
	public GameObject Item;
	
	private IList<HeroSoulItem> ItemList;
	
	// Use this for initialization
	void Start () {
		Item.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void RefreshUi()
	{
		Init();
	}
	
	
	void Init()
	{
		if (ItemList == null)
		{
			ItemList = new List<HeroSoulItem>();
			for (int i = 0; i < 8; i++)
			{
				//构造8个
				GameObject obj = UnityEngine.Object.Instantiate(Item) as GameObject;
				obj.AddGameObjectChild(Container);
				ItemList.Add(obj.GetComponent<HeroSoulItem>());				
			}
			
			int index = 0;
		
			var config = Common.ConfigUtil.GetConfig<IDictionary>("main/exchangeHeroGradeCost");
			foreach(DictionaryEntry kv in config)
			{
				var hId = int.Parse(kv.Key.ToString());
				var price = int.Parse(kv.Value.ToString());
				var item = ItemList[index];
				item.Price = price;
				// Price is set before HeroId, so the price label is already filled when the hero
				// details are drawn.
				item.HeroId = hId;
				index++;
			}
			Container.GetComponent<UIGrid>().repositionNow = true;
		}
		
	
	}
}
