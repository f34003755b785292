/*
 * Stand-in for the csExWB browser control (see cEXWB.cs): the Windows Forms side, a read-only text
 * view of what the stand-in shows, and the options dialog it has none of.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace csExWB
{
    public partial class cEXWB : UserControl
    {
        private readonly TextBox view = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Both, BorderStyle = BorderStyle.None };

        public cEXWB()
        {
            Controls.Add(view);
        }

        /// <summary>The native window of the browser: here the control's own, once created.</summary>
        public IntPtr IEServerHwnd => IsHandleCreated ? Handle : IntPtr.Zero;

        public void IEOptions()
        {
            MessageBox.Show(this, "The browser stand-in has no Internet options.", "Internet options", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        partial void Show(string text)
        {
            view.Text = text;
        }

        partial void ApplyZoom(int percent)
        {
            view.Font = new Font(view.Font.FontFamily, 9f * percent / 100f);
        }
    }
}
