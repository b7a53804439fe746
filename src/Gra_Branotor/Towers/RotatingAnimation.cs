/*
 * Draws a texture spun about its centre through a list of angles in degrees. It moves to the next
 * angle each time more than speed milliseconds pass, until lifeTime milliseconds have gone by in
 * total.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Gra_Branotor.Towers
{
    // animacja wirującego promienia, promień obraca się o rotationPoints[i] stopni, za każdym razem zużywając tą punktę (rotationPoints.Remove(i)) co speed MILIsekund
    // gdy zostanie przejechany cały animacja się restartuje kopiując stan rotationPoints na oryginalną wartośc
    // animacja jest aktywna przez lifeTime MILIsekund

    public class RotatingAnimation
    {
        Texture2D texture;

        float rotation;
        int lifeTime;
        int speed;

        int milisecondsPast;
        int lifeInMiliseconds;

        List<float> rotationPoints;
        List<float> originalPoints;

        Vector2 position;
        Vector2 origin;

        bool active;

        public RotatingAnimation(Texture2D text, Vector2 startingPos, float startRotation, int time, List<float> rotationList, int animationSpeed)
        {
            texture = text;
            rotation = startRotation;
            lifeTime = time;
            speed = animationSpeed;
            // The caller's list itself is stored, not a copy, so consuming angles also empties the
            // list that was passed in. originalPoints is a separate copy used to refill it.
            rotationPoints = rotationList;
            originalPoints = new List<float>(rotationPoints);
            position = startingPos;
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
            active = true;
        }

        public void Update(GameTime gameTime)
        {
            if (!active)
                return;


            lifeInMiliseconds += gameTime.ElapsedGameTime.Milliseconds;
            if (lifeTime > lifeInMiliseconds)
            {
                milisecondsPast += gameTime.ElapsedGameTime.Milliseconds;
                if (milisecondsPast > speed)
                {
                    if (rotationPoints.Count > 0)
                    {
                        // Taking First and then removing that value pops the head, since Remove
                        // deletes the first equal element.
                        float rot = rotationPoints.First();
                        rotation = rot;
                        rotationPoints.Remove(rot);
                        milisecondsPast = 0;
                    }
                    else
                        rotationPoints.AddRange(originalPoints);

                }
            }

            else
                active = false;

           
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (active)
                spriteBatch.Draw(texture, position, new Rectangle(0, 0, texture.Width, texture.Height), Color.White, MathHelper.ToRadians(rotation), origin, 1.0f, SpriteEffects.None, 1);
        }

    }
}
