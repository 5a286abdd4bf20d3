/*
 * Checks internet reachability by pinging a list of addresses one at a time, then reports the
 * result to registered observers. A scene-level instance owns a NetworkChecked_PseudoEvent, and
 * the SetObserver and Remove methods fill and clear its fields. Awake must run before those calls
 * because it creates that object. Each ping blocks, so it runs on a worker thread while a
 * coroutine yields frames and the main thread keeps going. One bool is dispatched per round,
 * either once or repeatedly.
 */
using System.Collections;
using System.Net.NetworkInformation;
using System.Threading;
using UnityEngine;
namespace Lanredor.Network
{
    public class NetworkInformations : MonoBehaviour
    {
        public NetworkChecked_PseudoEvent OnNetworkChecked { get; private set; }
        Coroutine continuousCoroutine;

        /// <summary>
        /// Per-ping wait in milliseconds; with the default eight addresses all failing, one round
        /// can take about 24 seconds.
        /// </summary>
        const int timeout = 3000;
        /// <summary>
        /// Written by the worker thread and read by the coroutine only after that thread has ended.
        /// </summary>
        bool reachable;

        Ping ping = new Ping();

        public static NetworkInformations Instance;
        public string[] pingIps = new string[] { "8.8.8.8", "208.67.222.222", "74.82.42.42", "85.194.81.182", "195.175.39.39", "180.76.76.76", "200.181.14.3", "197.189.228.154" };

        void Awake()
        {
            // Unity's bool test treats a destroyed instance as absent, so a later copy can take
            // over once the first is gone.
            if (Instance)
            {
                DestroyImmediate(gameObject);
            }
            else
            {
                Instance = this;
            }
            OnNetworkChecked = new NetworkChecked_PseudoEvent();
        }

        public void SetObserver(Lanredor.MenuScene.MenuController observer)
        {
            // Each observer type has one slot, so a new observer of the same type replaces the
            // previous one.
            OnNetworkChecked.menuController = observer;
        }

        public void SetObserver(AssetsController observer)
        {
            OnNetworkChecked.assetController = observer;
        }
        public void SetObserver(BannerAndInterstital observer)
        {
            OnNetworkChecked.bannerAndInterstital = observer;
        }
        /// <summary>
        /// Any type other than the three observer types is ignored.
        /// </summary>
        public void RemoveObserverByType(System.Type type)
        {

            // If removing yourself when destroyed
            if (type == typeof(Lanredor.MenuScene.MenuController))
            { OnNetworkChecked.menuController = null; }
            else if(type == typeof(AssetsController))
            {
                OnNetworkChecked.assetController = null;
            }
            else if(type == typeof(BannerAndInterstital))
            {
                OnNetworkChecked.bannerAndInterstital = null;

            }
        }
        public void RemoveAllObservers()
        {
            OnNetworkChecked.menuController = null;
            OnNetworkChecked.assetController = null;
            OnNetworkChecked.bannerAndInterstital = null;
        }
        /// <summary>
        /// recheckTime -1 means a single check; any other value repeats the check every recheckTime
        /// seconds. Only the repeating coroutine is tracked, so starting a new one stops the old,
        /// while single checks can run alongside it.
        /// </summary>
        public void StartCheckInternetReachabilityCoroutine(float recheckTime = -1)
        {
            if (recheckTime != -1)
            {
                if (continuousCoroutine != null)
                {
                    StopCoroutine(continuousCoroutine);
                }
                continuousCoroutine = StartCoroutine(CheckInternetReachability(recheckTime));
            }
            else
            {
                StartCoroutine(CheckInternetReachability(recheckTime));
            }
        }
        IEnumerator CheckInternetReachability(float recheckTime = -1)
        {
            WaitForSeconds waitForRecheckTime = null;
            if (recheckTime != -1)
            {
                waitForRecheckTime = new WaitForSeconds(recheckTime);
            }
            bool continuously = true;
            while (continuously)
            {
                // With -1 the loop body runs exactly once.
                if (recheckTime == -1) { continuously = false; }
                // Reset each round so a success from the previous round does not carry over.
                reachable = false;
                for (int i = 0; i < pingIps.Length; i++)
                {
                    Thread thread = new Thread(() => { CheckInternetReachability(pingIps[i]); });
                    thread.Start();
                    // The coroutine waits a frame at a time until the ping thread ends, so i does
                    // not advance while the lambda reads it.
                    while (thread.IsAlive)
                    {
                        yield return null;
                    }
                    thread = null; // Allow GC to handle this if required.
                    // Addresses are tried in array order and the first successful reply ends the
                    // round.
                    if (reachable) { break; }
                }
                // Observers get one result per round, after all attempts or after the first
                // success.
                OnNetworkChecked.Dispatch(reachable);
                if (recheckTime != -1)
                {
                    yield return waitForRecheckTime;
                }
            }
        }
        /// <summary>
        /// Any non-success status, or any exception thrown by Send, counts as unreachable.
        /// </summary>
        void CheckInternetReachability(string ip)
        {
            try
            {
                PingReply pingReply = ping.Send(ip, timeout);
                if (pingReply.Status == IPStatus.Success)
                {
                    reachable = true;
                }
                else
                {
                    reachable = false;
                }
            }
            catch (System.Exception)
            {
                reachable = false;
            }
        }
    }
}
