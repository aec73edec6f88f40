/*
 * Shows a full-screen black caption panel over the game. It works either as a one-second loading
 * screen that then reveals a message, or as a message that hides itself after a set delay.
 * TransitionPic owns the panel rectangle and the callback, and each Show call builds a fresh
 * MessageData and MessageController pair whose timer later runs FinishLoad or HideAndStop on that
 * same panel. Showing also blocks the current player, and Hide runs the stored callback. The panel
 * is raised to the front on every drawn frame so other objects cannot cover it.
 */
using Timers;
using GraphWPF;
using WPFObjects;
using System;
using System.Windows;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace LAEngine
{
    /// <summary>
    /// Carries the text for one Show call and the panel that will display it.
    /// </summary>
    public class MessageData
    {
        
        public TransitionPic Transition;
        
        public String message;
        
        /// <summary>
        /// Replaces a null message with an empty string; other strings are left as they are.
        /// </summary>
        public void EnsureMessage()
        {
            if (String.IsNullOrEmpty(this.message))
            {
                this.message = "";
            }
        }
        
        public MessageData(String _message)
        {
            this.EnsureMessage();
            this.message = _message;
        }
        
        protected internal MessageData()
        : 
                base()
        {
            this.EnsureMessage();
        }
    }
    
    /// <summary>
    /// Holds the timer callbacks for one Show call; Show assigns Data and HideTimer before any of
    /// them can run.
    /// </summary>
    public class MessageController
    {
        
        public MessageData Data;
        
        public Timer HideTimer;
        
        public void Init()
        {
        }
        
        /// <summary>
        /// Ends the loading phase on the first timer tick: it swaps the loading text for the
        /// message, lets the panel report CanHide as true, and stops the timer so it fires only
        /// once.
        /// </summary>
        public void FinishLoad()
        {
            this.Data.Transition.isCanHide = true;
            this.Data.Transition.pic.Text = Data.message;
            this.HideTimer.Stop();
        }
        
        /// <summary>
        /// Used when Show gets no delay, so the panel shows a fixed loading caption first.
        /// </summary>
        public void ShowLoading()
        {
            Data.Transition.pic.Visible = true;
            Data.Transition.pic.Text = "Загрузка уровня...";
        }
        
        /// <summary>
        /// Used when Show gets a delay: one tick hides the panel, which also runs the stored
        /// callback, and then the timer stops.
        /// </summary>
        public void HideAndStop()
        {
            Data.Transition.Hide();
            HideTimer.Stop();
        }
        
        public void ShowMessage()
        {
            Data.Transition.pic.Visible = true;
            Data.Transition.pic.Text = Data.message;
        }
        
        public MessageController()
        : 
                base()
        {
            this.Init();
        }
    }
    
    /// <summary>
    /// Single caption panel; isCanHide stays false until a loading phase finishes and goes back to
    /// false on Hide.
    /// </summary>
    public class TransitionPic : ITransitionPic
    {
        
        internal RectangleWPF pic;
        
        internal Boolean isCanHide;
        
        internal PlayerEventHandler proc;
        
        public void InitLayout()
        {
        }
        
        public Boolean CanHide
        {
            get
            {
                return this.isCanHide;
            }
        }
        
        public PlayerEventHandler Callback
        {
            get
            {
                return this.proc;
            }
            set
            {
                this.proc = value;
            }
        }
        
        public TransitionPic()
        {
            this.InitLayout();
            // The rectangle is built inside a Redraw action, so pic can still be null until that
            // action runs; ToFront checks for that.
            WPFObjects.WPFObjects.Redraw(new Action(() => 
                    {
                        // A 1296 by 768 pixel rectangle at the origin covers the view in black,
                        // and its centred white text is the caption.
                        this.pic = new RectangleWPF(0, 0, 1296, 768, Colors.Black);
                        pic.FontName = "GranaPadano";
                        pic.FontColor = Colors.White;
                        pic.FontSize = 32;
                        pic.TextAlignment = Alignment.Center;
                        pic.Visible = false;
                    }));
            // Every frame raises the global panel, LAGD.TransPic, to the top of the drawing order.
            WPFObjects.WPFObjects.OnDrawFrame += new Action<double>((a) => 
                    {
                        LAGD.TransPic.ToFront();
                    });
        }
        
        /// <summary>
        /// Uses a default prompt to press SPACE and keeps the delay rule of the other overload.
        /// </summary>
        public void Show(PlayerEventHandler p = null, Int32 delay = -1)
        {
            this.Show("Для продолжения нажмите SPACE", delay, p);
        }
        
        public void Show(String message, Int32 delay = -1, PlayerEventHandler p = null)
        {
            MessageData msgInfo;
            msgInfo = new MessageData(message);
            msgInfo.Transition = this;
            MessageController controller;
            controller = new MessageController();
            controller.Data = msgInfo;
            // The callback is stored on the panel, so a later Show replaces any pending callback.
            this.proc = p;
            if ((LAGD.Player != null))
            {
                LAGD.Player.isBlocked = true;
            }
            // A delay of -1 selects the loading path: loading text now, the message after 1000 ms,
            // and no automatic hide. Any other value, for example 3000, shows the message at once
            // and hides it after 3000 ms.
            if ((delay == -1))
            {
                WPFObjects.WPFObjects.Redraw(new Action(controller.ShowLoading));
                controller.HideTimer = new Timer(1000, new TimerCallback(controller.FinishLoad));
                controller.HideTimer.Start();
            }
            else
            {
                WPFObjects.WPFObjects.Redraw(new Action(controller.ShowMessage));
                controller.HideTimer = new Timer(delay, new TimerCallback(controller.HideAndStop));
                controller.HideTimer.Start();
            }
        }
        
        /// <summary>
        /// The callback runs after the panel disappears and isCanHide resets, so it may show the
        /// panel again.
        /// </summary>
        public void Hide()
        {
            this.isCanHide = false;
            this.pic.Visible = false;
            if ((proc != null))
            {
                this.proc.Invoke();
            }
        }
        
        public void ToFront()
        {
            if ((pic != null))
            {
                this.pic.ToFront();
            }
        }
        
        /// <summary>
        /// Builds the same rectangle as the constructor, but directly rather than through Redraw.
        /// </summary>
        public void CreatePic()
        {
            this.pic = new RectangleWPF(0, 0, 1296, 768, Colors.Black);
            pic.FontName = "GranaPadano";
            pic.FontColor = Colors.White;
            pic.FontSize = 32;
            pic.TextAlignment = Alignment.Center;
            pic.Visible = false;
        }
        
        /// <summary>
        /// Same per-frame action that the constructor registers as a lambda.
        /// </summary>
        public void OnFrameDraw(Double a)
        {
            LAGD.TransPic.ToFront();
        }
    }
}
