/*
 * Flips interactable on every Button in a menu and its children except one, so a second call
 * restores the earlier states.
 */
using UnityEngine;
using UnityEngine.UI;

public static class HelperClass
{
    public static void EnableOrDisableButtonsInteractivityInMenu(GameObject menu, Button except)
    {
        foreach (var button in menu.GetComponentsInChildren<Button>())
        {
            if (button != except)
            {
                button.interactable = !button.interactable;
            }
        }
    }
}
