// Stand-in for Photon PUN classic (not Photon): one process, offline, in a room from the start; an RPC
// runs at once on the view's own object.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}

public class PhotonPlayer { }

public enum PhotonTargets { AllBuffered }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonView : Photon.MonoBehaviour
{
    static int lastViewID;

    public int viewID = ++lastViewID;
    /// <summary>The player who owns the view; the local player's views are its own.</summary>
    public PhotonPlayer owner;

    public bool isMine => owner == PhotonNetwork.player;

    /// <summary>Finds a view in the scene, on an inactive object too.</summary>
    public static PhotonView Find(int viewID) => Engine.All<PhotonView>().FirstOrDefault(v => v.viewID == viewID);

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        foreach (UnityEngine.Component c in gameObject.components)
        {
            MethodInfo method = Engine.Method(c.GetType(), methodName, parameters.Length);
            if (method != null && method.IsDefined(typeof(PunRPC), false))
                method.Invoke(c, parameters);
        }
    }
}

public static class PhotonNetwork
{
    public static readonly PhotonPlayer player = new PhotonPlayer();
    public static bool inRoom { get; internal set; } = true;

    /// <summary>Destroys every networked object that the player owns.</summary>
    public static void DestroyPlayerObjects(PhotonPlayer targetPlayer)
    {
        foreach (PhotonView view in Engine.All<PhotonView>().Where(v => v.owner == targetPlayer))
            UnityEngine.Object.Destroy(view.gameObject);
    }

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        inRoom = false;
        return true;
    }
}
