// Stand-in for PascalABC.NET's WPFObjects unit: it keeps each object's state (place, size,
// picture, text, order) and draws nothing; GraphWPF.Window prints the visible ones on `screen`.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;

namespace WPFObjects
{
    public enum Alignment { LeftTop, Center }

    public enum Key { W, A, S, D, Up, Down, Left, Right, E, Space }

    public struct Point
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public struct Color
    {
        public byte R, G, B;

        public Color(byte r, byte g, byte b)
        {
            R = r;
            G = g;
            B = b;
        }
    }

    public static class Colors
    {
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }
    }

    public class ObjectWPF
    {
        internal Point leftTop;
        internal ObjectWPF parent;
        internal Alignment alignment;
        internal readonly List<ObjectWPF> children = new List<ObjectWPF>();
        internal string image;

        public string Text { get; set; } = "";
        public double FontSize { get; set; } = 12;
        public string FontName { get; set; } = "";
        public Color FontColor { get; set; }
        public Alignment TextAlignment { get; set; }
        public bool Visible { get; set; } = true;
        public double Width { get; set; }
        public double Height { get; set; }

        internal ObjectWPF(double x, double y, double width, double height, string image)
        {
            leftTop = new Point(x, y);
            Width = width;
            Height = height;
            this.image = image;
            lock (WPFObjects.Lock) WPFObjects.Scene.Add(this);
        }

        /// <summary>
        /// A child sits on its parent: at its left top corner, or centred on it.
        /// </summary>
        public Point LeftTop
        {
            get
            {
                if (parent == null) return leftTop;
                Point p = parent.LeftTop;
                if (alignment == Alignment.Center)
                {
                    p.X += (parent.Width - Width) / 2;
                    p.Y += (parent.Height - Height) / 2;
                }
                return p;
            }
            set { leftTop = value; }
        }

        public void MoveTo(double x, double y)
        {
            LeftTop = new Point(x, y);
        }

        /// <summary>
        /// Nothing is animated here: the object is moved at once.
        /// </summary>
        public void AnimMoveTo(double x, double y, double seconds)
        {
            MoveTo(x, y);
        }

        public void ToFront()
        {
            lock (WPFObjects.Lock)
                if (WPFObjects.Scene.Remove(this)) WPFObjects.Scene.Add(this);
        }

        public void ToBack()
        {
            lock (WPFObjects.Lock)
                if (WPFObjects.Scene.Remove(this)) WPFObjects.Scene.Insert(0, this);
        }

        public void AddChild(ObjectWPF child, Alignment alignment)
        {
            lock (WPFObjects.Lock) WPFObjects.Scene.Remove(child);
            child.parent = this;
            child.alignment = alignment;
            children.Add(child);
        }

        public void Destroy()
        {
            lock (WPFObjects.Lock) WPFObjects.Scene.Remove(this);
            if (parent != null) parent.children.Remove(this);
        }

        /// <summary>
        /// The object and its visible children, a line each: kind, left top, size, picture, text
        /// (a line break in it as \n).
        /// </summary>
        internal void Describe(List<string> lines)
        {
            if (!Visible) return;
            Point p = LeftTop;
            lines.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0} {1:0.##},{2:0.##} {3:0.##}x{4:0.##} {5} \"{6}\"",
                GetType().Name, p.X, p.Y, Width, Height, image ?? "-", Text.Replace("\n", "\\n")));
            foreach (ObjectWPF child in children) child.Describe(lines);
        }
    }

    public class PictureWPF : ObjectWPF
    {
        /// <summary>
        /// Takes its size from the PNG's header; a missing file throws.
        /// </summary>
        public PictureWPF(double x, double y, string path) : this(x, y, path.Replace('\\', '/'), ReadHeader(path.Replace('\\', '/')))
        {
        }

        PictureWPF(double x, double y, string path, byte[] header)
            : base(x, y, BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(20)), path)
        {
        }

        static byte[] ReadHeader(string path)
        {
            byte[] header = new byte[24];
            using (FileStream f = File.OpenRead(path)) f.ReadExactly(header);
            return header;
        }
    }

    public class RectangleWPF : ObjectWPF
    {
        public Color Color { get; set; }

        public RectangleWPF(double x, double y, double width, double height, Color color) : base(x, y, width, height, null)
        {
            Color = color;
        }
    }

    public delegate void MouseHandler(double x, double y, int mousebutton);

    public delegate void KeyHandler(Key key);

    public static class WPFObjects
    {
        /// <summary>
        /// The window's single UI thread: ticks, input and drawing run one at a time under it.
        /// </summary>
        internal static readonly object Lock = new object();
        internal static readonly List<ObjectWPF> Scene = new List<ObjectWPF>();

        public static event MouseHandler OnMouseDown;
        public static event MouseHandler OnMouseUp;
        public static event KeyHandler OnKeyDown;
        public static event Action<double> OnDrawFrame;

        public static void Redraw(Action action)
        {
            action();
        }

        /// <summary>
        /// Runs one piece of UI work; what it throws is printed and the program goes on.
        /// </summary>
        internal static void Run(Action action)
        {
            lock (Lock)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
            }
        }

        internal static void RaiseMouseDown(double x, double y, int button)
        {
            Run(() => OnMouseDown?.Invoke(x, y, button));
        }

        internal static void RaiseMouseUp(double x, double y, int button)
        {
            Run(() => OnMouseUp?.Invoke(x, y, button));
        }

        internal static void RaiseKeyDown(Key key)
        {
            Run(() => OnKeyDown?.Invoke(key));
        }

        /// <summary>
        /// Raises OnDrawFrame, then lists the visible objects back to front.
        /// </summary>
        internal static List<string> DrawFrame()
        {
            List<string> lines = new List<string>();
            Run(() =>
            {
                OnDrawFrame?.Invoke(0);
                foreach (ObjectWPF o in Scene.ToArray()) o.Describe(lines);
            });
            return lines;
        }
    }
}
