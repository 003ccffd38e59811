// Stand-in for the PowerPoint object model (Microsoft.Office.Interop.PowerPoint), which is not on
// this machine. It keeps the slides and shapes that the export builds, and SaveAs writes them to
// the file as plain text: one line per slide, one indented line per shape with its place, size
// and text.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// Each object lives only in memory. Unlike PowerPoint, Presentations.Add ignores its window
    /// argument and keeps no list of what it returns, and SaveAs ignores the format and font
    /// arguments and writes the text dump rather than a presentation file.
    /// </summary>
    public enum PpSlideLayout { ppLayoutBlank = 12 }

    public class Application
    {
        private readonly Presentations presentations = new Presentations();

        public Presentations Presentations { get { return presentations; } }
    }

    public class Presentations
    {
        public Presentation Add(object withWindow = null)
        {
            return new Presentation();
        }
    }

    public class Presentation
    {
        private readonly Slides slides = new Slides();

        public Slides Slides { get { return slides; } }

        public void SaveAs(string fileName, object fileFormat = null, object embedTrueTypeFonts = null)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 1; i <= slides.Count; i++)
            {
                Slide slide = slides[i];
                text.AppendLine("Slide " + i + " background " + slide.Background.Fill.BackColor.RGB.ToString("X6"));
                foreach (Shape shape in slide.Shapes.All)
                {
                    text.AppendLine(string.Format("  {0} at {1},{2} size {3}x{4}{5}", shape.Kind, shape.Left, shape.Top, shape.Width, shape.Height,
                        shape.TextFrame.TextRange.Text.Length > 0 ? ": " + shape.TextFrame.TextRange.Text.Replace("\r\n", " / ") : ""));
                }
            }
            File.WriteAllText(fileName, text.ToString());
        }
    }

    public class Slides
    {
        private readonly List<Slide> slides = new List<Slide>();

        public int Count { get { return slides.Count; } }
        public Slide this[int index] { get { return slides[index - 1]; } }

        /// <summary>
        /// The layout is ignored, so slides start empty; PowerPoint adds the layout's placeholders,
        /// though ppLayoutBlank has none.
        /// </summary>
        public Slide Add(int index, PpSlideLayout layout)
        {
            Slide slide = new Slide();
            slides.Insert(index - 1, slide);
            return slide;
        }
    }

    public class Slide
    {
        private readonly Shapes shapes = new Shapes();
        private readonly ShapeRange background = new ShapeRange("Background", 0, 0, 720, 540);

        public Shapes Shapes { get { return shapes; } }
        public ShapeRange Background { get { return background; } }
    }

    public class Shapes
    {
        internal readonly List<Shape> All = new List<Shape>();

        public Shape AddShape(MsoAutoShapeType type, float left, float top, float width, float height)
        {
            Shape shape = new Shape(type.ToString().Replace("msoShape", ""), left, top, width, height);
            All.Add(shape);
            return shape;
        }

        /// <summary>Pastes the clipboard's picture in the middle of the 720 x 540 slide.</summary>
        public ShapeRange Paste()
        {
            // Only a picture is taken; otherwise this adds a 0 x 0 picture, where PowerPoint
            // pastes text or errors on an empty clipboard.
            Image picture = Clipboard.GetImage();
            Size size = picture == null ? Size.Empty : picture.Size;
            ShapeRange shape = new ShapeRange("Picture", (720 - size.Width) / 2, (540 - size.Height) / 2, size.Width, size.Height);
            All.Add(shape);
            return shape;
        }
    }

    public class Shape
    {
        private readonly TextFrame textFrame = new TextFrame();
        private readonly FillFormat fill = new FillFormat();

        internal Shape(string kind, float left, float top, float width, float height)
        {
            Kind = kind;
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        internal string Kind { get; private set; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public TextFrame TextFrame { get { return textFrame; } }
        public FillFormat Fill { get { return fill; } }
    }

    public class ShapeRange : Shape
    {
        internal ShapeRange(string kind, float left, float top, float width, float height) : base(kind, left, top, width, height) { }

        public void IncrementTop(float increment)
        {
            Top += increment;
        }
    }

    public class TextFrame
    {
        private readonly TextRange textRange = new TextRange();

        public TextRange TextRange { get { return textRange; } }
    }

    public class TextRange
    {
        private readonly Font font = new Font();
        private string text = "";

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public Font Font { get { return font; } }
    }

    public class Font
    {
        private readonly ColorFormat color = new ColorFormat();

        public ColorFormat Color { get { return color; } }
    }

    public class FillFormat
    {
        private readonly ColorFormat foreColor = new ColorFormat();
        private readonly ColorFormat backColor = new ColorFormat();

        public ColorFormat ForeColor { get { return foreColor; } }
        public ColorFormat BackColor { get { return backColor; } }
    }

    public class ColorFormat
    {
        public int RGB { get; set; }
    }
}
