/*
 * Builds a guide's id, name, level and ordered steps from a config dictionary.
 */
namespace DataObj
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Common;

    public class UserGuideObj
    {
        public int gId;
        public string name;
        public int level;
        public List<GuideStepObj> stepsList;

        public void InitData(IDictionary data)
        {
            if (data == null)
            {
                return;
            }
            if (data.Contains("id"))
            {
                gId = data.GetValue<int>("id");
            }
            if (data.Contains("name"))
            {
                name = data.GetValue<string>("name");
            }
            if (data.Contains("level"))
            {
                level = data.GetValue<int>("level");
            }
            if (data.Contains("steps"))
            {
                // A present "steps" key replaces any earlier list; without it, stepsList keeps its
                // prior value, which is null at first.
                stepsList = new List<GuideStepObj>();
                var listSteps = data.GetValue<List<object>>("steps");
                foreach (object step in listSteps)
                {
                    GuideStepObj stepObj = new GuideStepObj();
                    // Each element is cast to IDictionary, so a non-dictionary element throws
                    // InvalidCastException, while a null one yields a step with default fields.
                    stepObj.InitData((IDictionary)step);
                    stepsList.Add(stepObj);
                }
            }
        }
    }
}
