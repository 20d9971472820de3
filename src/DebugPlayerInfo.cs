/*
 * Debug panel for one player. Colours mark the player's configured AI type and current strategy,
 * and a text line shows dice density, total dice including unused points, and power.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugPlayerInfo : MonoBehaviour
{
    public Image color;
    public Image type;
    public Image strategy;
    public int id;

    public Text info;

    Assets.Scripts.Game.PlayerInfo playerInfo;

    public void Init(Assets.Scripts.Game.Player player)
    {
        id = player.Id;

        color.color = Assets.Scripts.Utils.ColorTheme.Instance.Theme.playerColors[id];

        playerInfo = player.playerInfo;

        // AiType values 0, 1 and 2 are Deffensive, Balanced and Agressive, shown blue, green and
        // red; any other value leaves the colour as it was.
        int t = (int)player.playerConfig.type;

        if (t == 0)
        {
            type.color = Color.blue;
        }
        else if (t == 1)
        {
            type.color = Color.green;
        }
        else if (t == 2)
        {
            type.color = Color.red;
        }
    }

    /// <summary>
    /// Uses the same colour code; the indexes StrategyController passes to AiLogger.SetStrategy
    /// follow the same 0, 1, 2 order.
    /// </summary>
    public void SetStrategy(int i)
    {
        if (i == 0)
        {
            strategy.color = Color.blue;
        }
        else if (i == 1)
        {
            strategy.color = Color.green;
        }
        else if (i == 2)
        {
            strategy.color = Color.red;
        }
    }

    public void UpdateInfo()
    {
        if (gameObject.activeInHierarchy)
        {
            // With no zones left the panel deactivates itself, and later calls then do nothing
            // because the object is inactive.
            if(playerInfo.ZoneCount < 1)
            {
                gameObject.SetActive(false);
                return;
            }

            info.text = "d: " + playerInfo.DiceDensity.ToString("0.00") + System.Environment.NewLine +
                    "dc: " + (playerInfo.TotalDices + playerInfo.UnusedPoints) + System.Environment.NewLine +
                    "p: " + Assets.Scripts.Game.AI.AiHelper.PlayerPower(playerInfo).ToString("0.00");
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
