/*
 * Describes one stack in the backpack. InitData sets the item id and count, and every descriptive
 * property reads from the item's config, which is fetched lazily through ConfigUtil and then
 * cached.
 */
using System.Collections;
using Common;

namespace DataObj
{
	public class BackpackItemObj {
		private IDictionary _itemConfig;
		
		public int ItemId;
		public int Num;
		public string ItemKey;
		
		public BackpackItemObj (){}
		
		public string Type
		{
			get { return ItemConfig.GetValue<string>("type");}
		}
		
		public string IconName
		{
			get{ return ItemConfig.GetValue<string>("icon"); }
		}
		
		public string Desc
		{
			get {return ItemConfig.GetValue<string>("desc");}
		}
		
		public string Name
		{
			get{ return ItemConfig.GetValue<string>("name"); }
		}
		
		public string Category
		{
			get{ return ItemConfig.GetValue <string>("cat");}
		}
		
		public int Level
		{
			get{ return ItemConfig.GetValue<int>("level");}
		}
		
		public int Quality
		{
			get{ return ItemConfig.GetValue<int>("quality");}
		}
		
		public IDictionary ItemConfig
		{
			get
			{
				// With ItemId 1005 the path is "item/1005". No lookup happens while ItemId is zero
				// or negative, and once loaded the config stays cached even if ItemId later
				// changes.
				if( _itemConfig == null && ItemId > 0 ){
					_itemConfig = ConfigUtil.GetConfig<IDictionary>("item/" + ItemId);
				}
				
				return _itemConfig;
			}
		}
		
		public void InitData(IDictionary data)
		{
			if(data == null){
				return;
			}
			
			ItemId = data.GetValue<int>("id");
			Num = data.GetValue<int>("num");
		}
	}
}
