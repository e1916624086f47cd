// Stand-in for Photon PUN classic (Photon, PhotonNetwork, PhotonView, ExitGames.Client.Photon):
// not Photon. One client in this process and a room held in memory, no server; RPCs for this
// client run at once, those for the others are only noted in PhotonNetwork.sent.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
    /// <summary>A missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out var v) ? v : null;
            set => base[key] = value;
        }

        internal void Merge(Hashtable changes)
        {
            if (changes != this) foreach (var p in changes) this[p.Key] = p.Value;
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class PunBehaviour : MonoBehaviour { }
}

public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, AllBuffered, OthersBuffered }

public enum ConnectionState { Disconnected, Connected }

public class PhotonMessageInfo { }

public class PhotonPlayer
{
    public int ID;
    public string name;
    public Hashtable customProperties = new Hashtable();
    public bool isMasterClient => PhotonNetwork.playerList[0] == this;
    public void SetCustomProperties(Hashtable changes) => customProperties.Merge(changes);
    public static PhotonPlayer Find(int id) => PhotonNetwork.playerList.FirstOrDefault(p => p.ID == id);
}

public class Room
{
    public Hashtable customProperties = new Hashtable();

    /// <summary>Merges into the live table and tells every active behaviour.</summary>
    public void SetCustomProperties(Hashtable changes)
    {
        customProperties.Merge(changes);
        Engine.Broadcast("OnPhotonCustomRoomPropertiesChanged", changes);
    }
}

public class PhotonStream
{
    readonly List<object> values = new List<object>();
    int next;
    public bool isWriting;
    public PhotonStream(bool write, params object[] received) { isWriting = write; values.AddRange(received); }
    public void SendNext(object o) => values.Add(o);
    public object ReceiveNext() => values[next++];
    public void Serialize<T>(ref T v) { if (isWriting) SendNext(v); else v = (T)ReceiveNext(); }
    public object[] ToArray() => values.ToArray();
}

public class PhotonView : Behaviour
{
    public int viewID;
    public PhotonPlayer owner;
    public bool isMine => owner == PhotonNetwork.player;

    public void TransferOwnership(PhotonPlayer player) => owner = player;

    public static PhotonView Find(int id) => Engine.Live<PhotonView>().FirstOrDefault(v => v.viewID == id);

    public void RPC(string methodName, PhotonTargets target, params object[] args) =>
        Deliver(methodName, target == PhotonTargets.All || target == PhotonTargets.AllBuffered, target, args);

    public void RPC(string methodName, PhotonPlayer target, params object[] args) =>
        Deliver(methodName, target == PhotonNetwork.player, target?.name, args);

    void Deliver(string methodName, bool here, object to, object[] args)
    {
        var calls = gameObject.components.OfType<UnityEngine.MonoBehaviour>()
            .Select(c => (c, m: Engine.Method(c.GetType(), methodName)))
            .Where(x => x.m != null && x.m.IsDefined(typeof(PunRPC), false)).ToList();
        if (calls.Count == 0) throw new MissingMethodException("no [PunRPC] " + methodName + " on " + gameObject.name);
        if (!here) PhotonNetwork.sent.Add($"{gameObject.name} {methodName}({string.Join(", ", args)}) to {to}");
        else foreach (var (c, m) in calls) Engine.Call(c, m, args);
    }

    /// <summary>The host delivers an RPC that arrives for this view.</summary>
    public void Receive(string methodName, params object[] args) => Deliver(methodName, true, null, args);

    /// <summary>Hands the stream to every component of this object that syncs its state.</summary>
    public void Serialize(PhotonStream stream)
    {
        foreach (var c in gameObject.components.OfType<UnityEngine.MonoBehaviour>().ToList())
            Engine.Send(c, "OnPhotonSerializeView", stream, new PhotonMessageInfo());
    }
}

public static class PhotonNetwork
{
    public static PhotonPlayer player;
    public static PhotonPlayer[] playerList = new PhotonPlayer[0];
    public static Room room;
    public static ConnectionState connectionState;
    public static string playerName;
    /// <summary>RPCs that went to other clients.</summary>
    public static List<string> sent = new List<string>();
    static int views;

    /// <summary>Host side: this client is alone in a new room with these properties.</summary>
    public static void JoinRoom(Hashtable properties)
    {
        player = new PhotonPlayer { ID = 1, name = playerName };
        playerList = new[] { player };
        room = new Room();
        room.customProperties.Merge(properties);
        connectionState = ConnectionState.Connected;
        sent.Clear();
        views = 0;
    }

    /// <summary>Host side: another player joins.</summary>
    public static PhotonPlayer Join(string nick)
    {
        var p = new PhotonPlayer { ID = playerList.Max(x => x.ID) + 1, name = nick };
        playerList = playerList.Append(p).ToArray();
        return p;
    }

    /// <summary>Host side: the connection is lost.</summary>
    public static void Fail()
    {
        connectionState = ConnectionState.Disconnected;
        Engine.Broadcast("OnConnectionFail");
    }

    /// <summary>Clones the prefab of that name from Resources with a new view, owned by this
    /// player or, for the host, by another.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, PhotonPlayer owner = null)
    {
        var prefab = Resources.Load<GameObject>(prefabName);
        var view = prefab.GetComponent<PhotonView>() ?? prefab.AddComponent<PhotonView>();
        view.owner = owner ?? player;
        view.viewID = view.owner.ID * 1000 + ++views;
        return UnityEngine.Object.Instantiate(prefab, position, rotation);
    }

    public static void LeaveRoom() => room = null;
    public static void Disconnect() => connectionState = ConnectionState.Disconnected;
}

/// <summary>PUN's round timer as the project uses it: the seconds of the round left since it was
/// enabled.</summary>
public class InRoomRoundTimer : UnityEngine.MonoBehaviour
{
    public int SecondsPerTurn = 5;
    float start;
    public double reamingTime => Math.Max(0, SecondsPerTurn - (Time.time - start));
    void OnEnable() => start = Time.time;
}
