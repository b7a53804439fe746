/*
 * Declares the delegate types behind the game's events, grouped into three namespaces. Each takes
 * one argument, usually an EventArgs subclass that carries the event's data.
 */
using System;
using Gra_Branotor.Towers;
using Gra_Branotor.Classes;
using Gra_Branotor.Creatures;

namespace Gra_Branotor.Classes
{
    public delegate void WaveEndedEvent(WaveEndedArgs e);
    public delegate void AllWavesCompletedEvent(EventArgs e);
    public delegate void NoLivesEvent(NoLivesArgs e);
    public delegate void FullPercentageEvent(EventArgs e);
    public delegate void TowerBuiltEvent(TowerBuiltArgs e);
}

namespace Gra_Branotor.Creatures
{
    public delegate void CreatureDeadEvent(CreatureDeadArgs e);
    public delegate void SucceedEvent(EventArgs e);
}

namespace Gra_Branotor.Towers
{
    public delegate void TowerInstantiatedEvent(TowerInstantiatedArgs e);
    public delegate void LevelUpEvent(LevelUpArgs e);
    public delegate void TargetReachedEvent(TargetReachedArgs e);
    /// <summary>
    /// Unlike the others, this passes an Enum value for the icon action rather than an EventArgs
    /// object.
    /// </summary>
    public delegate void ClickedEvent(Enum iconAction);
}
