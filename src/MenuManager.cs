/*
 * Shows one menu at a time: ShowMenu hides the menu it showed last, kept in shownMenu.
 * EnableObject activates without tracking.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    private GameObject shownMenu;

    public void ShowMenu(GameObject menu)
    {
        if (shownMenu != null)
        {
            shownMenu.SetActive(false);
        }
        menu.SetActive(true);
        shownMenu = menu;
    }

    public void EnableObject(GameObject target)
    {
        target.SetActive(true);
    }
}
