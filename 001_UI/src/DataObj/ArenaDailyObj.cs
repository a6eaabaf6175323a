/*
 * Holds per-day arena counters read from a dictionary by InitData. Each counter is copied only
 * when its key exists, so a missing key leaves that int at its prior value, which is zero for a
 * new object.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Common;

namespace DataObj
{
	public class ArenaDailyObj {

        public int ChallengeTimes;
        public int SuccessTimes;
        public int ExtraTimes;
        public int BuyTimes;
        public int FreezeEndTime;

        public ArenaDailyObj()
        {
        }
        
        public void InitData(IDictionary data)
        {
            if (data == null)
            {
                return;
            }

            if (data.Contains("challengeTimes"))
            {
                this.ChallengeTimes = data.GetValue<int>("challengeTimes");
            }
            
            // The stored keys are shorter than the field names: "success" feeds SuccessTimes and
            // "extra" feeds ExtraTimes.
            if (data.Contains("success"))
            {
                this.SuccessTimes = data.GetValue<int>("success");
            }

            if (data.Contains("extra"))
            {
                this.ExtraTimes = data.GetValue<int>("extra");
            }
            
            if (data.Contains("buyTimes"))
            {
                this.BuyTimes = data.GetValue<int>("buyTimes");
            }

            if (data.Contains("freezeEndTime"))
            {
                this.FreezeEndTime = data.GetValue<int>("freezeEndTime");
            }
        }
	}
}
