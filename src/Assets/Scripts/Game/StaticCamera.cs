using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Draws the cells that stand still on the static layer once, instead of every frame
    /// </summary>
    public class StaticCamera : MonoBehaviour
    {
        public static StaticCamera Instance { get; private set; }

        [SerializeField]
        private Camera staticCamera;

        private void Awake()
        {
            Instance = this;
        }

        public void UpdateBackground()
        {
            staticCamera.Render();
        }
    }
}
