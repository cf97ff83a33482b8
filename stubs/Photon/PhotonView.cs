// Stand-in for the Photon networking client and its server: not rebuilt. The clients of one room
// live in this one process; each copy of a view knows its id, its owner and the client holding it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>A player in the room; each one stands for one client.</summary>
public class PhotonPlayer { }

public class PhotonView : MonoBehaviour
{
    private static readonly List<PhotonView> copies = new List<PhotonView>();

    public int viewID;
    public PhotonPlayer owner;
    /// <summary>The player whose client holds this copy of the view.</summary>
    public PhotonPlayer client;

    public bool isMine { get { return owner == client; } }

    void Awake() { copies.Add(this); }

    /// <summary>
    /// Calls the [RPC] method of that name on the components of this view's copy in each listed
    /// player's client, and on no other.
    /// </summary>
    public void RPC_ToListOfPlayers(string methodName, PhotonPlayer[] players, params object[] args)
    {
        foreach (PhotonView copy in copies.ToArray())
        {
            if (copy.viewID != viewID || Array.IndexOf(players, copy.client) < 0) continue;
            foreach (Component c in copy.gameObject.components)
            {
                MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null && m.IsDefined(typeof(RPC), false))
                    m.Invoke(c, args);
            }
        }
    }
}
