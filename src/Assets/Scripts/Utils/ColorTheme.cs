/*
 * Builds, on demand, the palette of the chosen theme, with its player colours rearranged so the
 * humans get their picked colours first. Theme rebuilds only when GeneralSettings.ColorThemeIndex
 * differs from the index it last used. ReOrderColors sets a new order and forces a rebuild on the
 * next read. Instance is a shared instance used for this.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Utils
{
    /// <summary>
    /// The players' colours of the theme chosen in the settings, humans first in their chosen colours
    /// </summary>
    public class ColorTheme
    {
        public class Palette
        {
            public Color[] playerColors;
            public Color zoneHighlighColor;
        }

        private static readonly Palette[] palettes =
        {
            new Palette
            {
                playerColors = new[]
                {
                    new Color(0.90f, 0.25f, 0.25f), new Color(0.25f, 0.50f, 0.90f), new Color(0.30f, 0.75f, 0.30f), new Color(0.95f, 0.80f, 0.20f),
                    new Color(0.65f, 0.35f, 0.85f), new Color(0.95f, 0.55f, 0.15f), new Color(0.25f, 0.80f, 0.80f)
                },
                zoneHighlighColor = Color.white
            },
            new Palette
            {
                playerColors = new[]
                {
                    new Color(0.60f, 0.15f, 0.20f), new Color(0.15f, 0.25f, 0.55f), new Color(0.20f, 0.45f, 0.25f), new Color(0.70f, 0.60f, 0.30f),
                    new Color(0.40f, 0.25f, 0.50f), new Color(0.65f, 0.40f, 0.20f), new Color(0.20f, 0.50f, 0.50f)
                },
                zoneHighlighColor = new Color(0.95f, 0.95f, 0.80f)
            }
        };

        public static ColorTheme Instance { get; } = new ColorTheme();

        /// <summary>
        /// Player position i takes palette colour order[i]. The list starts as the identity over
        /// the seven palette colours.
        /// </summary>
        private List<int> order = new List<int> { 0, 1, 2, 3, 4, 5, 6 };
        private Palette theme;
        /// <summary>
        /// -1 matches no theme index, so the first read of Theme builds the palette.
        /// </summary>
        private int themeIndex = -1;

        public Palette Theme
        {
            get
            {
                if (themeIndex != GeneralSettings.ColorThemeIndex)
                {
                    themeIndex = GeneralSettings.ColorThemeIndex;
                    var source = palettes[themeIndex];
                    // A new palette is built, so the static palettes keep their own order.
                    theme = new Palette { playerColors = new Color[order.Count], zoneHighlighColor = source.zoneHighlighColor };
                    for (int i = 0; i < order.Count; i++)
                    {
                        theme.playerColors[i] = source.playerColors[order[i]];
                    }
                }
                return theme;
            }
        }

        /// <summary>
        /// Human i gets colour humanColors[i], the other players the remaining colours in order
        /// </summary>
        public void ReOrderColors(List<int> humanColors)
        {
            // For example, humans [3, 0] give the order 3, 0, 1, 2, 4, 5, 6.
            order = new List<int>(humanColors);
            for (int i = 0; i < palettes[0].playerColors.Length; i++)
            {
                if (!order.Contains(i))
                {
                    order.Add(i);
                }
            }
            themeIndex = -1;
        }
    }
}
