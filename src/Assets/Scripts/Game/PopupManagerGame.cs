/*
 * Shows at most one popup at a time and keeps a single waiting slot: opening while one is visible
 * queues the new popup, replacing any earlier queued one, and Close then shows the queued popup.
 * Help opened over the menu closes the menu and queues it, so closing help brings the menu back.
 */
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    public class PopupManagerGame : MonoBehaviour
    {
        public Popup winPopup;
        public Popup loosePopup;
        public Popup menuPopup;
        public Popup settingPopup;
        public Popup help;
        
        private Popup activePopup;
        private Popup queuedPopup;

        public void OpenWin()
        {
            Open(winPopup);
        }

        public void OpenLoose()
        {
            Open(loosePopup);
        }

        public void OpenExpelled()
        {
        }

        public void OpenMenu()
        {
            Open(menuPopup);
        }

        public void OpenSettings()
        {
            // If something is already queued, Close shows that popup and settings is queued behind
            // it instead.
            Close();
            Open(settingPopup);
        }

        public void CloseSettings()
        {
            Close();
            // Reopens the menu, because settings replaced it.
            OpenMenu();
        }

        public void OpenHelp()
        {
            if (activePopup == menuPopup)
            {
                Close();
                queuedPopup = menuPopup;
            }

            Open(this.help);
        }

        public void CloseHelp()
        {
            Close();
        }

        public void Close()
        {
            if (activePopup != null)
            {
                activePopup.Close();
                activePopup = null;

                if (queuedPopup != null)
                {
                    activePopup = queuedPopup;
                    queuedPopup = null;
                    activePopup.Open();
                }
            }
        }

        private void Open(Popup popup)
        {
            if (activePopup == null)
            {
                activePopup = popup;
                activePopup.Open();
            }
            else
            {
                // Only one popup can wait, so a second call here overwrites the first.
                queuedPopup = popup;
            }
        }
    }
}
