/*
 * Drives the main menu. Toggle groups choose the board size, player count, AI difficulty and the
 * humans' colours, and the choices start from the BoardSettings defaults. Play builds
 * BoardSettings.boardConfig from these choices and loads the game scene. Continue only sets
 * BoardSettings.LoadSave and loads the same scene.
 */
using System.Collections.Generic;
using Assets.Scripts.Game;
using UnityEngine;
using UnityEngine.UI;

public class MenuScreen : MonoBehaviour
{
    [SerializeField] private SceneLoader sceneLoader;
    [SerializeField] private PlayerCountController playerCountController;
    [SerializeField] private PlayerPositionController playerPositionController;
    [SerializeField] private PopupManagerMenu popupManager;
    [SerializeField] private InAppPurchases inAppPurchases;
    [SerializeField] private Button continueButton;

    [SerializeField] private Toggle[] sizeToggles;
    [SerializeField] private Toggle[] countToggles;
    [SerializeField] private Toggle[] difficultyToggles;
    [SerializeField] private Toggle[] colorToggles;

    private const int MinPlayerCount = 2;

    private BoardSettings.FieldSize fieldSize = BoardSettings.defaultFieldSize;
    private int playerCount = BoardSettings.defaultPlayerCount;
    private BoardSettings.AiDifficulty difficulty = BoardSettings.defaultDifficulty;
    private List<int> humanColors = new List<int> { 0 };

    void Start()
    {
        inAppPurchases.InitializePurchasing();
        inAppPurchases.AdsRemoved += popupManager.OpenInAppSuccess;
        // Continue can only be pressed when SaveManager has a stored game.
        continueButton.interactable = SaveManager.GetLastSave() != null;

        // Each toggle's index is its value. The size and difficulty use their enum's int value,
        // and the count uses the player count minus 2, so 4 players turns on countToggles[2].
        sizeToggles[(int)fieldSize].isOn = true;
        countToggles[playerCount - MinPlayerCount].isOn = true;
        difficultyToggles[(int)difficulty].isOn = true;
        colorToggles[humanColors[0]].isOn = true;
    }

    public void OnMapSizeChanged()
    {
        fieldSize = (BoardSettings.FieldSize)SelectedIndex(sizeToggles, (int)fieldSize);
        playerCountController.SetMapSize(fieldSize);
    }

    public void OnPlayerCountChanged()
    {
        playerCount = SelectedIndex(countToggles, playerCount - MinPlayerCount) + MinPlayerCount;
        playerCountController.SetPlayerCount(playerCount);
        playerPositionController.SetCurrentPlayerCount(playerCount);
        // The colours are checked again, because a smaller player count may allow fewer humans.
        OnHumanColorsChanged();
    }

    public void OnDifficultyChanged()
    {
        difficulty = (BoardSettings.AiDifficulty)SelectedIndex(difficultyToggles, (int)difficulty);
    }

    /// <summary>
    /// The index of the toggle that is on, or current when none is
    /// </summary>
    private static int SelectedIndex(Toggle[] toggles, int current)
    {
        for (int i = 0; i < toggles.Length; i++)
        {
            // When several toggles are on, the last one wins.
            if (toggles[i].isOn)
            {
                current = i;
            }
        }
        return current;
    }

    /// <summary>
    /// One human at least, and no more humans than players
    /// </summary>
    public void OnHumanColorsChanged()
    {
        var colors = new List<int>();
        for (int i = 0; i < colorToggles.Length; i++)
        {
            if (colorToggles[i].isOn)
            {
                colors.Add(i);
            }
        }

        // Turning off the last colour is undone by turning the first kept colour back on, and
        // humanColors stays unchanged.
        if (colors.Count == 0)
        {
            colorToggles[humanColors[0]].isOn = true;
        }
        else if (colors.Count > playerCount)
        {
            // With one colour too many, the highest chosen index is turned off and humanColors
            // keeps its old value. For example, 2 players with colours 1, 3 and 5 on turns 5 off.
            colorToggles[colors[colors.Count - 1]].isOn = false;
        }
        else
        {
            // The colours are kept in index order, not in the order they were picked.
            humanColors = colors;
        }
    }

    public void OnPlayClick()
    {
        BoardSettings.boardConfig = new BoardSettings.BoardConfig(playerCount, humanColors, difficulty, fieldSize, playerPositionController.GetPlayerPosition());
        sceneLoader.LoadScene(SceneLoader.game);
    }

    public void OnContinueClick()
    {
        BoardSettings.LoadSave = true;
        sceneLoader.LoadScene(SceneLoader.game);
    }
}
