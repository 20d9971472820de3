/*
 * Walks the user through a fixed list of help popups behind a backdrop image: Open shows the first
 * popup, and each OnNextClick replaces it with the next or hides the backdrop after the last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI;

namespace Assets.Scripts.Game
{
    public class HelpManager : MonoBehaviour
    {
        [SerializeField]
        private Image backImage;

        [SerializeField]
        private List<Popup> helpPopups;

        private int index;

        public void Open()
        {
            backImage.gameObject.SetActive(true);
            this.index = 0;
            helpPopups[index].Open();
        }

        public void OnNextClick()
        {
            // Only call this while a popup is showing, because once index equals Count the next
            // call's Close reads past the end of the list.
            helpPopups[index].Close();
            index++;
            if (index < helpPopups.Count)
            {
                helpPopups[index].Open();
            }
            else
            {
                backImage.gameObject.SetActive(false);
            }
        }
    }
}
