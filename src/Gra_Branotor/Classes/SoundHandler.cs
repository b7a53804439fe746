/*
 * Loads every sound once into a dictionary keyed by SoundName and creates one reusable instance
 * per sound. Those instances are played on request unless the handler is muted. A request for
 * Spawn plays one of four variants picked at random.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Gra_Branotor.Classes
{
    public class SoundHandler
    {
        public enum SoundName {MenuSelection, Construction, Explosion, TowerAttack, Thunder, Spawn, Spawn1, Spawn2, Spawn3, Spawn4}

        Dictionary<Enum, SoundEffect> soundEffects;
        Dictionary<Enum, SoundEffectInstance> soundInstances;
        Random randomizer;

        bool muted;

        public SoundHandler(ContentManager content)
        {
            soundEffects = new Dictionary<Enum, SoundEffect>();
            soundInstances = new Dictionary<Enum, SoundEffectInstance>();

            soundEffects.Add(SoundName.MenuSelection, content.Load<SoundEffect>("Sounds/Menu Selection Click"));
            soundEffects.Add(SoundName.Construction, content.Load<SoundEffect>("Sounds/Towers/construction"));

            int i = 0;
            // This loop relies on Spawn1 to Spawn4 directly following Spawn in the enum. Spawn4
            // minus Spawn is 4, so i runs from 1 to 4 and loads files 1 to 4 under Sounds/Spawn.
            do
            {
                i++;
                soundEffects.Add((SoundName)Enum.Parse(typeof(SoundName), "Spawn" + i), content.Load<SoundEffect>(@"Sounds/Spawn/" + i));
            }

            while (i < SoundName.Spawn4 - SoundName.Spawn);

            soundEffects.Add(SoundName.Explosion, content.Load<SoundEffect>("Sounds/explodemini"));
            soundEffects.Add(SoundName.TowerAttack, content.Load<SoundEffect>("Sounds/Towers/Attack"));
            soundEffects.Add(SoundName.Thunder, content.Load<SoundEffect>("Sounds/Towers/thunder"));

            foreach (KeyValuePair<Enum, SoundEffect> ef in soundEffects)
                soundInstances.Add(ef.Key, ef.Value.CreateInstance());

            randomizer = new Random();
        }

        public void Mute()
        {
            // Muting only blocks later Play calls. Sounds already playing are not stopped.
            if (!muted)
                muted = true;
        }

        public void UnMute()
        {
            if (muted)
                muted = false;
        }

        public void Play(SoundName name)
        {
            if (!muted)
                if (name == SoundName.Spawn)
                    soundInstances[((SoundName)Enum.Parse(typeof(SoundName), name.ToString() + randomizer.Next(1, 5).ToString() ))].Play();
                else
                    soundInstances[name].Play();
        }
    }
}
