/*
 * Keeps the last reachability result given to NetworkChecked, null until told. It registers on
 * Start and unregisters by its type when destroyed.
 */
using Lanredor.Network;
using UnityEngine;

public class BannerAndInterstital : MonoBehaviour
{
    public bool? networkReachable;

    void Start()
    {
        NetworkInformations.Instance.SetObserver(this);
    }

    void OnDestroy()
    {
        NetworkInformations.Instance.RemoveObserverByType(GetType());
    }

    public void NetworkChecked(bool reachable)
    {
        networkReachable = reachable;
    }
}
