/*
 * Tracks the player's lives, score, gold and built towers, and raises events when a tower is added
 * or when lives run out. Update must be called repeatedly; it fires NoLives only once, carrying
 * the score at that moment, because a private flag blocks later calls.
 */
using System.Collections.Generic;
using Gra_Branotor.Towers;


namespace Gra_Branotor.Classes
{
    #region Player Info

    public class PlayerInfo
    {
        public event NoLivesEvent NoLives;
        public event TowerBuiltEvent TowerBuilt;


        public int Lives;
        public int Score;
        public int Gold;
        public List<Tower> Buildings;

        private bool end = false;

        public PlayerInfo()
        {
            Lives = 30;
            Gold = 75;
            Buildings = new List<Tower>();
        }

        public void Update()
        {
            // The test is less than one rather than equal to zero, since lives can go below zero,
            // and the end flag keeps the event from firing again on later updates.
            if (Lives < 1 && !end)
            {
                end = true;
                if (NoLives != null)
                    NoLives(
                        new NoLivesArgs(
                            Score
                        )
                );
            }
        }

        public void AddBuilding(Tower tower)
        {
            Buildings.Add(tower);

            if (TowerBuilt != null)
                TowerBuilt(
                    new TowerBuiltArgs()
                    );
        }
    }

    #endregion
}
