/*
 * Fills an announcement record from a parsed dictionary, copying six string values into public
 * fields, each only when its key is present.
 */
using System.Collections;
using Common;

namespace DataObj
{
	public class ActivityNoticeObj {

        public string TitleM;
        public string DurationX;
        public string RangeX;
        public string ContentX;
        public string ThumbnailUrl;
        public string PicUrl;

        public ActivityNoticeObj (){}

        public void InitData(IDictionary data)
        {
            // A null dictionary leaves every field as it was. Absent keys also keep their previous
            // values, so a second InitData call merges the new dictionary over the first rather
            // than clearing fields.
            if(data == null) {
                return;
            }

            if(data.Contains("title_m")) {
                this.TitleM = data.GetValue<string>("title_m");
            }

            if(data.Contains("duration_x")) {
                this.DurationX = data.GetValue<string>("duration_x");
            }

            if(data.Contains("range_x")) {
                this.RangeX = data.GetValue<string>("range_x");
            }

            if(data.Contains("content_x")) {
                this.ContentX = data.GetValue<string>("content_x");
            }

            if(data.Contains("thumbnail_url")) {
                this.ThumbnailUrl = data.GetValue<string>("thumbnail_url");
            }

            if(data.Contains("pic_url")) {
                this.PicUrl = data.GetValue<string>("pic_url");
            }
        }
    }
}
