// Replacement of Photon Unity Networking's networked object: PhotonView (RPCs and the observed script's
// serialization), PhotonStream, the [RPC] attribute and Photon.MonoBehaviour. Sent through PhotonNetwork.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;

public enum PhotonTargets
{
    All,
    Others
}

[AttributeUsage(AttributeTargets.Method)]
public class RPC : Attribute { }

/// <summary>The values an owner's observed script writes and the other clients' copies read, in order.</summary>
public class PhotonStream
{
    public readonly bool isWriting;
    internal readonly List<object> values;
    int next;

    internal PhotonStream(bool writing, List<object> values)
    {
        isWriting = writing;
        this.values = values;
    }

    public void SendNext(object obj)
    {
        values.Add(obj);
    }

    public object ReceiveNext()
    {
        return values[next++];
    }
}

public class PhotonView : MonoBehaviour
{
    /// <summary>Set in the scene for scene objects (below 1000); given by InstantiateSceneObject otherwise.</summary>
    public int viewID;

    /// <summary>The owning player's ID; 0 for a scene object, owned by the room's master client.</summary>
    public int ownerId;

    /// <summary>The script whose OnPhotonSerializeView is written by the owner and read by the other clients.</summary>
    public Component observed;

    public bool isMine
    {
        get { return PhotonNetwork.room != null && (ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID); }
    }

    /// <summary>Calls the [RPC] method on this object on the target clients (All: the sender too).</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (PhotonNetwork.room == null)
        {
            Debug.LogError("RPC " + methodName + " can't be sent: not in a room");
            return;
        }
        PhotonNetwork.Send(new JObject { { "t", "rpc" }, { "view", viewID }, { "m", methodName }, { "a", new JArray(Array.ConvertAll(parameters, PhotonNetwork.Encode)) } });
        if (target == PhotonTargets.All) Execute(methodName, parameters);
    }

    internal void Execute(string methodName, object[] args)
    {
        bool found = false;
        foreach (MonoBehaviour script in gameObject.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = Find(script.GetType(), methodName, args.Length, m => m.IsDefined(typeof(RPC)));
            if (method == null) continue;
            Engine.Invoke(script, method, args);
            found = true;
        }
        if (!found) Debug.LogError("PhotonView " + viewID + " has no method " + methodName + " marked with the [RPC] attribute");
    }

    internal void Serialize(PhotonStream stream, PhotonMessageInfo info)
    {
        MethodInfo method = Find(observed.GetType(), "OnPhotonSerializeView", 2, m => m.GetParameters()[0].ParameterType == typeof(PhotonStream));
        if (method != null) Engine.Invoke(observed, method, new object[] { stream, info });
    }

    static MethodInfo Find(Type type, string name, int count, Predicate<MethodInfo> match)
    {
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name && m.GetParameters().Length == count && match(m)) return m;
        return null;
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}
