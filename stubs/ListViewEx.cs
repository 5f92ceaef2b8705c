// Stand-in for ListViewEmbeddedControls.ListViewEx, outside code that no registry serves: a list
// view that holds controls in its cells. Only the members that Form1 calls.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ListViewEmbeddedControls
{
    public class ListViewEx : ListView
    {
        // Point(column, row) to the control that stands over that cell.
        private Dictionary<Point, Control> embedded = new Dictionary<Point, Control>();

        public ListViewEx()
        {
            // The list draws its items itself, as usual; drawing is only the moment to move the
            // controls, so that they follow the cells when the list scrolls or resizes.
            OwnerDraw = true;
        }

        /// <summary>
        /// Puts c over the cell of column col and row row, in place of any control there.
        /// </summary>
        public void AddEmbeddedControl(Control c, int col, int row)
        {
            Control old = GetEmbeddedControl(col, row);
            if (old != null)
            {
                Controls.Remove(old);
            }
            embedded[new Point(col, row)] = c;
            Controls.Add(c);
            PlaceControls();
        }

        public Control GetEmbeddedControl(int col, int row)
        {
            Control c;
            embedded.TryGetValue(new Point(col, row), out c);
            return c;
        }

        /// <summary>
        /// Moves each control over its cell, hides those whose row is scrolled out under the
        /// header, and drops those whose row is gone.
        /// </summary>
        private void PlaceControls()
        {
            foreach (Point p in new List<Point>(embedded.Keys))
            {
                Control c = embedded[p];
                if (p.Y >= Items.Count)
                {
                    Controls.Remove(c);
                    embedded.Remove(p);
                    continue;
                }
                Rectangle r = Items[p.Y].GetBounds(ItemBoundsPortion.Entire);
                for (int i = 0; i < p.X; i++)
                {
                    r.X += Columns[i].Width;
                }
                r.Width = Columns[p.X].Width;
                c.Bounds = r;
                c.Visible = TopItem != null && r.Top >= TopItem.Bounds.Top;
            }
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            e.DrawDefault = true;
            PlaceControls();
            base.OnDrawItem(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawSubItem(e);
        }
    }
}
