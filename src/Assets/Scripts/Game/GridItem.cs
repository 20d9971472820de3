/*
 * Represents one hex cell of the board grid. A cell holds its grid index, its group and colour
 * ids, and a neighbour list. It can draw border strips toward cells of other groups, taking
 * position, rotation and scale from static tables indexed by Border. Colour is applied by writing
 * vertex colours into the cell's own mesh. Highlight and Extinguish cross-fade between the owner
 * colour and the highlight colour in a coroutine. During a fade the cell is moved to the active
 * layer; at the end it returns to the static layer and the StaticCamera background is refreshed.
 * Remove turns a cell into a hidden, unclickable hole with group id -1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utils;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class GridItem : MonoBehaviour
    {
        /// <summary>
        /// The values go round the hexagon from left, clockwise, as 0 to 5. They index
        /// borderPositions, rotations and scales.
        /// </summary>
        public enum Border
        {
            Left = 0,
            Right = 3,
            TopLeft = 1,
            TopRight = 2,
            BottomLeft = 5,
            BottomRight = 4
        }
        public Action onClick;

        public List<GridItem> Neigbours { get; private set; }
        public Index index;

        public int groupId;
        
        [HideInInspector]
        public Material mat;

        public Material[] colors;

        public bool inited = false;

        public int colorIndex;

        public GameObject outlineGameobject, lowlineGameobject;

        private bool disabled;

        public Mesh mesh;

        /// <summary>
        /// During a fade a cell is on activeLayer, and after a fade it is on staticeLayer (see
        /// MoveToActiveLayer and MoveToStaticLayer).
        /// </summary>
        private static readonly int activeLayer = 9, staticeLayer = 8;
        void Awake()
        {
            // MeshFilter.mesh gives this object its own mesh copy, so the vertex colours written
            // later affect only this cell.
            mesh = GetComponent<MeshFilter>().mesh;
            
        }

        public void Init(int id, Index indx, int colorId)
        {
            this.inited = true;

            this.groupId = id;
            this.index = indx;
            this.colorIndex = colorId;
        }

        /// <summary>
        /// Returns the first neighbour group id that is greater than this cell's own. Otherwise it
        /// returns the last differing id seen, or -1 if every neighbour shares this group. For
        /// example, in group 3 with neighbour groups 3, 1, 5 it returns 5; with 3, 1, 2 it returns
        /// 2.
        /// </summary>
        public int FindNeigbourGroup()
        {
            int groupId = -1;
            for (int i = 0; i < Neigbours.Count; i++)
            {
                if (Neigbours[i].groupId != this.groupId)
                {
                    if (Neigbours[i].groupId > this.groupId)
                    {
                        return Neigbours[i].groupId;
                    }
                    groupId = Neigbours[i].groupId;
                }
            }
            return groupId;
        }

        public void ReInit(int gId, int cIndex)
        {
            this.groupId = gId;
            this.colorIndex = cIndex;
        }

        public void SetNeigbours(List<GridItem> n)
        {
            Neigbours = n;
        }

        /// <summary>
        /// Only the Right, TopLeft and TopRight sides are drawn. The cell on the other side sees
        /// the same edge as Left, BottomRight or BottomLeft, so each shared edge between groups
        /// gets one strip, not two.
        /// </summary>
        public void Outline()
        {
            for (int i = 0; i < Neigbours.Count; i++)
            {
                if (Neigbours[i].groupId != this.groupId)
                {
                    var type = DetermineType(this.index, Neigbours[i].index);
                    if (type == Border.Right || type == Border.TopLeft || type == Border.TopRight)
                    {
                        OutlineBorder(type, Neigbours[i].index.i + "x" + Neigbours[i].index.j);
                    }
                }
            }
        }
        public void OutlineBorder(Border type)
        {
            if (disabled)
            {
                return;
            }
            OutlineBorder(type, "border");
        }
        private void OutlineBorder(Border type, string gname)
        {
            var border = Instantiate(lowlineGameobject);
            // The name records the parity of the row index: -1 for even rows and 1 for odd rows.
            border.name = gname + " x=" + (this.index.i % 2 == 0 ? -1 : 1);
            border.transform.SetParent(this.transform);
            border.transform.localScale = scales[(int)type];
            border.transform.localPosition = borderPositions[(int)type];
            border.transform.Rotate(Vector3.forward, rotations[(int)type]);
        }
        //1 - up,
        //-1 - down
        //1 - even,
        //0 - odd
        static float baseX = 0.5f;
        static float baseY = 0.75f;
        static Vector3[] borderPositions =
        {
            new Vector3(-1f, 0f, -.1f),
            new Vector3(-baseX, +baseY, -.1f),
            new Vector3(baseX, +baseY, -.1f),
            new Vector3(1f, 0f, -.1f),
            new Vector3(baseX, -baseY, -.1f),
            new Vector3(-baseX, -baseY, -.1f)
        };
        static float rotationBase = 63.43f;

        static float[] rotations = { 0, -rotationBase, rotationBase, 0, -rotationBase, rotationBase };

        static float scaleBaseY = 1.177f;
        static float scaleBaseX = 0.6f;

        static Vector3[] scales =
        {
            new Vector2(scaleBaseX, 1.07f),
            new Vector2(scaleBaseX, scaleBaseY),
            new Vector2(scaleBaseX, scaleBaseY),
            new Vector2(scaleBaseX, 1.07f),
            new Vector2(scaleBaseX, scaleBaseY),
            new Vector2(scaleBaseX, scaleBaseY),
        };

        /// <summary>
        /// Rows are i and columns are j. On odd rows the upper and lower neighbours sit at j and
        /// j+1; on even rows they sit at j-1 and j. For example, from even (2,4), (1,3) is TopLeft
        /// and (1,4) is TopRight; from odd (3,4), (2,4) is TopLeft and (2,5) is TopRight. Cells
        /// that are not adjacent log an error and fall back to Left.
        /// </summary>
        static private Border DetermineType(Index main, Index neigbour)
        {
            int ch = main.i % 2 == 0 ? -1 : 1;

            //left
            if (main.i == neigbour.i && main.j == neigbour.j + 1)
            {
                return Border.Left;
            }
            //right
            if (main.i == neigbour.i && main.j == neigbour.j - 1)
            {
                return Border.Right;
            }

            if (main.i - 1 == neigbour.i)
            {
                if (ch > 0 && main.j + 1 == neigbour.j)
                {
                    return Border.TopRight;
                }
                if (ch > 0 && main.j == neigbour.j)
                {
                    return Border.TopLeft;
                }
                if (ch < 0 && main.j - 1 == neigbour.j)
                {
                    return Border.TopLeft;
                }
                if (ch < 0 && main.j == neigbour.j)
                {
                    return Border.TopRight;
                }
            }

            if (main.i + 1 == neigbour.i)
            {
                if (ch > 0 && main.j + 1 == neigbour.j)
                {
                    return Border.BottomRight;
                }
                if (ch > 0 && main.j == neigbour.j)
                {
                    return Border.BottomLeft;
                }
                if (ch < 0 && main.j - 1 == neigbour.j)
                {
                    return Border.BottomLeft;
                }
                if (ch < 0 && main.j == neigbour.j)
                {
                    return Border.BottomRight;
                }
            }

            Debug.LogError("Error getting type");
            return Border.Left;
        }

        /// <summary>
        /// Group id -1 makes EvaluateZones skip this cell as a neighbour. The disabled flag stops
        /// ChangeColor and the public OutlineBorder from using colour index -1 or drawing on it.
        /// </summary>
        public void Remove()
        {
            this.inited = true;
            this.disabled = true;
            this.groupId = -1;
            this.colorIndex = -1;
            GetComponent<MeshRenderer>().enabled = false;
            GetComponent<BoxCollider>().enabled = false;
        }
        
        #region ChangeColor
        public void ChangeColor()
        {
            if (disabled)
            {
                return;
            }
            ApplyColor(ColorTheme.Instance.Theme.playerColors[colorIndex]);
        }

        #endregion

        public void Touch()
        {
            if (this.onClick != null)
            {
                onClick();
            }
        }
        public void Highlight(float time)
        {
            Crossfade(ColorTheme.Instance.Theme.playerColors[colorIndex], ColorTheme.Instance.Theme.zoneHighlighColor, time);
        }
        public void Extinguish(float time)
        {
            Crossfade(ColorTheme.Instance.Theme.zoneHighlighColor, ColorTheme.Instance.Theme.playerColors[colorIndex], time);
        }

        private void TweenValue(Color startColor, Color targetColor, float floatPercentage)
        {
            Color col = Color.Lerp(startColor, targetColor, floatPercentage);
            // Alpha stays at the start colour's value for the whole fade.
            col.a = startColor.a;
            ApplyColor(col);
        }

        private void CompleteTween(Color targetColor)
        {
            ApplyColor(targetColor);
            MoveToStaticLayer();
        }

        private void ApplyColor(Color newColor)
        {
            // Six entries, one per vertex. Unity requires the colours array to match the mesh's
            // vertex count, so the cell mesh must have six vertices.
            mesh.colors = new Color[] { newColor, newColor, newColor, newColor, newColor, newColor };
        }

        void Crossfade(Color from, Color to, float duration)
        {
            MoveToActiveLayer();
            StartCoroutine(StartTween(from, to, duration));
        }

        /// <summary>
        /// The fade uses unscaled time, so it runs regardless of Time.timeScale. A duration of 0 or
        /// less skips the loop and sets the target colour at once.
        /// </summary>
        private IEnumerator StartTween(Color from, Color to, float duration)
        {
            float elapsedTime = 0.0f;

            while (elapsedTime < duration)
            {
                elapsedTime += Time.unscaledDeltaTime;
                float percentage = Mathf.Clamp01(elapsedTime / duration);
                TweenValue(from, to, percentage);
                yield return null;
            }

            CompleteTween(to);
        }

        void MoveToActiveLayer()
        {
            this.gameObject.layer = activeLayer;
        }

        void MoveToStaticLayer()
        {
            this.gameObject.layer = staticeLayer;
            // The background is refreshed each time a fade ends, once the cell is back on the
            // static layer.
            StaticCamera.Instance.UpdateBackground();
        }
    }
}
