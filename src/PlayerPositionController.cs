/*
 * Lets the user pick a player position on a slider whose maximum is the player count: with the
 * toggle off the slider value is the position, with it on position is -1, and GetPlayerPosition
 * converts to zero-based.
 */
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

public class PlayerPositionController : MonoBehaviour
{
    [SerializeField]
    private Toggle toggle;

    [SerializeField]
    private Slider slider;

    private bool sliderOpened;
    public int position = -1;
    int playerCount = 2;

    public void SetCurrentPlayerCount(int value)
    {
        playerCount = value;

        slider.maxValue = playerCount;
        // Only a chosen position can exceed the count, because the unset -1 never does.
        if (position > value)
        {
            slider.value = value;
        }
    }

    public void OnToggleClick(bool isOn)
    {
        if (!isOn)
        {
            OpenCountSelector();
        }
        else
        {
            position = -1;
            CloseCountSelector();
        }
    }

    public void OnSliderValueChanged(float value)
    {
        if (!sliderOpened)
        {
            return;
        }

        position = (int)value;
    }

    private void OpenCountSelector()
    {
        sliderOpened = true;
        position = (int)slider.value;
    }

    private void CloseCountSelector()
    {
        sliderOpened = false;
        position = -1;
    }

    public int GetPlayerPosition()
    {
        // A slider value of 3 gives 2, and the unset -1 gives -2.
        return position-1;
    }
}
