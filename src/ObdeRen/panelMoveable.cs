/*
 * A panel that can be dragged by its heading label and collapsed or expanded by a click on it,
 * with its content in pnlContainer. Each move, resize, direction change, collapse or expansion
 * copies the new state into classInitSettings and calls Save. Save writes nothing until Load has
 * been called, and Load only fills the settings fields, so the owner must call cInitSettings.Load
 * after setting the panel's Name, which names the file. Mouse down, move and up on the heading
 * tell a drag from a click.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ObdeRen {
    /// <summary>
    /// Panel with a Heading to drag it inside its parent (a click collapses or expands it) and pnlContainer for its content;
    /// its place and state are kept by cInitSettings
    /// </summary>
    public class panelMoveable : Panel {
        /// <summary>
        /// Down keeps the heading on top and grows the panel downwards; Up puts it at the bottom
        /// and grows upwards.
        /// </summary>
        public enum enuExpansionDirection { Down, Up };

        public Label Heading = new Label();
        public Panel pnlContainer = new Panel();
        public classInitSettings cInitSettings;

        private bool bolCollapsed = false;
        /// <summary>
        /// Set by any mouse move after a press, so the release does not toggle the panel.
        /// </summary>
        private bool bolDragged = false;
        /// <summary>
        /// Mouse position within the heading when the button went down.
        /// </summary>
        private Point ptGrab = new Point();
        private enuExpansionDirection eExpansionDirection = enuExpansionDirection.Down;

        public panelMoveable() {
            // prnt is needed because this cannot be passed by ref.
            panelMoveable prnt = this;
            cInitSettings = new classInitSettings(ref prnt);

            // Added before the heading, the container is docked last and fills what the top-docked
            // heading leaves.
            Controls.Add(pnlContainer);
            pnlContainer.Dock = DockStyle.Fill;
            Controls.Add(Heading);
            Heading.Dock = DockStyle.Top;
            Heading.Height = 20;
            Heading.MouseDown += Heading_MouseDown;
            Heading.MouseMove += Heading_MouseMove;
            Heading.MouseUp += Heading_MouseUp;

            // Saves the expanded location, so a panel collapsed upwards records where its top will
            // be when opened.
            LocationChanged += delegate { cInitSettings.ptLocation = ptExpandedLocation; cInitSettings.Save(); };
            SizeChanged += delegate {
                // Collapsed sizes are ignored so szExpanded keeps the expanded one; Collapse
                // therefore sets bolCollapsed before it shrinks the panel.
                if (bolCollapsed) return;
                cInitSettings.szExpanded = Size;
                cInitSettings.Save();
            };
        }

        public enuExpansionDirection ExpansionDirection {
            get { return eExpansionDirection; }
            set {
                eExpansionDirection = value;
                // Moves the heading to the bottom edge when the panel opens upwards.
                Heading.Dock = value == enuExpansionDirection.Up ? DockStyle.Bottom : DockStyle.Top;
                cInitSettings.eExpansionDirection = value;
                cInitSettings.Save();
            }
        }

        /// <summary>
        /// top left corner of the panel when expanded: opening upwards keeps the heading where it is
        /// </summary>
        private Point ptExpandedLocation {
            get {
                // Collapsed upwards at bottom 520 with an expanded height of 200, the expanded top
                // is 320.
                if (bolCollapsed && eExpansionDirection == enuExpansionDirection.Up) return new Point(Left, Bottom - cInitSettings.szExpanded.Height);
                return Location;
            }
        }

        public void Expand() {
            bolCollapsed = false;
            Size szExpanded = cInitSettings.szExpanded;
            // Top is moved first with the old height, then Size grows it back down: a 20-high
            // panel with bottom 520 moves to top 320 and then reaches 520 again.
            if (eExpansionDirection == enuExpansionDirection.Up) Top = Bottom - szExpanded.Height;
            Size = szExpanded;
            cInitSettings.bolCollapsed = false;
            cInitSettings.Save();
        }

        public void Collapse() {
            bolCollapsed = true;
            // Upwards, the bounds change in one step so the bottom stays; downwards, only the
            // height changes and the top stays.
            if (eExpansionDirection == enuExpansionDirection.Up) Bounds = new Rectangle(Left, Bottom - Heading.Height, Width, Heading.Height);
            Height = Heading.Height;
            cInitSettings.bolCollapsed = true;
            cInitSettings.Save();
        }

        private void Heading_MouseDown(object sender, MouseEventArgs e) {
            ptGrab = e.Location;
            bolDragged = false;
        }

        private void Heading_MouseMove(object sender, MouseEventArgs e) {
            // e.Location is relative to the heading, which moves with the panel, so shifting by
            // the distance from ptGrab keeps the grabbed point under the cursor.
            if (e.Button != MouseButtons.Left || e.Location == ptGrab) return;
            bolDragged = true;
            Location = new Point(Left + e.X - ptGrab.X, Top + e.Y - ptGrab.Y);
        }

        private void Heading_MouseUp(object sender, MouseEventArgs e) {
            // Only a left click that did not drag toggles the panel.
            if (e.Button != MouseButtons.Left || bolDragged) return;
            if (bolCollapsed) Expand();
            else Collapse();
        }
    };

    /// <summary>
    /// Place and state of a panelMoveable, kept in a small file named after the panel in the working folder
    /// </summary>
    public class classInitSettings {
        public Point ptLocation;
        public Size szExpanded;
        public panelMoveable.enuExpansionDirection eExpansionDirection;
        public bool bolCollapsed;

        private panelMoveable pnlParent;
        private bool bolLoaded = false;

        public classInitSettings(ref panelMoveable pnlParent) {
            this.pnlParent = pnlParent;
            ptLocation = pnlParent.Location;
            szExpanded = pnlParent.Size;
        }

        /// <summary>
        /// The file is in the current working folder, so a change of folder or of the panel's Name
        /// changes which file is used.
        /// </summary>
        private string strFilename { get { return Path.Combine(Directory.GetCurrentDirectory(), pnlParent.Name + ".ini"); } }

        /// <summary>
        /// Expects six lines in the order Save writes them; a missing file leaves the fields as
        /// they are, but Save is allowed either way.
        /// </summary>
        public void Load() {
            if (File.Exists(strFilename)) {
                string[] strLines = File.ReadAllLines(strFilename);
                ptLocation = new Point(int.Parse(strLines[0]), int.Parse(strLines[1]));
                szExpanded = new Size(int.Parse(strLines[2]), int.Parse(strLines[3]));
                eExpansionDirection = (panelMoveable.enuExpansionDirection)Enum.Parse(typeof(panelMoveable.enuExpansionDirection), strLines[4]);
                bolCollapsed = bool.Parse(strLines[5]);
            }
            bolLoaded = true;
        }

        /// <summary>
        /// writes nothing before Load(), so that the panel's first settings don't overwrite the ones kept
        /// </summary>
        public void Save() {
            if (!bolLoaded) return;
            File.WriteAllLines(strFilename, new string[] {
                ptLocation.X.ToString(), ptLocation.Y.ToString(), szExpanded.Width.ToString(), szExpanded.Height.ToString(),
                eExpansionDirection.ToString(), bolCollapsed.ToString() });
        }
    };
}
