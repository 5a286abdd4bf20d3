/*
 * Holds the menu's worlds and submenus and starts the network check. Start registers it as an
 * observer before starting the reachability coroutine, so it is already registered when a result
 * comes. networkReachable stays null until NetworkChecked runs.
 */
using Lanredor.Network;
using Lanredor.WorldData;
using UnityEngine;

namespace Lanredor.MenuScene
{
    public class MenuController : MonoBehaviour
    {
        public World[] worlds;
        public Menus menus;
        public bool? networkReachable;

        void Start()
        {
            NetworkInformations.Instance.SetObserver(this);
            NetworkInformations.Instance.StartCheckInternetReachabilityCoroutine();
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

    [System.Serializable]
    public class Menus
    {
        public GameObject settingsSub;
    }
}
