/*
 * Queues the creatures of one wave and releases them one per SpawnNext call, wiring each spawned
 * creature's death to reward the player and credit the killing tower. AddCreatures fills the queue
 * before spawning starts, while Start only sets Running and leaves the pacing to the caller. When
 * the last queued creature dies or raises Succeed, WaveEnded fires and the wave is marked
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gra_Branotor.Creatures;
using Microsoft.Xna.Framework;


namespace Gra_Branotor.Classes
{
    public class Wave
    {
        public bool Running;
        public bool Finished;
        public int SpawnInterval;
        public int Number;
        private List<Creature> creaturesToSpawn;
        public List<Creature> AlreadySpawned;

        public WaveEndedEvent WaveEnded;

        private SoundHandler soundHandler;

        public Wave(int interval, int number, SoundHandler gameSoundHandler)
        {
            this.SpawnInterval = interval;
            this.creaturesToSpawn = new List<Creature>();
            this.AlreadySpawned = new List<Creature>();
            this.Number = number;
            this.soundHandler = gameSoundHandler;
        }

        public void Start(Map map, List<Creature> creatures)
        {
            this.Running = true;
        }

        public void SpawnNext(Map map, List<Creature> creatures)
        {
            // Pending creatures are the queue minus AlreadySpawned; once that is empty the call
            // does nothing, so extra calls after the last spawn have no effect.
            List<Creature> notSpawned = creaturesToSpawn.Except(this.AlreadySpawned).ToList();

            if (!notSpawned.IsEmpty())
            {
                Creature toSpawn = notSpawned.First();
                toSpawn.Initialize(map, creatures);


                // On death the creature's gold goes into both the player's gold and the score, and
                // the tower carried in the event gets one more kill.
                toSpawn.CreatureDead +=
                    new CreatureDeadEvent(
                        delegate(CreatureDeadArgs e)
                        {
                            e.PlayerInfo.Gold += e.Gold;
                            e.PlayerInfo.Score += e.Gold;
                            e.Tower.Kills++;
                        }
                    );



                // Only the last queued creature ends the wave, whether it dies or raises Succeed;
                // earlier creatures still on the map at that moment are not waited for.
                if (toSpawn == notSpawned.Last())
                {
                    toSpawn.CreatureDead +=
                        new CreatureDeadEvent(
                            delegate(CreatureDeadArgs e)
                            {
                                this.end();
                            }
                        );

                    toSpawn.Succeed +=
                        new SucceedEvent(
                            delegate(EventArgs e)
                            {
                                    this.end();
                            }
                        );
                }

                this.AlreadySpawned.Add(toSpawn);


                soundHandler.Play(SoundHandler.SoundName.Spawn);

            }
        }

        public void AddCreatures(
            Enum creatureType,
            Vector2 position,
            int ammount,
            int pixelSpeed,
            int milliSpeed,
            int health,
            int gold)
        {
            // Adds ammount identical creatures, named by the enum value's text; an ammount of zero
            // or less adds none.
            for (int i = 0; i < ammount; i++)
                this.creaturesToSpawn.Add(
                    new Creature(
                        position,
                        creatureType.ToString(),
                        pixelSpeed,
                        milliSpeed,
                        health,
                        gold)
                );
        }

        /// <summary>
        /// Listeners run before Running and Finished change, so a WaveEnded handler still sees the
        /// wave as running.
        /// </summary>
        private void end()
        {
            if (this.WaveEnded != null)
                this.WaveEnded(
                new WaveEndedArgs(this)
                );

            this.Running = false;
            this.Finished = true;
        }
    }
}
