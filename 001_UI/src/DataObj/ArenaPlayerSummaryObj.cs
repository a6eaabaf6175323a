/*
 * Turns one arena ranking entry into a summary. Seven fields are read directly, and an optional
 * "battleHeros" map becomes a dictionary of HeroObj under the same keys.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Common;

namespace DataObj
{
	public class ArenaPlayerSummaryObj {
		
		public string Id;
		public string Name;
		public string Icon;
		public int  Level;
		public int FightPower;
		public int Rank;
		public string SFX;
		public Dictionary<string, HeroObj> BattleHeros;
		
		public ArenaPlayerSummaryObj ()
		{
		}
		
		public void InitData(IDictionary data)
		{
			if(data == null) {
				return;
			}
			
			// These seven reads have no Contains guard, so each key is read whether or not it is
			// present; FightPower comes from the "flightPower" key.
			this.Id = data.GetValue<string>("id");
			this.Name = data.GetValue<string>("name");
			this.Icon = data.GetValue<string>("icon");
			this.Level = data.GetValue<int>("level");
			this.FightPower = data.GetValue<int>("flightPower");
			this.Rank = data.GetValue<int>("rank");
			this.SFX = data.GetValue<string>("sfxId"); 
			
			if(data.Contains("battleHeros") && data["battleHeros"] is IDictionary) {
				BattleHeros = new Dictionary<string, HeroObj>();
				// Each key must be a string because of the cast below, and each value must be a
				// dictionary that is parsed into a new HeroObj.
				foreach(DictionaryEntry kv in ((IDictionary)data["battleHeros"])) {
					
					HeroObj heroObj = new HeroObj();
					heroObj.InitData((IDictionary)kv.Value);
					
					BattleHeros[(string)kv.Key] = heroObj;
				}
			}
		}
    }
}
