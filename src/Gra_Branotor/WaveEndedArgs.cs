/*
 * Event data naming the wave that has just finished, passed through WaveEndedEvent.
 */
using System;

using Gra_Branotor.Classes;

namespace Gra_Branotor
{
    public class WaveEndedArgs : EventArgs
    {
        public Wave FinishedWave;

        public WaveEndedArgs(Wave finishedWave)
        {
            FinishedWave = finishedWave;
        }
    }
}
