/*
 * A collapsible debug panel that shows recent text lines in a docked multiline text box. The
 * constructor loads nothing itself but hooks the first visibility change, which restores saved
 * position, size and collapse state and adds the text box. Written lines are kept in a list capped
 * at NumLines. In scroll mode each line is appended to the box; otherwise the box is rebuilt from
 * the capped list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ObdeRen {
    public class panelDebug : panelMoveable {
        public TextBox txtDebug = new TextBox();
        private bool bolInit = false;

        private int intNumLines = 20;
        private bool bolScroll = true;

        private List<string> lstText = new List<string>();

        public panelDebug() {
            Name = "pnlDebug";

            panelMoveable prnt = this;
            cInitSettings = new classInitSettings(ref prnt);

            this.VisibleChanged += PanelDebug_VisibleChanged;
        }

        private void PanelDebug_VisibleChanged(object sender, EventArgs e) {
            // Setup runs once, so later show/hide cycles do not re-add the text box or reapply
            // saved settings.
            if (bolInit) return;

            cInitSettings.Load();

            Location = cInitSettings.ptLocation;
            Size = cInitSettings.szExpanded;
            ExpansionDirection = cInitSettings.eExpansionDirection;

            if (cInitSettings.bolCollapsed == false) Expand();
            else Collapse();

            Heading.Text = "Debug";
            Heading.BackColor = System.Drawing.Color.Red;

            pnlContainer.Controls.Add(txtDebug);
            txtDebug.Dock = DockStyle.Fill;
            txtDebug.Multiline = true;
            bolInit = true;
        }

        public int NumLines {
            get { return intNumLines; }
            set { intNumLines = value; if (!scroll) ScrollRefresh(); }
        }

        public bool scroll {
            get { return bolScroll; }
            // Redraws only on an actual change; switching to false rebuilds the box from the
            // trimmed list.
            set { if (bolScroll != value) { bolScroll = value; ScrollRefresh(); } }
        }

        private void ScrollRefresh() {
            if (!bolScroll) {
                TrimList();
                txtDebug.Text = "";
                for (int i = 0; i < lstText.Count; i++) txtDebug.Text += lstText[i] + "\r\n";
            }
        }

        private void TrimList() {
            // Drops the oldest entries first, e.g. 25 lines with a limit of 20 removes the first
            // 5.
            if (lstText.Count > intNumLines) lstText.RemoveRange(0, lstText.Count - intNumLines);
        }

        public void Write(string strText) {
            lstText.Add(strText);
            if (scroll) {
                TrimList();
                // In scroll mode the box keeps every appended line even though the list is
                // trimmed.
                txtDebug.Text += strText + "\r\n";
            }
            else ScrollRefresh();
        }

        public void Write(List<string> lstText) {
            // Consumes the caller's list, leaving it empty.
            while (lstText.Count > 0) { string str = lstText[0]; Write(str); lstText.RemoveAt(0); }
        }

        public void Clear() {
            lstText.Clear();
            txtDebug.Text = "";
        }
    };
}
