/*
 * A base popup that opens and closes by activating or deactivating its own GameObject.
 */
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class Popup : MonoBehaviour
    {
        public virtual void Open()
        {
            gameObject.SetActive(true);
        }

        public virtual void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
