/*
 * Stretches the tk2d sprite on this object so its untrimmed size fills the box between the UL and
 * LR markers, on the axes scaleMode picks, and can also move it to that box's centre. All of this
 * runs once in Start, so markers moved later have no effect.
 */
namespace Assets.Scripts.Utils
{
    using UnityEngine;

    public class SpriteScaler : MonoBehaviour
    {
        /// <summary>
        /// Any axis that the chosen mode leaves out keeps its current sprite scale.
        /// </summary>
        public enum ScaleMode
        {
            ScaleX,
            ScaleY,
            ScaleXY
        }

        public Transform UL;
        public Transform LR;
        public bool reposition = true;
        public ScaleMode scaleMode = ScaleMode.ScaleXY;

        private bool repositionX = true;
        private bool repositionY = true;

        private void Start()
        {
            tk2dSprite spr = transform.GetComponent<tk2dSprite>();
            // Untrimmed bounds include padding trimmed at import, so the whole frame is fitted.
            // For example, a frame 2 units wide between markers 6 units apart gets an x scale of
            // 3.
            Vector2 sprSize = spr.CurrentSprite.GetUntrimmedBounds().size;
            Vector2 currCameraSize = CameraSize(1f);
            switch (scaleMode)
            {
                case ScaleMode.ScaleX:
                    spr.scale = new Vector2(currCameraSize.x / sprSize.x, spr.scale.y);
                    break;

                case ScaleMode.ScaleY:
                    spr.scale = new Vector2(spr.scale.x, currCameraSize.y / sprSize.y);
                    break;

                case ScaleMode.ScaleXY:
                    spr.scale = new Vector2(currCameraSize.x / sprSize.x, currCameraSize.y / sprSize.y);
                    break;
            }

            if (reposition)
                transform.position = Position(transform);
        }

        private Vector3 CameraSize(float k)
        {
            // Abs gives the same size whichever side each marker is on, and Start passes k as 1.
            return new Vector2(Mathf.Abs(LR.position.x - UL.position.x) * k, Mathf.Abs(UL.position.y - LR.position.y) * k);
        }
        private Vector3 Position(Transform t)
        {
            Vector3 pos = t.position;
            Vector3 ul = UL.position;
            Vector3 lr = LR.position;

            // This takes the midpoint of the markers on each axis, so UL.x 2 and LR.x 8 give 5.
            // The current z is kept.
            return new Vector3(repositionX ? (ul.x + (lr.x - ul.x) * 0.5f) : pos.x,
                               repositionY ? (ul.y + (lr.y - ul.y) * 0.5f) : pos.y,
                               pos.z);
        }
    }
}
