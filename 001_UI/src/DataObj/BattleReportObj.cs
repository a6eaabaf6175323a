/*
 * Holds one battle report entry, copying each field from the dictionary only when its key is
 * present; the "dt" key fills RobDate.
 */
using System.Collections.Generic;
using System.Collections;
using Common;

namespace DataObj
{
	public class BattleReportObj {
		
		public string PlayerId;
		public string PlayerName;
		public int Gold;
		public int RobDate;
		public string Type;
		public int Rank;
		public int Id;
		public int Status;
		
		public BattleReportObj (){}
		
		/// <summary>
		/// The dictionary must not be null, because there is no guard before the first Contains
		/// call.
		/// </summary>
		public void InitData(IDictionary data)
		{
			if(data.Contains("playerId")) {
				PlayerId = data.GetValue<string>("playerId");
			}
			
			if(data.Contains("playerName")) {
				PlayerName = data.GetValue<string>("playerName");
			}
			
			if(data.Contains("gold")) {
				Gold = data.GetValue<int>("gold");
			}
			
			if(data.Contains("dt")) {
				RobDate = data.GetValue<int>("dt");
			}
			
			if(data.Contains("status")) {
				Status = data.GetValue<int>("status");
			}
			
			if(data.Contains("rank")) {
				Rank = data.GetValue<int>("rank");	
			}
			
			if(data.Contains("type")) {
				Type = data.GetValue<string>("type");	
			}
		}
		
		/// <summary>
		/// Calling Equals on the literal keeps this false, with no exception, when Type was never
		/// set.
		/// </summary>
		public bool IsArena()
		{
			return "arena".Equals(Type);
		}
    }
}
