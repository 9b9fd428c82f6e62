/*
 * Exposes a network-gated action runner and a status event as a scene singleton.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkChecker : GameObjectSingleton<NetworkChecker>
{
    public event Action<bool> OnNetworkStatusChanged;

    public void DoWithNetworkConnection(Action CallbackAction, Action FailAction = null, bool showErrorOnFail = false, bool needsToastLoading = false)
    {
        // Runs CallbackAction at once if it is non-null. No connectivity check happens in this
        // method.
        if (CallbackAction != null)
        {
            CallbackAction();
        }
    }
}
