// Stand-in of the TalkingData analytics API for running the game's scripts outside Unity (not TalkingData's code); every call writes a log line.
using System.Collections.Generic;

public enum AccountType { ANONYMOUS, REGISTERED }

public static class TalkingDataGA
{
    internal static void Log(string call) { UnityEngine.Debug.Log("TalkingData: " + call); }
    public static void OnStart(string appId, string channelId) { TalkingDataGA.Log("OnStart"); }
    public static void OnEnd() { TalkingDataGA.Log("OnEnd"); }
    /// <summary>
    /// The event id and parameters are dropped and the log line names only the call, unlike
    /// TalkingData, which records the event.
    /// </summary>
    public static void OnEvent(string eventId, Dictionary<string, object> parameters) { TalkingDataGA.Log("OnEvent"); }
}

public class TDGAAccount
{
    public static TDGAAccount SetAccount(string accountId) { TalkingDataGA.Log("SetAccount " + accountId); return new TDGAAccount(); }
    public void SetAccountName(string name) { TalkingDataGA.Log("SetAccountName"); }
    public void SetAccountType(AccountType type) { TalkingDataGA.Log("SetAccountType"); }
    public void SetGameServer(string server) { TalkingDataGA.Log("SetGameServer"); }
    public void SetLevel(int level) { TalkingDataGA.Log("SetLevel"); }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double amount, string currency, double virtualAmount, string paymentType) { TalkingDataGA.Log("OnChargeRequest"); }
    public static void OnChargeSuccess(string orderId) { TalkingDataGA.Log("OnChargeSuccess"); }
    public static void OnReward(double virtualAmount, string reason) { TalkingDataGA.Log("OnReward"); }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int number, double price) { TalkingDataGA.Log("OnPurchase"); }
    public static void OnUse(string item, int number) { TalkingDataGA.Log("OnUse"); }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId) { TalkingDataGA.Log("OnBegin"); }
    public static void OnCompleted(string missionId) { TalkingDataGA.Log("OnCompleted"); }
    public static void OnFailed(string missionId, string cause) { TalkingDataGA.Log("OnFailed"); }
}
