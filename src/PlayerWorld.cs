/*
 * Moves the player on a tile grid of 27 columns by 16 rows, with tiles 48 pixels square. An
 * invisible 4-pixel rectangle, point, is the anchor that moves between tiles, and a 10 ms timer
 * keeps the animated sprite and the "E" use prompt following it. MoveOn steps one tile and starts
 * a 200 ms timer that raises MoveEvent. After each move or teleport, CheckGridUse decides whether
 * the prompt is shown, and UseGrid acts only while it is. Grid rows are indexed by y and columns
 * by x minus LAGD.startX.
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
    public class PlayerWorld : IPlayerWorld
    {
        
        /// <summary>
        /// Marks the on-screen position; its animated moves drive the sprite through the
        /// updateSprite timer.
        /// </summary>
        internal RectangleWPF point;
        
        public GridPoint position;
        
        public LSprite sprite;
        
        internal PictureWPF useRect;
        
        public Timer moveTimer;
        
        public Timer updateSprite;
        
        /// <summary>
        /// Holds "left", "right", "up" or "down"; any other value gives a zero facing offset.
        /// </summary>
        public String dir;
        
        /// <summary>
        /// While true, MoveOn ignores input entirely, not even turning.
        /// </summary>
        public Boolean isUsing;
        
        public Boolean blocked;
        
        public PlayerEventHandler MoveEvent;
        
        public PlayerEventHandler InBattleEvent;
        
        public void InitState()
        {
            
            this.position.Reset();
            if (String.IsNullOrEmpty(this.dir))
            {
                this.dir = "";
            }
        }
        
        /// <summary>
        /// Only the sprite is hidden while blocked; on unblocking it reappears facing down.
        /// </summary>
        public void Blocking(Boolean blocked)
        {
            this.blocked = blocked;
            this.sprite.Visible = !blocked;
            if ((blocked == false))
            {
                this.sprite.PlayAnim("rotatedown");
            }
        }
        
        /// <summary>
        /// Hides the prompt, then checks the tile under the player: a NextLevelCell shows the
        /// prompt, and a PickableCell is used at once without a key press. Otherwise it looks one
        /// tile in the facing direction and shows the prompt only for a MessageCell.
        /// </summary>
        public void CheckGridUse()
        {
            this.useRect.Visible = false;
            IUseObject el;
            el = LAGD.Grid[this.GetY].NullBasedArray[(this.GetX - LAGD.startX)].GridObject;
            if ((el != null))
            {
                if ((el is NextLevelCell))
                {
                    this.useRect.Visible = true;
                    return;
                }
                else
                {
                    if ((el is PickableCell))
                    {
                        el.Use();
                        return;
                    }
                }
            }
            Int32 x;
            x = 0;
            Int32 y;
            y = 0;
            // Turns dir into a one-tile offset; for example, "up" gives (0, -1).
            if ((this.dir == "left"))
            {
                x = -1;
            }
            else
            {
                if ((this.dir == "right"))
                {
                    x = 1;
                }
                else
                {
                    if ((this.dir == "up"))
                    {
                        y = -1;
                    }
                    else
                    {
                        if ((this.dir == "down"))
                        {
                            y = 1;
                        }
                    }
                }
            }
            // The range test runs before the grid lookup, so a player at an edge facing outward
            // never indexes outside the grid. For example, x 26 facing right gives 27, and the
            // method returns.
            if ((((this.GetX + x) < 0)
                        || ((this.GetX + x) > 26)
                        || ((this.GetY + y) < 0)
                        || ((this.GetY + y) > 15)))
            {
                return;
            }
            IUseObject el_tmp;
            el_tmp = LAGD.Grid[(this.GetY + y)].NullBasedArray[((this.GetX + x) - LAGD.startX)].GridObject;
            if (((el_tmp != null)
                        && (el_tmp is MessageCell)))
            {
                this.useRect.Visible = true;
            }
        }
        
        public Int32 GetX
        {
            get
            {
                return this.PositionX();
            }
        }
        
        internal Int32 PositionX()
        {
            return this.position.x;
        }
        
        public Int32 GetY
        {
            get
            {
                return this.PositionY();
            }
        }
        
        internal Int32 PositionY()
        {
            return this.position.y;
        }
        
        public PlayerWorld(Int32 x, Int32 y)
        {
            this.InitState();
            this.position.x = x;
            this.position.y = y;
            // Tile (3, 2) puts point at pixel (144, 96).
            this.point = new RectangleWPF((x * 48), (y * 48), 4, 4, Colors.Black);
            this.point.Visible = false;
            this.useRect = new PictureWPF((x * 48) + 12, (y * 48), "img\\ui\\rect_small.png");
            this.useRect.TextAlignment = Alignment.Center;
            this.useRect.FontColor = Colors.Yellow;
            this.useRect.FontSize = 18;
            this.useRect.FontName = "GranaPadano";
            this.useRect.Text = "E";
            this.useRect.Visible = false;
            this.sprite = new LSprite(x, y, "idledown", LAEngine.LoadSprite("player/down2"), 160);
            this.sprite.AddAnim("rotateleft", LAEngine.LoadSprite("player/left4"), 100);
            this.sprite.AddAnim("rotateright", LAEngine.LoadSprite("player/right4"), 100);
            this.sprite.AddAnim("rotateup", LAEngine.LoadSprite("player/up2"), 100);
            this.sprite.AddAnim("rotatedown", LAEngine.LoadSprite("player/down2"), 100);
            this.sprite.AddAnim("walkleft", LAEngine.LoadSprites("player/left", 4), 160);
            this.sprite.AddAnim("walkright", LAEngine.LoadSprites("player/right", 4), 160);
            this.sprite.AddAnim("walkup", LAEngine.LoadSprites("player/up", 4), 160);
            this.sprite.AddAnim("walkdown", LAEngine.LoadSprites("player/down", 4), 160);
            this.sprite.PlayAnim("idledown");
            // Every 10 ms, copies the anchor position: the sprite sits 12 pixels lower, and the
            // prompt sits 12 pixels to the right and one tile (48 pixels) above. For the (144, 96)
            // anchor, that puts the sprite at (144, 108) and the prompt at (156, 48).
            this.updateSprite = new Timer(10, new TimerCallback(() => 
                    {
                        Point spritePos;
                        spritePos = this.point.LeftTop;
                        spritePos.Y = (spritePos.Y + 12);
                        this.sprite.Pos = spritePos;
                        this.useRect.MoveTo((this.point.LeftTop.X + 12), (this.point.LeftTop.Y - 48));
                    }));
            this.updateSprite.Start();
        }
        
        /// <summary>
        /// Teleports with a zero-length animation, faces down, then raises MoveEvent if a battle
        /// tile has set it.
        /// </summary>
        public void SetPos(Int32 x, Int32 y)
        {
            this.position.x = x;
            this.position.y = y;
            // A duration of 0 moves the anchor at once instead of animating it.
            this.point.AnimMoveTo((x * 48), (y * 48), 0);
            sprite.PlayAnim("idledown");
            this.dir = "down";
            this.MoveEvent?.Invoke();
            // Runs after dir is set to down, so the prompt reflects the tile below the new
            // position.
            this.CheckGridUse();
        }

        protected internal RectangleWPF PointRect
        {
            get
            {
                return this.point;
            }
            set
            {
                this.point = value;
            }
        }

        protected internal PictureWPF UsePicture
        {
            get
            {
                return this.useRect;
            }
            set
            {
                this.useRect = value;
            }
        }

        protected internal RectangleWPF PointBox
        {
            get
            {
                return this.point;
            }
            set
            {
                this.point = value;
            }
        }
        
        /// <summary>
        /// Moves one tile by the offset (x, y), or only turns to dir if the target is outside the
        /// grid or its cell has CantGet set.
        /// </summary>
        public void MoveOn(Int32 x, Int32 y, String dir)
        {
            if (this.isUsing)
            {
                return;
            }
            // dir is updated before the in-progress check, so a press during a step still changes
            // the facing that UseGrid reads, even though the step itself is ignored.
            this.dir = dir;
            if (((this.moveTimer != null)
                        && this.moveTimer.Enabled))
            {
                return;
            }
            // Short-circuit order keeps the grid lookup after the bounds checks, so it is reached
            // only for in-range targets.
            if ((((this.GetX + x) < 0)
                        || ((this.GetX + x) > 26)
                        || ((this.GetY + y) < 0)
                        || ((this.GetY + y) > 15)
                        || LAGD.Grid[(this.GetY + y)].NullBasedArray[((this.GetX + x) - LAGD.startX)].CantGet))
            {
                this.sprite.PlayAnim(("rotate" + dir));
            }
            else
            {
                this.sprite.PlayAnim(("walk" + dir));
                // The logical position changes at the start of the step, while the anchor still
                // animates for 0.2 s.
                this.position.x = (this.position.x + x);
                this.position.y = (this.position.y + y);
                this.point.AnimMoveTo((this.GetX * 48), (this.GetY * 48), 0.2);
                // 200 ms matches the 0.2 s animation; MoveEvent fires once the step ends, if a
                // battle tile has set it.
                this.moveTimer = new Timer(200, new TimerCallback(() => 
                            {
                                this.moveTimer.Stop();
                                MoveEvent?.Invoke();
                            }));
                this.moveTimer.Start();
            }
            // Runs for both a step and a blocked turn, against the new position and direction.
            this.CheckGridUse();
        }
        
        /// <summary>
        /// Acts only when CheckGridUse has shown the prompt. A NextLevelCell under the player takes
        /// priority; otherwise the object in the facing tile, of any type, is used.
        /// </summary>
        public void UseGrid()
        {
            if ((this.useRect.Visible == false))
            {
                return;
            }
            IUseObject el;
            el = LAGD.Grid[this.GetY].NullBasedArray[(this.GetX - LAGD.startX)].GridObject;
            if (((el != null)
                        && (el is NextLevelCell)))
            {
                el.Use();
            }
            else
            {
                Int32 x;
                x = 0;
                Int32 y;
                y = 0;
                if ((this.dir == "left"))
                {
                    x = -1;
                }
                else
                {
                    if ((this.dir == "right"))
                    {
                        x = 1;
                    }
                    else
                    {
                        if ((this.dir == "up"))
                        {
                            y = -1;
                        }
                        else
                        {
                            if ((this.dir == "down"))
                            {
                                y = 1;
                            }
                        }
                    }
                }
                if ((((this.GetX + x) < 0)
                            || ((this.GetX + x) > 26)
                            || ((this.GetY + y) < 0)
                            || ((this.GetY + y) > 15)))
                {
                    return;
                }
                IUseObject el_tmp;
                el_tmp = LAGD.Grid[(this.GetY + y)].NullBasedArray[((this.GetX + x) - LAGD.startX)].GridObject;
                if ((el_tmp != null))
                {
                    el_tmp.Use();
                }
            }
        }
        
        /// <summary>
        /// Expects moveTimer to exist, which means at least one step has gone through MoveOn.
        /// </summary>
        protected internal void FinishMove()
        {
            this.moveTimer.Stop();
            this.MoveEvent.Invoke();
        }
        
        /// <summary>
        /// moveTimer is null until the first step, hence the check. updateSprite stops first, so
        /// its callback no longer moves the sprite and prompt once they are destroyed.
        /// </summary>
        public void Destroy()
        {
            if ((this.moveTimer != null))
            {
                this.moveTimer.Stop();
            }
            this.updateSprite.Stop();
            this.point.Destroy();
            this.useRect.Destroy();
            this.sprite.Destroy();
        }
        
        /// <summary>
        /// Writing goes through Blocking, so the sprite's visibility follows the flag.
        /// </summary>
        public Boolean isBlocked
        {
            get
            {
                return this.blocked;
            }
            set
            {
                this.Blocking(value);
            }
        }
        
        /// <summary>
        /// Write-only switch for the flag that MoveOn checks before anything else.
        /// </summary>
        public Boolean SetUsing
        {
            set
            {
                this.isUsing = value;
            }
        }
        
        public PlayerEventHandler OnMoveEvent
        {
            get
            {
                return this.MoveEvent;
            }
            set
            {
                this.MoveEvent = value;
            }
        }
        
        public PlayerEventHandler OnEnterBattleEvent
        {
            get
            {
                return this.InBattleEvent;
            }
            set
            {
                this.InBattleEvent = value;
            }
        }
        
        protected internal PlayerWorld()
        : 
                base()
        {
            this.InitState();
        }
    }
}
