/*
 * Callback signatures for account login, logout and purchase results. Identity arrives as a uid,
 * user name, token and integer login type. Billing outcomes arrive as a message, as JSON text, or
 * as a state code together with JSON.
 */
using UnityEngine;

namespace Script.Login.Renrenor
{    
    public delegate void BillingFailEvent( string message );
    public delegate void BillingSuccessEvent( string json );
    public delegate void GuestUpgradeEvent(string uid, string userName, string token, int loginType);
    public delegate void HostErrorEvent();
    public delegate void Init(bool isSuccess, string error);
    public delegate void LoginEvent(string uid, string userName, string token, int loginType);
    public delegate void LoginFailEvent(string message);
    public delegate void LogoutEvent();
    public delegate void ThirdPartyBillingResultEvent(int state, string json);
}
