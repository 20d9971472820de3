/*
 * Keeps the player-count toggles in line with the chosen map size: small maps disable the five-,
 * six- and seven-player toggles, medium maps only the seven, and large maps none. A current count
 * above what remains usable is switched to the largest toggle still allowed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCountController : MonoBehaviour
{
    [SerializeField]
    private Toggle toggleFour;

    [SerializeField]
    private Toggle toggleFive;

    [SerializeField]
    private Toggle toggleSix;

    [SerializeField]
    private Toggle toggleSeven;

    /// <summary>
    /// This is the last count passed to SetPlayerCount; SetMapSize does not update it after
    /// switching a toggle.
    /// </summary>
    private int playerCount;

    public void SetPlayerCount(int currentPlayerCount)
    {
        playerCount = currentPlayerCount;
    }

    public void SetMapSize(Assets.Scripts.Game.BoardSettings.FieldSize size)
    {
        switch (size)
        {
            case Assets.Scripts.Game.BoardSettings.FieldSize.Small:
                if (toggleFive.interactable) toggleFive.interactable = false;
                if (toggleSix.interactable) toggleSix.interactable = false;
                if (toggleSeven.interactable) toggleSeven.interactable = false;
                // Example: 6 players on a small map turns the four toggle on.
                if (playerCount > 4) toggleFour.isOn = true;
                break;
            case Assets.Scripts.Game.BoardSettings.FieldSize.Medium:
                if (!toggleFive.interactable) toggleFive.interactable = true;
                if (!toggleSix.interactable) toggleSix.interactable = true;
                if (toggleSeven.interactable) toggleSeven.interactable = false;
                // Only counts above six are moved, so five or six stay as they are.
                if (playerCount > 6) toggleSix.isOn = true;
                break;
            case Assets.Scripts.Game.BoardSettings.FieldSize.Large:
                if (!toggleFive.interactable) toggleFive.interactable = true;
                if (!toggleSix.interactable) toggleSix.interactable = true;
                if (!toggleSeven.interactable) toggleSeven.interactable = true;
                break;
            default:
                break;
        }
    }
}
