/*
 * Paints a two-color linear gradient across a rectangle through the native GradientFill call. The
 * top-left and bottom-right corners serve as the two vertices, and the direction value is passed
 * as the fill mode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace spalib.gui
{
    public sealed class GradientFill
    {
        public static bool Fill(Graphics gr, Rectangle rc, Color startColor, Color endColor, FillDirection fillDir)
        {
            Win32Helper.TRIVERTEX[] tva = new Win32Helper.TRIVERTEX[2] { 
                        new Win32Helper.TRIVERTEX(rc.X, rc.Y, startColor),
                        new Win32Helper.TRIVERTEX(rc.Right, rc.Bottom, endColor) };

            Win32Helper.GRADIENT_RECT[] grc = new Win32Helper.GRADIENT_RECT[] { new Win32Helper.GRADIENT_RECT(0, 1) };
            IntPtr hdc = gr.GetHdc();
            bool b = Win32Helper.GradientFill(hdc, tva, (uint)tva.Length, grc, (uint)grc.Length, (uint)fillDir);
            // Release the device context before returning so the Graphics object can draw again.
            gr.ReleaseHdc(hdc);

            return b;
        }

        public enum FillDirection
        {
            LeftToRight = 0x00000000,
            TopToBottom = 0x00000001
        }
    }
}
