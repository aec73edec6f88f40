/*
 * Plays frame animations for one object: every frame is a hidden picture, and only the current
 * animation's current frame is moved to pos and shown. One timer drives NextFrame at that
 * animation's speed. PlayAnim switches animations and restarts the timer, and an animation that
 * does not loop stops the timer on its last frame.
 */
using System;
using System.Collections.Generic;
using Timers;
using WPFObjects;

namespace LAEngine
{
    /// <summary>
    /// Named animations, each an array of hidden pictures; the current frame is shown at Pos.
    /// </summary>
    public class LSprite
    {
        internal class Anim
        {
            internal PictureWPF[] frames;
            internal int speed;
            internal bool looped;
            internal Action onEnd;
        }

        internal Dictionary<string, Anim> anims = new Dictionary<string, Anim>();
        internal Anim current;
        internal int frame;
        internal Point pos;
        internal bool visible = true;
        internal Timer timer;

        /// <summary>
        /// Stands at cell x, y (48 px a cell) and loops the first animation.
        /// </summary>
        public LSprite(int x, int y, string name, PictureWPF[] frames, int speed = 100)
        {
            // Cells become pixels: cell 5, 8 starts at 240, 384.
            pos = new Point(x * 48, y * 48);
            timer = new Timer(speed, NextFrame);
            AddAnim(name, frames, speed);
            PlayAnim(name);
        }

        public void AddAnim(string name, PictureWPF[] frames, int speed, bool looped = true, Action onEnd = null)
        {
            anims[name] = new Anim { frames = frames, speed = speed, looped = looped, onEnd = onEnd };
        }

        internal PictureWPF Frame
        {
            get { return current.frames[frame]; }
        }

        internal void ShowFrame(int index)
        {
            // The old frame is hidden before the index changes, so the switch leaves one frame
            // showing.
            Frame.Visible = false;
            frame = index;
            Frame.MoveTo(pos.X, pos.Y);
            Frame.Visible = visible;
        }

        /// <summary>
        /// Starts the animation at its first frame.
        /// </summary>
        public void PlayAnim(string name)
        {
            // current is null only on the constructor's first call, when no frame is showing yet.
            if (current != null) Frame.Visible = false;
            current = anims[name];
            frame = 0;
            ShowFrame(0);
            // The new speed is set before Start, which restarts the timer, so the first tick waits
            // a full interval.
            timer.Interval = current.speed;
            timer.Start();
        }

        /// <summary>
        /// An animation that does not loop stops on its last frame, then runs onEnd.
        /// </summary>
        internal void NextFrame()
        {
            // With three frames, a looped animation shows 0, 1, 2, 0 and so on; one that does not
            // loop stops on 2 and runs onEnd once.
            if (frame < current.frames.Length - 1)
                ShowFrame(frame + 1);
            else if (current.looped)
                ShowFrame(0);
            else
            {
                timer.Stop();
                if (current.onEnd != null) current.onEnd();
            }
        }

        public Point Pos
        {
            get { return pos; }
            set
            {
                pos = value;
                // Only the shown frame is moved here; ShowFrame moves each later frame to pos when
                // it appears.
                Frame.MoveTo(pos.X, pos.Y);
            }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                Frame.Visible = value;
            }
        }

        public double Height
        {
            get { return Frame.Height; }
        }

        public bool PtInside(double x, double y)
        {
            return x >= pos.X && x < pos.X + Frame.Width && y >= pos.Y && y < pos.Y + Frame.Height;
        }

        public void Destroy()
        {
            // The timer stops first, so no later tick shows a destroyed frame.
            timer.Stop();
            foreach (Anim anim in anims.Values)
                foreach (PictureWPF picture in anim.frames) picture.Destroy();
        }
    }
}
