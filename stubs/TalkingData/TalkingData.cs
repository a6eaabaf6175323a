// Stand-in of the TalkingData analytics API for running the game's scripts outside Unity (not TalkingData's code); every call does nothing.
using System.Collections.Generic;

public enum AccountType { ANONYMOUS, REGISTERED }

public static class TalkingDataGA
{
    public static void OnStart(string appId, string channelId) { }
    public static void OnEnd() { }
    public static void OnEvent(string eventId, Dictionary<string, object> parameters) { }
}

public class TDGAAccount
{
    public static TDGAAccount SetAccount(string accountId) { return new TDGAAccount(); }
    public void SetAccountName(string name) { }
    public void SetAccountType(AccountType type) { }
    public void SetGameServer(string server) { }
    public void SetLevel(int level) { }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double amount, string currency, double virtualAmount, string paymentType) { }
    public static void OnChargeSuccess(string orderId) { }
    public static void OnReward(double virtualAmount, string reason) { }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int number, double price) { }
    public static void OnUse(string item, int number) { }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId) { }
    public static void OnCompleted(string missionId) { }
    public static void OnFailed(string missionId, string cause) { }
}
