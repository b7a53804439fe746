/*
 * Runs a list of waves in order. Start launches the first wave, and Update calls the current
 * wave's SpawnNext whenever accumulated frame time passes its spawn interval. When a wave raises
 * WaveEnded, it is recorded as finished and Running is cleared, so a later Start or NextWave
 * launches the next unfinished wave. AllWavesCompleted fires when the finished count equals the
 * wave count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Gra_Branotor.Creatures;

namespace Gra_Branotor.Classes
{
    public class WaveHandler
    {
        public event AllWavesCompletedEvent AllWavesCompleted;
        public bool Started { get; private set; }
        public bool Running { get; private set; }
        public List<Wave> Waves { get; private set; }
        public List<Wave> WavesFinished { get; private set; }
        public Wave CurrentWave { get; private set; }
        public int TimeFromLastSpawn { get; private set; }
        // Read from the lists each time, so waves added after construction count: for example,
        // 2 of 5 waves finished gives "2 / 5".
        public string WaveDisplay { get { return WavesFinished.Count + " / " + Waves.Count; } }

        public WaveHandler()
        {
            Waves = new List<Wave>();
            WavesFinished = new List<Wave>();
            raiseIfAllWavesCompleted();
        }
        /// <summary>
        /// Waves must hold at least one wave before the first call, because First throws on an
        /// empty list; later calls go to NextWave, which does nothing while a wave is running.
        /// </summary>
        public void Start(Map map, List<Creature> creatures)
        {
            if (!Started)
            {
                CurrentWave = Waves.First();
                CurrentWave.Start(map, creatures);
                CurrentWave.WaveEnded += e =>
                {
                    WavesFinished.Add(e.FinishedWave);
                    Running = false;
                    raiseIfAllWavesCompleted();
                };
                Started = true;
                Running = true;
            }
            else if (Started)
            {
                NextWave(map, creatures);
            }
        }
        public void Update(GameTime gameTime, Map map, List<Creature> creatures)
        {
            if (Running)
            {
                TimeFromLastSpawn += gameTime.ElapsedGameTime.Milliseconds;
                // With a 500 ms interval and 16 ms frames, the 32nd frame brings the total to 512,
                // which exceeds 500, so one spawn happens and the count restarts at zero, dropping
                // the extra 12 ms.
                if (CurrentWave.SpawnInterval < TimeFromLastSpawn)
                {
                    CurrentWave.SpawnNext(map, creatures);
                    TimeFromLastSpawn = 0;
                }
            }
        }
        public void Stop()
        {
            if (Running) Running = false;
        }
        public void Resume()
        {
            if (!Running) Running = true;
        }
        public void NextWave(Map map, List<Creature> creatures)
        {
            // This only proceeds after the current wave ended or Stop cleared Running; Except
            // keeps the order of Waves, so the earliest unfinished wave is picked.
            if (!Running)
            {
                //Zakładam, że listy Waves i WavesFinished są zapisane w kolejności, nie można zastapić ich np. słownikami
                var wavesToBeCompleted = Waves.Except(WavesFinished).ToList();
                if (wavesToBeCompleted.Count > 0)
                {
                    CurrentWave = wavesToBeCompleted.First();
                    CurrentWave.Start(map, creatures);
                    CurrentWave.WaveEnded += e =>
                    {
                        WavesFinished.Add(e.FinishedWave);
                        raiseIfAllWavesCompleted();
                        Running = false;
                    };
                    Running = true;
                }
                // This also runs when no wave was left to start, so calling NextWave after the
                // last wave ends still reports completion.
                raiseIfAllWavesCompleted();
            }
        }
        private void raiseIfAllWavesCompleted()
        {
            if(WavesFinished.Count == Waves.Count)
                if(AllWavesCompleted != null) AllWavesCompleted(EventArgs.Empty);
        }
    }
}
