// Stand-in for Photon PUN's PhotonView, RPCs and the GetPhotonView extension: RPCs run on this client only.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>Marks a method that a PhotonView may call by name.</summary>
[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPC : System.Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

public class PhotonView : MonoBehaviour
{
    /// <summary>RPCs sent to the other clients, as method name and arguments, which a test may deliver as one of them.</summary>
    public static readonly List<KeyValuePair<string, object[]>> SentToOthers = new List<KeyValuePair<string, object[]>>();

    static PhotonView() { Host.Reset += SentToOthers.Clear; }

    public int ownerId;
    int viewIdField;

    /// <summary>Setting the id also sets the owner, which is the id divided by 1000 (0: the room's own).</summary>
    public int viewID
    {
        get { return viewIdField; }
        set
        {
            viewIdField = value;
            ownerId = value / PhotonNetwork.MaxViewIds;
        }
    }

    public bool isSceneView { get { return ownerId == 0; } }

    public PhotonPlayer owner { get { return PhotonNetwork.FindPlayer(ownerId); } }

    public void TransferOwnership(PhotonPlayer newOwner)
    {
        ownerId = newOwner.ID;
    }

    /// <summary>
    /// Calls the [PunRPC] method on this object's scripts when this client is among the targets.
    /// No other client is ever in the room, so Others and OthersBuffered reach no one; they are kept
    /// in SentToOthers.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogWarning("RPC \"" + methodName + "\" was not sent: RPCs can only be sent while in a room.");
            return;
        }
        if (parameters == null) parameters = new object[0];
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered)
        {
            SentToOthers.Add(new KeyValuePair<string, object[]>(methodName, parameters));
            return;
        }

        bool called = false;
        foreach (MonoBehaviour script in gameObject.GetComponents<MonoBehaviour>())
        {
            if (FindRpc(script.GetType(), methodName, parameters) == null) continue;
            if (Host.Call(script, methodName, parameters)) called = true;
        }
        if (!called)
        {
            string types = "";
            foreach (object p in parameters) types += (types.Length > 0 ? ", " : "") + (p == null ? "null" : p.GetType().Name);
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with [PunRPC] that takes "
                + parameters.Length + " argument(s): " + types);
        }
    }

    static MethodInfo FindRpc(System.Type type, string methodName, object[] parameters)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(flags))
            {
                if (m.Name == methodName && m.IsDefined(typeof(PunRPC), true) && Accepts(m.GetParameters(), parameters))
                    return m;
            }
        }
        return null;
    }

    static bool Accepts(ParameterInfo[] expected, object[] parameters)
    {
        if (expected.Length != parameters.Length) return false;
        for (int i = 0; i < expected.Length; i++)
        {
            System.Type type = expected[i].ParameterType;
            if (parameters[i] == null ? type.IsValueType : !type.IsInstanceOfType(parameters[i])) return false;
        }
        return true;
    }
}

/// <summary>Syncs a transform over the network in PUN; with no other client it only holds its enabled flag.</summary>
public class PhotonTransformView : MonoBehaviour { }

public static class Extensions
{
    public static PhotonView GetPhotonView(this GameObject go)
    {
        return go.GetComponent<PhotonView>();
    }
}
