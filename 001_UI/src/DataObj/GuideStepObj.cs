/*
 * Holds one guide step's id, text, two coordinate pairs, a size and two flags, filled from a
 * config dictionary.
 */
namespace DataObj
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Common;

    public class GuideStepObj
    {
        public int stepId;
        public string info;
        public int dx;
        public int dy;
        public int hx;
        public int hy;
        public int hWidth;
        public int hHeight;
        public bool isGuider;
        public bool isArrow;

        public void InitData(IDictionary data)
        {
            // A null dictionary leaves every field unchanged.
            if (data == null) return;

            // Each key is read only if it is present, so partial data can be passed and absent
            // keys keep their current or default values; the key "id" fills stepId.
            if(data.Contains("id"))
            {
                stepId = data.GetValue<int>("id");
            }
            if(data.Contains("info"))
            {
                info = data.GetValue<string>("info");
            }
            if(data.Contains("dx"))
            {
                dx = data.GetValue<int>("dx");
            }
            if(data.Contains("dy"))
            {
                dy = data.GetValue<int>("dy");
            }
            if(data.Contains("hx"))
            {
                hx = data.GetValue<int>("hx");
            }
            if(data.Contains("hy"))
            {
                hy = data.GetValue<int>("hy");
            }
            if(data.Contains("hWidth"))
            {
                hWidth = data.GetValue<int>("hWidth");
            }
            if(data.Contains("hHeight"))
            {
                hHeight = data.GetValue<int>("hHeight");
            }
            if(data.Contains("isGuider"))
            {
                // isGuider and isArrow stay false unless their keys are given.
                isGuider = data.GetValue<bool>("isGuider");
            }
            if(data.Contains("isArrow"))
            {
                isArrow = data.GetValue<bool>("isArrow");
            }
        }
    }
}
