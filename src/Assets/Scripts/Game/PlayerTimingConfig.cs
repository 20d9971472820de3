/*
 * Four timing values in a serializable class, so Unity can serialize them.
 */
namespace Assets.Scripts.Game
{
    [System.Serializable]
    public class PlayerTimingConfig
    {
        public float HighlightTime;
        public float MoveCompletedDelay;
        public float SpinTime;
        public float BonusDicesTime;
    }
}
