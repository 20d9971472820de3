/*
 * On opening, shows the stored colour theme and the AI give-up setting on its toggles, and writes
 * them back to GeneralSettings when the toggles change.
 */
using Assets.Scripts.Game;
using Assets.Scripts.UI;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPopup : Popup
{
    [SerializeField] private Toggle[] themeToggles;
    [SerializeField] private Toggle aiGiveUpToggle;
    [SerializeField] private Gameboard gameboard;

    public override void Open()
    {
        base.Open();
        themeToggles[GeneralSettings.ColorThemeIndex].isOn = true;
        aiGiveUpToggle.isOn = GeneralSettings.AiGiveUpEnabled;
    }

    public void OnThemeChanged()
    {
        for (int i = 0; i < themeToggles.Length; i++)
        {
            // Only a toggle that is on and differs from the stored theme acts, so choosing the
            // current theme again does nothing. A linked board, if there is one, is recoloured.
            if (themeToggles[i].isOn && GeneralSettings.ColorThemeIndex != i)
            {
                GeneralSettings.ColorThemeIndex = i;
                if (gameboard != null)
                {
                    gameboard.UpdateTheme();
                }
            }
        }
    }

    public void OnAiGiveUpChanged()
    {
        GeneralSettings.AiGiveUpEnabled = aiGiveUpToggle.isOn;
    }

    public void OnFeedbackClick()
    {
        SystemUtils.SendEmailFeedback();
    }
}
