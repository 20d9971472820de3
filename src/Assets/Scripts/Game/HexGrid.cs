/*
 * Splits a rectangular grid of hex cells into coloured zones for a given number of players.
 * Divide(count, seed) reseeds the random generator and runs a fixed pipeline. It resets every
 * cell, then flood-fills zones from each unclaimed cell with a chance that shrinks with depth. It
 * then buckets cells by group id, merges or drops zones that are too small, logs any survivor
 * under the minimum size, and recolours every cell. Afterwards the grid's outer edges get border
 * outlines and the surviving groups are returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Row i and column j of a cell; ToString gives "ixj", so Index(2, 5) prints 2x5, as used in
    /// FilterGroups' log.
    /// </summary>
    [Serializable]
    public struct Index
    {
        public int i;
        public int j;

        public Index(int i, int j)
        {
            this.i = i;
            this.j = j;
        }

        public override string ToString()
        {
            return i + "x" + j;
        }
    }

    public class HexGrid : MonoBehaviour
    {
        /// <summary>
        /// Parent that RemoveGridItem moves dropped cells under.
        /// </summary>
        public Transform inactiveCells;
        /// <summary>
        /// Row-major cells: GetItem reads i * columns + j, so the list must hold rows * columns
        /// items in that order.
        /// </summary>
        public List<GridItem> grid = new List<GridItem>();

        public int rows;
        public int columns;

        private int playersCount;

        /// <summary>
        /// Groups smaller than this are merged into a neighbouring group, and groups from this size
        /// up to below minGridCountInZone are removed. With 3 and 9, a 2-cell group merges, a
        /// 5-cell group is dropped and a 9-cell group stays.
        /// </summary>
        public int minReassignGridCount = 3;
        public int minGridCountInZone = 9;

        /// <summary>
        /// Chance in percent that ComposeGroup claims a cell at each recursion depth. Since
        /// rnd.Next(0, 100) returns 0 to 99, depths 0 to 4 always pass, depth 5 passes 70% of the
        /// time and depth 8 never does, so index 9 is never read.
        /// </summary>
        private readonly int[] depthChance = new int[] { 100, 100, 100, 100, 100, 70, 40, 20, 0, 0 };
        /// <summary>
        /// Group id to member cells, rebuilt by CombineGroups and returned by Divide.
        /// </summary>
        private Dictionary<int, List<GridItem>> groups = new Dictionary<int, List<GridItem>>();

        /// <summary>
        /// Unseeded until Divide replaces it with a generator built from the given seed.
        /// </summary>
        private System.Random rnd = new System.Random();

        private void Awake()
        {
        }

        GridItem GetItem(int i, int j)
        {
            return grid[i * columns + j];
        }

        GridItem GetItem(Index index)
        {
            return grid[index.i * columns + index.j];
        }

        /// <summary>
        /// Returns up to six in-bounds neighbours in an offset layout: even rows take diagonal
        /// neighbours from column j - 1, odd rows from j + 1. For example, (2,3) yields (1,3),
        /// (1,2), (2,2), (2,4), (3,3), (3,2), while (1,3) uses column 4 for its diagonals.
        /// </summary>
        private List<GridItem> GetNeighbours(Index index)
        {
            var i = index.i;
            var j = index.j;

            var a = i % 2 == 0 ? -1 : 1;
            var l = new List<GridItem>();

            if (i > 0)
                l.Add(GetItem(i - 1, j));

            if (i > 0)
                if ((a < 0 && j > 0) || (a > 0 && j < columns - 1))
                    l.Add(GetItem(i - 1, j + a));

            if (j > 0)
                l.Add(GetItem(i, j - 1));

            if (j < columns - 1)
                l.Add(GetItem(i, j + 1));

            if (i < rows - 1)
                l.Add(GetItem(i + 1, j));

            if (i < rows - 1)
                if ((a < 0 && j > 0) || (a > 0 && j < columns - 1))
                    l.Add(GetItem(i + 1, j + a));

            return l;
        }

        /// <summary>
        /// Stores the player count that bounds colour indices, then builds and outlines zones. The
        /// returned dictionary is the groups field itself, so the next call clears and refills it.
        /// </summary>
        public Dictionary<int, List<GridItem>> Divide(int count, int seed)
        {
            rnd = new System.Random(seed);
            playersCount = count;
            Divide();
            OutlineGroups();
            return groups;
        }

        /// <summary>
        /// Order matters: cells must be reset before Compose, since ComposeGroup skips inited
        /// cells, and groups must be bucketed before filtering and validation.
        /// </summary>
        private void Divide()
        {
            ClearPreviousData();
            CutHoles();
            Compose();
            CombineGroups();
            FilterGroups();
            ValidateGroups();
            ApplyItemColors();
        }

        private void CutHoles()
        {
        }

        /// <summary>
        /// Calls Outline on every cell, then marks edges facing outside the grid: top edges of row
        /// 0, bottom edges of the last row, and side edges of the first and last column.
        /// </summary>
        private void OutlineGroups()
        {
            for (var i = 0; i < grid.Count; i++)
            {
                grid[i].Outline();
            }

            for (var i = 0; i < columns; i++)
            {
                grid[i].OutlineBorder(GridItem.Border.TopLeft);
                grid[i].OutlineBorder(GridItem.Border.TopRight);
            }

            // Steps through the first cell of each row. Even rows sit half a cell further left,
            // matching GetNeighbours, so their first cell exposes three left-hand edges while odd
            // rows expose only Left.
            for (var i = 0; i < columns * rows; i += columns)
            {
                if (grid[i].index.i % 2 == 0)
                {
                    grid[i].OutlineBorder(GridItem.Border.TopLeft);
                    grid[i].OutlineBorder(GridItem.Border.Left);
                    grid[i].OutlineBorder(GridItem.Border.BottomLeft);
                }
                else
                {
                    grid[i].OutlineBorder(GridItem.Border.Left);
                }
            }

            // Last cell of each row; here odd rows stick out, so they get the three right-hand
            // edges.
            for (var i = columns - 1; i < columns * rows; i += columns)
            {
                if (grid[i].index.i % 2 == 0)
                {
                    grid[i].OutlineBorder(GridItem.Border.Right);
                }
                else
                {
                    grid[i].OutlineBorder(GridItem.Border.TopRight);
                    grid[i].OutlineBorder(GridItem.Border.Right);
                    grid[i].OutlineBorder(GridItem.Border.BottomRight);
                }
            }

            for (var i = columns * rows - columns; i < rows * columns; i++)
            {
                grid[i].OutlineBorder(GridItem.Border.BottomLeft);
                grid[i].OutlineBorder(GridItem.Border.BottomRight);
            }
        }

        /// <summary>
        /// Buckets every cell by groupId into lists for ids 0 up to the largest seen; ids with no
        /// cells get empty lists, which FilterGroups drops.
        /// </summary>
        private void CombineGroups()
        {
            groups.Clear();
            var maxGroup = 0;
            for (var i = 0; i < grid.Count; i++)
            {
                if (grid[i].groupId > maxGroup)
                {
                    maxGroup = grid[i].groupId;
                }
            }

            for (int i = 0; i <= maxGroup; i++)
            {
                groups.Add(i, new List<GridItem>());
            }

            for (int i = 0; i < grid.Count; i++)
            {
                groups[grid[i].groupId].Add(grid[i]);
            }
        }

        private void FilterGroups()
        {
            var itemsToRemove = new List<int>();
            // Keys are collected and removed only after this loop, so the dictionary is not
            // changed while it is being enumerated; adding cells to another group's list leaves
            // the dictionary itself untouched.
            foreach (var item in groups)
            {
                if (item.Value.Count < 1)
                {
                    itemsToRemove.Add(item.Key);
                }
                else if (item.Value.Count < minReassignGridCount)
                {
                    // Only the first cell is asked for a neighbouring group, and the whole small
                    // group follows it. The target's colour comes from its first cell; if that
                    // group is empty the colour is -1 and the cells are removed instead.
                    int foundGroup = item.Value[0].FindNeigbourGroup();
                    if (foundGroup > -1)
                    {
                        int foundColor = FindColorByGroupId(groups[foundGroup]);
                        for (int i = 0; i < item.Value.Count; i++)
                        {
                            if (foundColor > -1)
                            {
                                item.Value[i].ReInit(foundGroup, foundColor);
                                groups[foundGroup].Add(item.Value[i]);
                            }
                            else
                            {
                                Debug.Log("failed color index " + item.Value[0].index);
                                RemoveGridItem(item.Value[i]);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < item.Value.Count; i++)
                        {
                            RemoveGridItem(item.Value[i]);
                        }
                    }

                    itemsToRemove.Add(item.Key);
                }
                else if (item.Value.Count < minGridCountInZone)
                {
                    for (int i = 0; i < item.Value.Count; i++)
                    {
                        RemoveGridItem(item.Value[i]);
                    }

                    itemsToRemove.Add(item.Key);
                }
            }

            for (int i = 0; i < itemsToRemove.Count; i++)
            {
                groups.Remove(itemsToRemove[i]);
            }
        }

        /// <summary>
        /// Takes a cell out of play and parks its transform under inactiveCells.
        /// </summary>
        private void RemoveGridItem(GridItem item)
        {
            item.Remove();
            item.transform.SetParent(inactiveCells);
        }

        /// <summary>
        /// Returns the first cell's colour, or -1 for an empty list.
        /// </summary>
        private int FindColorByGroupId(List<GridItem> gridItems)
        {
            if (gridItems.Count>0)
            {
                return gridItems[0].colorIndex;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Logs an error for each remaining group below minGridCountInZone without changing
        /// anything.
        /// </summary>
        private void ValidateGroups()
        {
            foreach (var item in groups)
            {
                if (item.Value.Count < minGridCountInZone)
                {
                    Debug.LogError("FAILED VALIDATION");
                }
            }
        }

        /// <summary>
        /// Recolours every cell in grid, including those FilterGroups removed.
        /// </summary>
        private void ApplyItemColors()
        {
            foreach (var item in grid)
            {
                item.ChangeColor();
            }
        }

        /// <summary>
        /// Clears inited on every cell so ComposeGroup can claim it again on a new Divide.
        /// </summary>
        private void ClearPreviousData()
        {
            foreach (var item in grid)
            {
                item.inited = false;
            }
        }

        /// <summary>
        /// Visits cells row by row and starts a flood fill from each with a fresh random colour
        /// below playersCount. Already claimed cells return 0 and leave groupId unchanged, so ids
        /// stay consecutive. An unclaimed start always succeeds because depth 0 has a 100% chance.
        /// </summary>
        private void Compose()
        {
            int groupId = 0;
            int color = 0;

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                   // A colour is drawn even for cells already claimed, so every visited cell
                   // consumes one random draw.
                   color = rnd.Next(0, playersCount);
                    int value = ComposeGroup(groupId, new Index(i, j), 0, color);
                    if (value > 0)
                    {
                        groupId++;
                    }
                }
            }
        }

        /// <summary>
        /// Claims the cell with its depth's chance, stores its neighbour list, then recurses into
        /// each neighbour one level deeper and returns how many cells were claimed. A failed roll
        /// leaves the cell free for a later start.
        /// </summary>
        private int ComposeGroup(int groupId, Index index, int depthIndex, int color)
        {
            if (GetItem(index).inited)
            {
                return 0;
            }

            var count = 0;
            if (rnd.Next(0, 100) < depthChance[depthIndex])
            {
                GetItem(index).Init(groupId, index, color);
                count++;

                var list = GetNeighbours(index);
                GetItem(index).SetNeigbours(list);
                for (int i = 0; i < list.Count; i++)
                {
                   count += ComposeGroup(groupId, list[i].index, depthIndex + 1,color);
                }
            }

            return count;
        }
    }
}
