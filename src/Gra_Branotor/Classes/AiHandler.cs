/*
 * Moves one creature per call along a shared list of tile waypoints and takes a player life when a
 * creature leaves through tile (17, 0). The creature's MoveHistory records the tiles it has
 * finished, and the first waypoint not in it is the next target. Elapsed milliseconds build up on
 * the creature across calls until they reach its step delay. Then it moves SpeedInPixels, and
 * RelativePosition changes by one tile only after 32 pixels.
 */
namespace Gra_Branotor.Classes
{
    using System.Collections.Generic;
    using System.Linq;

    using Gra_Branotor.Creatures;

    using Microsoft.Xna.Framework;

    public class AiHandler
    {
        /// <summary>
        /// Ordered tile coordinates (column, row) whose list order is the route; the caller's list
        /// is held by reference, not copied.
        /// </summary>
        private readonly List<Vector2> waypoints;

        public AiHandler(List<Vector2> coords)
        {
            this.waypoints = coords;
        }

        public void MoveThoseBitches(Creature monster, GameTime gameTime, Map map, PlayerInfo playerInfo)
        {
            if (!monster.Alive || monster.Successed)
            {
                return;
            }

            // Except yields the waypoints not yet recorded, in list order and without duplicates,
            // so a creature with every waypoint recorded is left untouched.
            var aviableWaypoints = this.waypoints.Except(monster.MoveHistory).ToList();
            if (aviableWaypoints.Count == 0)
            {
                return;
            }

            monster.Elapsed += gameTime.ElapsedGameTime.Milliseconds;
            var nearestWaypoint = aviableWaypoints.First();
            var nextTile = map.GetTileByColumnAndRow((int)nearestWaypoint.X, (int)nearestWaypoint.Y);
            var currentTile = map.GetTileByColumnAndRow((int)monster.RelativePosition.X, (int)monster.RelativePosition.Y);
            float relativeWidth = nextTile.RelativePosition.X - currentTile.RelativePosition.X;
            float relativeHeight = nextTile.RelativePosition.Y - currentTile.RelativePosition.Y;

            int speedInPx = monster.SpeedInPixels;
            int speedInMs = monster.SpeedInMilliseconds;

            if (monster.Effect != null && monster.Effect.Active)
            {
                monster.Effect.Update(gameTime);
                // A positive Strenght lengthens the delay between steps: a 40 ms delay with
                // strength 20 allows a step at most every 60 ms.
                speedInMs += monster.Effect.Strenght;
            }

            // At the exit waypoint the creature is pushed upward off the top row. Only once it no
            // longer overlaps that tile is the tile recorded, the victory shown and a life taken.
            // The horizontal branches are tested first, so the push applies only when the column
            // difference is not 1 or -1.
            if (nearestWaypoint == new Vector2(17, 0) && speedInMs <= monster.Elapsed)
            {
                relativeHeight = -1;
                if (!map.GetTileByColumnAndRow(nearestWaypoint).Rectangle.Intersects(monster.Rectangle))
                {
                    monster.MoveHistory.Add(nearestWaypoint);
                    monster.CelebrateVictory();
                    playerInfo.Lives--;
                }
            }

            if (speedInMs <= monster.Elapsed)
            {
                monster.HandleMovementFrames(gameTime);

                // Differences are exact one-tile offsets; a waypoint that is not an orthogonal
                // neighbour matches no branch, so the creature animates without moving.
                if (relativeWidth == 1)
                {
                    monster.ChangeFacingDirection("right");
                    monster.Rectangle.X += speedInPx;
                    monster.PixelsIntoTile += speedInPx;
                    // A tile is 32 pixels; the check uses ==, so speedInPx must divide 32 or
                    // PixelsIntoTile skips past it and the tile is never completed.
                    if (monster.PixelsIntoTile == 32)
                    {
                        monster.PixelsIntoTile = 0;
                        monster.RelativePosition.X += 1;
                        monster.MoveHistory.Add(nextTile.RelativePosition);
                    }
                }
                else if (relativeWidth == -1)
                {
                    monster.ChangeFacingDirection("left");
                    monster.Rectangle.X -= speedInPx;
                    monster.PixelsIntoTile += speedInPx;
                    if (monster.PixelsIntoTile == 32)
                    {
                        monster.PixelsIntoTile = 0;
                        monster.RelativePosition.X -= 1;
                        monster.MoveHistory.Add(nextTile.RelativePosition);
                    }
                }
                else if (relativeHeight == 1)
                {
                    monster.ChangeFacingDirection("down");
                    monster.Rectangle.Y += speedInPx;
                    monster.PixelsIntoTile += speedInPx;
                    if (monster.PixelsIntoTile == 32)
                    {
                        monster.PixelsIntoTile = 0;
                        monster.RelativePosition.Y += 1;
                        monster.MoveHistory.Add(nextTile.RelativePosition);
                    }
                }
                else if (relativeHeight == -1)
                {
                    monster.ChangeFacingDirection("up");
                    monster.Rectangle.Y -= speedInPx;
                    monster.PixelsIntoTile += speedInPx;
                    if (monster.PixelsIntoTile == 32)
                    {
                        monster.PixelsIntoTile = 0;
                        monster.RelativePosition.Y -= 1;
                        monster.MoveHistory.Add(nextTile.RelativePosition);
                    }
                }

                // Any remainder is dropped, not carried over: with a 30 ms delay and 16 ms frames,
                // the timer reads 16 then 32, so a step comes every second frame.
                monster.Elapsed = 0;
            }
        }
    }
}
