/*
 * Internal contract for creatures: changing facing direction, setup with the map and creature
 * list, and killing.
 */
using System.Collections.Generic;

using Gra_Branotor.Classes;

namespace Gra_Branotor.Creatures
{
    interface ICreature
    {
        void ChangeFacingDirection(string newDirection);
        void Initialize(Map mapa, List<Creature> creatures);
        void Kill();
    }
}
