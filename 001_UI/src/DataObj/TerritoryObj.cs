/*
 * Holds a territory's icon, size scale, status and two end times, filled from a dictionary, and
 * turns the numeric scale and status into display names.
 */
using System;
using System.Collections;
using Common;

namespace DataObj
{
    public class TerritoryObj
    {
        public string Icon;
        public int Scale;
        public int Status;
        public int AvoidWarEndTime;
        public int FreshHandProtectEndTime;

        public string ScaleName
        {
            get
            {
                return this.getScaleName(Scale);
            }
        }

        public int NextScale
        {
            get
            {
                // Capped at 5, the largest scale that has a name: scale 2 gives 3, and scale 5
                // stays 5.
                return Math.Min(this.Scale + 1, 5);
            }
        }

        public string NextScaleName
        {
            get
            {
                return this.getScaleName(this.NextScale);
            }
        }

        /// <summary>
        /// A scale outside 1 to 5 returns an empty string.
        /// </summary>
        public string getScaleName(int scale)
        {
            string str = string.Empty;
            switch (scale)
            {
                case 1:
                    str = "小"; break;
                case 2:
                        str = "中"; break;
                case 3:
                        str = "大"; break;
                case 4:
                        str = "巨大"; break;
                case 5:
                        str = "超级"; break;
            }
            return str;
        }

        public string StatusName
        {
            get
            {
                // Only statuses 1, 2, 4 and 6 have names; any other value, including 3 and 5,
                // returns an empty string.
                string str = string.Empty;
                switch (Status)
                {
                    case 1:
                        str = "常态"; break;
                    case 2:
                        str = "新手保护"; break;
                    case 4:
                        str = "掠夺保护"; break;
                    case 6:
                        str = "免战"; break;
                }
                return str;
            }
        }

        public void InitData(IDictionary data)
        {
            // Fields whose keys are missing keep their values. The keys refuseFightEndTime and
            // protectEndTime fill AvoidWarEndTime and FreshHandProtectEndTime.
            if (data == null) return;
            if (data.Contains("icon")) this.Icon = data.GetValue<string>("icon");
            if (data.Contains("scale")) this.Scale = data.GetValue<int>("scale");
            if (data.Contains("status")) this.Status = data.GetValue<int>("status");
            if (data.Contains("refuseFightEndTime")) this.AvoidWarEndTime = data.GetValue<int>("refuseFightEndTime");
            if (data.Contains("protectEndTime")) this.FreshHandProtectEndTime = data.GetValue<int>("protectEndTime");
        }

        #region override Object
        public override string ToString()
        {
            // Reports only the icon, scale and status; the two end times are left out.
            return string.Format("icon:{0},scale:{1},status:{2}", Icon, Scale, Status);
        }
        #endregion override Object
    }
}
