/*
 * Shows at most one of three serialized popups at a time and holds one more request in a single
 * queue slot. An open request made while a popup is active overwrites that slot, so only the
 * latest request waits. Close hides the active popup and then opens whatever was queued.
 */
using Assets.Scripts.UI;
using UnityEngine;

public class PopupManagerMenu : MonoBehaviour
{
    [SerializeField] private Popup shikakuPopop;
    [SerializeField] private Popup settings;
    [SerializeField] private Popup inAppSuccess;

    private Popup activePopup;
    private Popup queuedPopup;

    public void OpenSettings()
    {
        if (activePopup == null)
        {
            activePopup = settings;
            activePopup.Open();
        }
        else
        {
            // Replaces any earlier queued popup. This one opens only after the active popup is
            // closed.
            queuedPopup = settings;
        }
    }

    public void OpenPromo()
    {
        if (activePopup == null)
        {
            activePopup = shikakuPopop;
            activePopup.Open();
        }
        else
        {
            queuedPopup = shikakuPopop;
        }
    }

    public void OpenInAppSuccess()
    {
        if (activePopup == null)
        {
            activePopup = inAppSuccess;
            activePopup.Open();
        }
        else
        {
            queuedPopup = inAppSuccess;
        }
    }

    public void CloseSettings()
    {
        Close();
    }

    public void Close()
    {
        if (activePopup != null)
        {
            activePopup.Close();
            // Cleared before the queue check so that the queued popup can take the active slot.
            activePopup = null;

            if (queuedPopup != null)
            {
                activePopup = queuedPopup;
                queuedPopup = null;
                activePopup.Open();
            }
        }
    }
}
