/*
 * Static game setup shared between screens: default values, option enums, and the current
 * BoardConfig listing each player's id, human or AI ownership, difficulty and AI type. The
 * parameterized BoardConfig constructor lists humans first and fills the remaining seats with AI
 * of random type. It then shuffles the seating, optionally pinning the first human to a chosen
 * seat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public static class BoardSettings
    {
        private const int MaxPlayerCount = 7;

        public const int defaultPlayerCount = 3;
        public const AiDifficulty defaultDifficulty = AiDifficulty.Hard;
        public const AiType defaultAiType = AiType.Balanced;
        public const FieldSize defaultFieldSize = FieldSize.Medium;

        public const int DefaultPosition = -1;

        /// <summary>
        /// Starts as the default all-AI setup until something assigns a new config.
        /// </summary>
        public static BoardConfig boardConfig = new BoardConfig();

        public const int MaxReservedDices = 20;

        public static bool LoadSave = false;

        private static int debugAiType = 0;

        public enum PlayerType { Ai, Human };
        public enum AiDifficulty { Easy, Medium, Hard };
        /// <summary>
        /// Order matters: the integers 0, 1 and 2 drawn for random AI types, and the colour codes
        /// in DebugPlayerInfo, map onto these members in this order.
        /// </summary>
        public enum AiType { Deffensive, Balanced, Agressive};
        public enum FieldSize { Small, Medium, Large }

        [Serializable]
        public class BoardConfig
        {
            public int rndSeed;
			public List<PlayerSetting> playerSettings;
            public FieldSize fieldSize;
            private int playerPosition;

            public List<int> humanColors;

            /// <summary>
            /// Creates three hard AI players, one of each type, with ids 0 to 2. humanColors holds
            /// one entry although no setting is human, and nothing is shuffled.
            /// </summary>
            public BoardConfig()
            {
				playerSettings = new List<PlayerSetting>();
                fieldSize = FieldSize.Medium;
                playerPosition = DefaultPosition;

                humanColors = new List<int>{ 0 };

                playerSettings.Add(new PlayerSetting()
                {
                    PlayerId = 0,
                    owner = PlayerType.Ai,
                    difficulty = AiDifficulty.Hard,
                    type = AiType.Agressive
                });

                playerSettings.Add(new PlayerSetting()
                {
                    PlayerId = 1,
                    owner = PlayerType.Ai,
                    difficulty = AiDifficulty.Hard,
                    type = AiType.Balanced
                });

                playerSettings.Add(new PlayerSetting()
                {
                    PlayerId = 2,
                    owner = PlayerType.Ai,
                    difficulty = AiDifficulty.Hard,
                    type = AiType.Deffensive
                });
            }

            public BoardConfig(int playerCount, List<int> humanColors, AiDifficulty difficulty, FieldSize size, int position = DefaultPosition)
            {
				playerSettings = new List<PlayerSetting>();
                fieldSize = FieldSize.Medium;
                playerPosition = DefaultPosition;

                this.humanColors = new List<int>(humanColors);
                fieldSize = size;
                // A negative position leaves the seat unpinned. Otherwise it is clamped to a valid
                // seat, so position 9 with 4 players becomes 3.
                playerPosition = (position >= 0) ? Mathf.Clamp(position, 0, playerCount - 1) : DefaultPosition;

				// Humans take ids from 0 up to one less than the number of human colours, one per
				// colour.
				for (int i = 0; i < humanColors.Count; i++)
				{
					playerSettings.Add (new PlayerSetting () {
						PlayerId = i,
						owner = PlayerType.Human,
						difficulty = difficulty,
					});
				}

                // Range with int bounds excludes the upper one, so each AI gets 0, 1 or 2, cast to
                // Deffensive, Balanced or Agressive. With playerCount 5 and 2 humans, ids 2 to 4
                // become AI.
                debugAiType = UnityEngine.Random.Range(0, 3);
                for (int i = humanColors.Count; i < playerCount; i++)
                {
                    playerSettings.Add(new PlayerSetting()
                    {
                        PlayerId = i,
                        owner = PlayerType.Ai,
                        difficulty = difficulty,
                        type = (AiType)debugAiType,
                    });

                    debugAiType = UnityEngine.Random.Range(0, 3);
                }

                ShufflePlayers();
            }

			public int PlayerCount {
				get{
					return playerSettings.Count;
				}
			}

			public int HumanPlayersCount {
				get{
					return humanColors.Count;
				}
			}

			/// <summary>
			/// Shuffle randomises the seating order. If a seat is pinned, the first human found is
			/// then moved to that index; removing before inserting keeps the index in range because
			/// it was clamped to count minus one.
			/// </summary>
			public void ShufflePlayers()
			{
				playerSettings.Shuffle ();

                if (playerPosition >= 0)
                {
                    int humanIndex = -1;
                    for(int i = 0; i < playerSettings.Count; i++)
                    {
                        if(playerSettings[i].owner == PlayerType.Human)
                        {
                            humanIndex = i;
                            break;
                        }
                    }

                    if(humanIndex >= 0)
                    {
                        PlayerSetting s = playerSettings[humanIndex];
                        playerSettings.RemoveAt(humanIndex);

                        playerSettings.Insert(playerPosition, s);
                    }
                }
			}
        }

        [Serializable]
		public class PlayerSetting
		{
			public int PlayerId;
            public BoardSettings.PlayerType owner;
			public BoardSettings.AiDifficulty difficulty;
            public BoardSettings.AiType type;
		}
    }
}
