/*
 * Reacts only to connection completion. It casts the result byte to GameNetworkConnectionState and
 * raises ConnectionRequestDelegate.RaiseOnConnectToNetwork for any outcome, while the other
 * callbacks do nothing.
 */
using com.shephertz.app42.gaming.multiplayer.client.events;
using com.shephertz.app42.gaming.multiplayer.client.listener;
using com.shephertz.app42.paas.sdk.csharp.user;
using UnityEngine;

public class ConnectionReqListener : ConnectionRequestListener
{
    #region Implementation of ConnectionRequestListener
    public ConnectionReqListener() { }
    
    public void onConnectDone(ConnectEvent eventObj)
    {
        //for checking it is connect or not
        Debug.Log("Connection Done");

        //connect or not and getting result
        GameNetworkConnectionState state = (GameNetworkConnectionState)eventObj.getResult();
        
        //from giving connection requestdelegate it is connecting or not
        ConnectionRequestDelegate.RaiseOnConnectToNetwork(state);
    }

    public void onLog(string message)
    {
        //for nothing
    }

    public void onDisconnectDone(ConnectEvent eventObj)
    {
        //for nothing

    }

    public void onInitUDPDone(byte resultCode)
    {
    }

    public void onGameStopped(string sender, string roomId)
    {
        //for nothing
    }
    #endregion Implementation of ConnectionRequestListener
}
