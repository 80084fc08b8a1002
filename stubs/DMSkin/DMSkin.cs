// Stand-in for the DMSkin control library, which is not served here: only the members that the
// chat windows' designers set. DMButton paints itself in its DM colours; DMLabel draws DM_Text
// (an icon-font glyph) in DM_Color at DM_Font_Size.
using System.Drawing;
using System.Windows.Forms;

namespace DMSkin.Controls
{
    public enum DMLabelKey { clock_o, envelope_o, folder_open, microphone, users }

    public class DMButton : Button
    {
        private bool over, down;

        public Color DM_DisabledColor { get; set; }
        public Color DM_DownColor { get; set; }
        public Color DM_MoveColor { get; set; }
        public Color DM_NormalColor { get; set; }
        /// <summary>
        /// This stub ignores DM_Radius and keeps the corners square, unlike DMSkin, which rounds
        /// them.
        /// </summary>
        public int DM_Radius { get; set; }

        protected override void OnMouseEnter(System.EventArgs e) { over = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(System.EventArgs e) { over = false; Invalidate(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { down = true; Invalidate(); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { down = false; Invalidate(); base.OnMouseUp(e); }

        protected override void OnPaint(PaintEventArgs e)
        {
            Color back = !Enabled ? DM_DisabledColor : down ? DM_DownColor : over ? DM_MoveColor : DM_NormalColor;
            using (Brush brush = new SolidBrush(back)) e.Graphics.FillRectangle(brush, ClientRectangle);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }

    public class DMLabel : Label
    {
        public Color DM_Color { get; set; }
        public float DM_Font_Size { get; set; }
        public DMLabelKey DM_Key { get; set; }
        public string DM_Text { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Font font = new Font(Font.FontFamily, DM_Font_Size))
                TextRenderer.DrawText(e.Graphics, DM_Text, font, ClientRectangle, DM_Color,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
