/*
 * Builds a button from two pictures that listens to the window's global mouse events from
 * construction until Destroy. A left press inside it swaps in the pressed picture, and the
 * matching left release anywhere restores the normal picture. OnClick is raised only when that
 * release falls inside the bounds.
 */
using System;
using WPFObjects;

namespace LAEngine
{
    /// <summary>
    /// A button of two pictures from img/ui/: the pressed one shows while the left button is held
    /// on it, and OnClick is raised when it is released there.
    /// </summary>
    public class LAButton
    {
        internal PictureWPF pic, pressedPic;
        internal bool pressed;

        public event Action OnClick;

        public LAButton(double x, double y, string image, string pressedImage)
        {
            pic = LAEngine.ApplyFontSettings(new PictureWPF(x, y, @"img\ui\" + image)) as PictureWPF;
            pressedPic = LAEngine.ApplyFontSettings(new PictureWPF(x, y, @"img\ui\" + pressedImage)) as PictureWPF;
            pressedPic.Visible = false;
            WPFObjects.WPFObjects.OnMouseDown += MouseDown;
            WPFObjects.WPFObjects.OnMouseUp += MouseUp;
        }

        public string Text
        {
            get { return pic.Text; }
            set
            {
                pic.Text = value;
                pressedPic.Text = value;
            }
        }

        internal bool Inside(double x, double y)
        {
            // The bounds come from the normal picture and are half-open: a picture 100 px wide at
            // X 498 accepts 498 up to, but not including, 598.
            return x >= pic.LeftTop.X && x < pic.LeftTop.X + pic.Width && y >= pic.LeftTop.Y && y < pic.LeftTop.Y + pic.Height;
        }

        internal void MouseDown(double x, double y, int mousebutton)
        {
            if (mousebutton != 1 || !Inside(x, y)) return;
            pressed = true;
            pic.Visible = false;
            pressedPic.Visible = true;
        }

        internal void MouseUp(double x, double y, int mousebutton)
        {
            // The pressed flag ties a release to this button only if the press began on it, so a
            // drag that starts outside never clicks.
            if (mousebutton != 1 || !pressed) return;
            pressed = false;
            pic.Visible = true;
            pressedPic.Visible = false;
            if (Inside(x, y) && OnClick != null) OnClick();
        }

        public void Destroy()
        {
            WPFObjects.WPFObjects.OnMouseDown -= MouseDown;
            WPFObjects.WPFObjects.OnMouseUp -= MouseUp;
            pic.Destroy();
            pressedPic.Destroy();
        }
    }
}
