/*
 * Holds login gift state: the login count, the last claimed day and gift id, and two received
 * flags. InitData copies each field only when its key is present, so absent keys keep their
 * previous values; data must not be null, since Contains is called on it.
 */
using System.Collections;
using Common;

namespace DataObj
{
    public class LoginGiftObj
    {
        public string LastReceivedLoginGiftDay;
        public int LoginTimes;
        public int LastReceivedGiftId;
        public bool IsCoinReceived;
        public bool IsAfpReceived;


        public void InitData(IDictionary data)
        {
            if (data.Contains("loginCount"))
            {
                LoginTimes = data.GetValue<int>("loginCount");
            }

            if (data.Contains("lastReceivedDay"))
            {
                LastReceivedLoginGiftDay = data.GetValue<string>("lastReceivedDay");
            }
            if (data.Contains("receivedGift"))
            {
                LastReceivedGiftId = data.GetValue<int>("receivedGift");
            }
            if (data.Contains("coinReceived"))
            {
                IsCoinReceived = data.GetValue<bool>("coinReceived");
            }
            if (data.Contains("afpReceived"))
            {
                IsAfpReceived = data.GetValue<bool>("afpReceived");

            }
        }
    }
}
