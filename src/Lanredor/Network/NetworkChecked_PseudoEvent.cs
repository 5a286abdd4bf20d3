/*
 * Holds at most one observer of each of three types and forwards a reachability result to
 * whichever are set, in menu, asset, banner order; NetworkInformations fills and clears these
 * fields.
 */
namespace Lanredor.Network
{
    public class NetworkChecked_PseudoEvent
    {
        public AssetsController assetController;
        public Lanredor.MenuScene.MenuController menuController;

        public BannerAndInterstital bannerAndInterstital;

        public void Dispatch(bool reachable)
        {
            if (menuController != null)
            {
                menuController.NetworkChecked(reachable);
            }
            if (assetController != null)
            {
                assetController.SetNetworkCheckDone(reachable);
            }
            if (bannerAndInterstital != null)
            {
                bannerAndInterstital.NetworkChecked(reachable);
            }
        }
    }
}
