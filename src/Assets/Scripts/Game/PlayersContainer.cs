/*
 * Creates the on-screen object for a player setting by cloning the AI or human template, parenting
 * it under the content panel and resetting its scale; the player still needs Init before use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    public class PlayersContainer : MonoBehaviour
    {
        [SerializeField]
        AiPlayer aiPlayerTemplate;

        [SerializeField]
        HumanPlayer humanPlayerTemplate;

        [SerializeField]
        RectTransform content = null;

        public Player CreatePlayer(BoardSettings.PlayerSetting playerSetting)
        {
            switch (playerSetting.owner)
            {
                case BoardSettings.PlayerType.Ai:
                    {
                        var player = Instantiate(aiPlayerTemplate);
                        // SetParent keeps the world transform by default, so the local scale is
                        // reset to one after reparenting.
                        player.transform.SetParent(content);
                        player.transform.localScale = Vector3.one;
                        return player;
                    }
                case BoardSettings.PlayerType.Human:
                    {
                        var player = Instantiate(humanPlayerTemplate);
                        player.transform.SetParent(content);
                        player.transform.localScale = Vector3.one;
                        return player;
                    }
                default:
                    // Any other owner type logs an error and returns null.
                    Debug.LogError("failed create player");
                    return null;
            }
        }
    }
}
