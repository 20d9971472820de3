/*
 * A board region made of grid cells that shows its strength as a stack of pooled dice objects.
 * Init links every cell's click to the zone's onClick. The dice pool has to be set before any
 * points are added. ChangeOwner moves the zone between the players' lists, recolours the cells and
 * sets the new dice count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class Zone : MonoBehaviour
    {
        public int MaxValue = 8;

        public Action<Zone> onClick;

        public List<Zone> neigbours = new List<Zone>();

        public int Id { get; private set; }

        /// <summary>
        /// Before InitOwner, the colour index that the grid gave this zone
        /// </summary>
        public int OwnerId { get; internal set; }

        public Player Owner { get; private set; }

        /// <summary>
        /// The points are the dice objects themselves, so the value can't go above MaxValue.
        /// </summary>
        public int PointsValue { get { return dices.Count; } }

        private List<GridItem> items = new List<GridItem>();
        private List<GameObject> dices = new List<GameObject>();
        private ObjectContainer diceContainer;

        public void Init(int colorIndex, int groupId, List<GridItem> gridItems)
        {
            Id = groupId;
            OwnerId = colorIndex;
            items = gridItems;
            foreach (var item in items)
            {
                // Each cell calls whatever handler the zone holds at click time, so onClick may be
                // assigned after Init.
                item.onClick = () => onClick?.Invoke(this);
            }
        }

        public void SetNeigbours(List<Zone> zones)
        {
            // The list is copied, so later changes to the caller's list don't reach this zone.
            neigbours = new List<Zone>(zones);
        }

        public void SetDiceContainerSource(ObjectContainer container)
        {
            diceContainer = container;
        }

        public bool IsNeigbour(Zone zone)
        {
            return neigbours.Contains(zone);
        }

        /// <summary>
        /// Adds up to MaxValue dice, returns the points that did not fit
        /// </summary>
        public int AddPoints(int points)
        {
            while (points > 0 && dices.Count < MaxValue)
            {
                var dice = diceContainer.GetEntity(transform);
                // Each die sits 0.25 above the one below it, at z -1. For example, the fourth die
                // goes at y 0.75.
                dice.transform.localPosition = new Vector3(0, dices.Count * 0.25f, -1);
                dices.Add(dice);
                points--;
            }
            return points;
        }

        public void RemovePoints(int points)
        {
            // Dice are taken from the top of the stack, and asking for more than there are just
            // empties it.
            for (; points > 0 && dices.Count > 0; points--)
            {
                diceContainer.UnUseItem(dices[dices.Count - 1]);
                dices.RemoveAt(dices.Count - 1);
            }
        }

        public void SetPoints(int points)
        {
            // The second call sees the count left by the first. Going from 5 to 3, RemovePoints(2)
            // runs and then AddPoints(0) does nothing. Going from 2 to 6, RemovePoints(-4) does
            // nothing and AddPoints(4) adds four. A target above MaxValue stops at MaxValue.
            RemovePoints(PointsValue - points);
            AddPoints(points - PointsValue);
        }

        public void InitOwner(Player player)
        {
            Owner = player;
            OwnerId = player.Id;
            UpdateItems();
        }

        public void ChangeOwner(Player player, int points, bool updateScores = false)
        {
            var previous = Owner;
            // ChangeOwner needs an owner set by an earlier InitOwner, because the previous owner
            // is asked to drop the zone.
            previous.RemoveZone(this);
            player.AddZone(this);
            InitOwner(player);
            SetPoints(points);
            // Without updateScores, both players' scores stay as they were.
            if (updateScores)
            {
                previous.UpdateScore();
                player.UpdateScore();
            }
        }

        public void LoadFromSaveData(int id, Player owner, int points)
        {
            Id = id;
            // Only a different owner needs the move between players; in either case the owner's
            // score is updated.
            if (owner != Owner)
            {
                ChangeOwner(owner, points, true);
            }
            else
            {
                SetPoints(points);
                owner.UpdateScore();
            }
        }

        private void UpdateItems()
        {
            foreach (var item in items)
            {
                item.ReInit(Id, OwnerId);
                item.ChangeColor();
            }
        }

        public void UpdateColorTheme()
        {
            foreach (var item in items)
            {
                item.ChangeColor();
            }
        }

        public void Highlight(float time)
        {
            foreach (var item in items)
            {
                item.Highlight(time);
            }
        }

        public void Extinguish(float time)
        {
            foreach (var item in items)
            {
                item.Extinguish(time);
            }
        }
    }
}
