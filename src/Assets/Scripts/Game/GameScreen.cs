/*
 * Runs the game scene: it connects the board's win, loss and expulsion events, the UI buttons,
 * ads, audio, analytics and saving. Awake subscribes to the board's events and starts
 * StartGameEnumerator, which either restores a save or builds a new board, then ends the scene
 * loader's loading state. Update adds up play time in currentTime, which is reported to analytics
 * when a match ends. The game is saved when the app is paused or the player exits. The save is
 * deleted on win, loss or restart. Restart sets a flag so the next scene load shows an
 * interstitial ad.
 */
using Assets.Scripts.Game;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class GameScreen : MonoBehaviour
    {
        [SerializeField]
        private SceneLoader sceneLoader;

        [SerializeField]
        private Gameboard gameboard;

        [SerializeField] private PauseMenu pauseMenuFace;
        [SerializeField]
        private PopupManagerGame popupManager;

        private SaveData saveData;

        private float currentTime;

        /// <summary>
        /// Keeps the display awake for as long as this component is enabled. OnDisable hands
        /// control back to the system setting.
        /// </summary>
        private void OnEnable()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        private void OnDisable()
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
        private void Awake()
        {
            // Runs after each scene load. ShowFsOnStart is a one-shot flag set by OnRestartClick,
            // and it is cleared before the ad is shown, so a restart gives at most one
            // interstitial.
            sceneLoader.SceneLoaded += () =>
            {
                if (AdsManager.Instance.ShowFsOnStart)
                {
                    AdsManager.Instance.ShowFsOnStart = false;
                    if (AdsManager.Instance.HasInterstitial())
                    {
                        AdsManager.Instance.ShowInterstitial();
                    }
                }
            };
            gameboard.PlayerExpelled += OnPlayerExpelled;
            gameboard.PlayerLostMatch += OnPlayerLostMatch;
            gameboard.PlayerWinMatch += OnPlayerWinMatch;
            // Counts an AI-only match win by the winner's AI type, then restarts at once, so
            // AI-versus-AI matches keep repeating. A type outside the three cases is not counted
            // but still restarts.
            gameboard.DebugAiWin += (config =>
            {
                switch (config.type)
                {
                    case BoardSettings.AiType.Deffensive:
                        AiLogger.dWin++;
                        break;

                    case BoardSettings.AiType.Balanced:
                        AiLogger.bWin++;
                        break;

                    case BoardSettings.AiType.Agressive:
                        AiLogger.aWin++;
                        break;
                }

                OnRestartClick();
            });

            // The coroutine's first step only runs after a 0.3 s wait, so all event handlers above
            // are already attached when the board is created.
            StartCoroutine(StartGameEnumerator());
            Application.targetFrameRate = 30;
        }
        void OnPlayerWinMatch(int playerId)
        {
            AudioManager.Instance.Victory();
            // currentTime is the number of seconds since this scene started, summed in Update.
            AnalyticsManager.GameWon(BoardSettings.boardConfig, currentTime, Gameboard.TurnCount);
            // Deleting the save means a finished match cannot be resumed from the menu.
            SaveManager.DeleteSave();
            popupManager.OpenWin();
            if (AdsManager.Instance.HasInterstitial())
            {
                AdsManager.Instance.ShowInterstitial();
            }
        }
        void OnPlayerLostMatch(int playerId)
        {
            AudioManager.Instance.Gameover();
            AnalyticsManager.GameLost(BoardSettings.boardConfig, currentTime, Gameboard.TurnCount);
            SaveManager.DeleteSave();
            popupManager.OpenLoose();
        }
        /// <summary>
        /// Only some human players are out (see Gameboard.OnPlayerDefeated), so the match goes on
        /// and the save is kept.
        /// </summary>
        void OnPlayerExpelled(int playerId)
        {
            AudioManager.Instance.Gameover();
            popupManager.OpenExpelled();
        }
        IEnumerator StartGameEnumerator()
        {
            // The LoadSave flag is cleared before loading, so the next game scene load starts a
            // fresh board unless the flag is set again.
            yield return new WaitForSeconds(.3f);
            if (BoardSettings.LoadSave)
            {
                BoardSettings.LoadSave = false;
                gameboard.LoadFromSave();
                AnalyticsManager.SaveLoad();
                yield return new WaitForSeconds(.3f);
                // Loading only finishes on the two success paths. After a failed creation the
                // scene is reloaded instead.
                sceneLoader.ManualFinishSceneLoading();
            }
            else if (!gameboard.CreateNewGame())
            {
                Logger.vGb("Failed create");
                sceneLoader.LoadSceneImmedietly(SceneLoader.game);
            }
            else
            {
                yield return new WaitForSeconds(.3f);
                AnalyticsManager.GameStarted(BoardSettings.boardConfig);
                sceneLoader.ManualFinishSceneLoading();
            }
        }

        private void Start()
        {
            
        }
        private void Update()
        {
            currentTime += Time.deltaTime;
        }
        /// <summary>
        /// Saves the board when the application is paused, so a match interrupted by the OS can be
        /// resumed.
        /// </summary>
        void OnApplicationPause(bool isPause)
        {
            if (isPause)
            {
                SaveManager.UpdateSave(gameboard);
            }
        }

        public void OnPlayerEndTurnClick()
        {
            AudioManager.Instance.Button();
            gameboard.EndCurrentTurn();
        }
        public void OnRestartClick()
        {
            AudioManager.Instance.Button();
            // Restarting counts as a loss once the turn count passes twice the number of players.
            // For example, with 4 players a turn count of 9 is reported as GameLost, but 8 or less
            // is reported as a restart.
            if (Gameboard.TurnCount > BoardSettings.boardConfig.PlayerCount*2)
            {
                AnalyticsManager.GameLost(BoardSettings.boardConfig, currentTime, Gameboard.TurnCount);
            }
            else
            {
                AnalyticsManager.GameRestart();
            }
            // Shuffles the seating, drops the save and reloads the game scene. ShowFsOnStart makes
            // the SceneLoaded handler in Awake show an interstitial after the reload.
            BoardSettings.boardConfig.ShufflePlayers();
            SaveManager.DeleteSave();
            AdsManager.Instance.ShowFsOnStart = true;
            sceneLoader.LoadScene(SceneLoader.game);
        }
        public void OnResumeClick()
        {
            AudioManager.Instance.Button();
            gameboard.Resume();
            popupManager.Close();
        }
        public void OnPauseClick()
        {
            AudioManager.Instance.Button();
            // The success ratio, 0 to 1 from Gameboard.GetPlayerSuccess, picks the face shown on
            // the pause menu. The current player's turn is paused before the menu opens.
            float success = gameboard.GetPlayerSuccess();
            Logger.vGb("success: " + success);
            pauseMenuFace.SetFace(success);
            gameboard.Pause();
            popupManager.OpenMenu();
        }
        public void OnHelpClick()
        {
            AudioManager.Instance.Button();
            popupManager.OpenHelp();
            AnalyticsManager.MenuHelpClick();
        }
        public void OnGbHelpClick()
        {
            AudioManager.Instance.Button();
            popupManager.OpenHelp();
            AnalyticsManager.GameboardHelpClick();
        }
        public void OnExitClick()
        {
            AudioManager.Instance.Button();
            // Saves before leaving so the match can be resumed later from the menu.
            SaveManager.UpdateSave(gameboard);
            sceneLoader.LoadScene(SceneLoader.menu);
        }
        public void OnShareClick()
        {
            AudioManager.Instance.Button();
            SystemUtils.ShowShareDialog();
            AnalyticsManager.ShareClick();
        }
        public void OnRateClick()
        {
            AudioManager.Instance.Button();
            SystemUtils.OpenAppRate();
            AnalyticsManager.GbRateClick();
        }
        public void ButtonSound()
        {
            AudioManager.Instance.Button();
        }
    }
}
