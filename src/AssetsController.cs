/*
 * Records a reachability result that NetworkInformations pushes to it. It registers as an observer
 * on Start and unregisters by its type when destroyed.
 */
using Lanredor.Network;
using UnityEngine;

public class AssetsController : MonoBehaviour
{
    public bool networkCheckDone;
    public bool networkReachable;

    void Start()
    {
        NetworkInformations.Instance.SetObserver(this);
    }

    void OnDestroy()
    {
        NetworkInformations.Instance.RemoveObserverByType(GetType());
    }

    public void SetNetworkCheckDone(bool reachable)
    {
        networkCheckDone = true;
        networkReachable = reachable;
    }
}
