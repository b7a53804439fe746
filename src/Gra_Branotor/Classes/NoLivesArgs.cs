/*
 * Event data that carries the player's score when the lives run out.
 */
using System;

namespace Gra_Branotor.Classes
{
    public class NoLivesArgs : EventArgs
    {
        public int Score;

        public NoLivesArgs(int score)
        {
            Score = score;
        }
    }
}
