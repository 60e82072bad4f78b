/*
 * Represents one clickable item in the dialog's regions. It holds the item's area, its draw
 * position, the tree item it shows, and its normal and highlighted bitmaps. The bmp getter renders
 * on first use and caches the result. With no parent region it returns whatever was assigned. In
 * the current-directory content region it paints an icon (a built folder image, a shell-associated
 * icon, or a thumbnail for image files) plus the item's name, sized by the view style; in the
 * directory tree region it paints the name and an inverted copy. Toggled and HighLight feed each
 * other, clear Refreshed and flag the parent region so a later draw pass repaints the button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FileDialog_GUI
{
    public class classButton
    {
        /// <summary>
        /// _num sits last, so its integer value equals the number of members before it (6).
        /// </summary>
        public enum enuButtonType
        {
            File,
            Directory,
            ExpandCollapse,
            ScrollBar_V,
            ScrollBar_H,
            UserInput,
            _num
        }

        private static int intIDCounter = 0;

        /// <summary>
        /// Stamp written by classDraw_DirTree.DrawButtonsOnScreen with its pass counter each time
        /// this button is drawn into the tree bitmap, so a matching value marks the button as drawn
        /// in the latest pass.
        /// </summary>
        public uint DirTreeState
        {
            get => _untDirTreeState;
            set
            {
                _untDirTreeState = value;
            }
        }

        /// <summary>
        /// Region this button belongs to; the bmp getter picks its rendering by this region's kind,
        /// and Toggled, HighLight and bmpHighlight dereference it, so it must be set before those
        /// are used.
        /// </summary>
        public classRegion cParentRegion = null;

        /// <summary>
        /// The field initializer runs once per construction, so the first button gets 0, the next
        /// 1, and so on in creation order.
        /// </summary>
        public int intID = intIDCounter++;
        private uint _untDirTreeState = 0;
        public enuButtonType eButtonType = enuButtonType.Directory;

        /// <summary>
        /// Position and size in the region's full content coordinates; the bmp getter sizes its
        /// bitmap from it and the tree drawing converts its top-left into ptDraw.
        /// </summary>
        public Rectangle recArea = new Rectangle();
        /// <summary>
        /// Top-left at which this button's bitmap is copied into the region's cached bitmap; set by
        /// classDraw_DirTree.DrawButtonsOnScreen.
        /// </summary>
        public Point ptDraw = new Point();
        /// <summary>
        /// Free payload; the directory tree stores the classTreeItem here for expand/collapse
        /// buttons, which leave cTI null.
        /// </summary>
        public Object obj = null;

        /// <summary>
        /// Cached renderings, either built on first read by the getters below or assigned directly
        /// through their setters.
        /// </summary>
        private Bitmap _bmp = null;
        private Bitmap _bmpHighlight = null;

        /// <summary>
        /// Tree item shown; every branch of the bmp getter that renders a name or looks up a file
        /// reads it.
        /// </summary>
        public classTreeItem cTI = null;

        /// <summary>
        /// Text rectangle inside the button bitmap; its top-left is where names are drawn, and
        /// bmpHighlight fills it with the foreground brush.
        /// </summary>
        public Rectangle recText = new Rectangle();
        public static Font fnt = new Font("ms sans-serif", 10, FontStyle.Regular);

        public Rectangle recIcon = new Rectangle();

        static Bitmap _bmpIcon_FileFolder = null;
        /// <summary>
        /// Built once on first use and shared by all buttons: a 50x50 folder drawing that is scaled
        /// to the view style's icon size whenever it is copied.
        /// </summary>
        private static Bitmap bmpIcon_FileFolder
        {
            get
            {
                if (_bmpIcon_FileFolder == null)
                {
                    _bmpIcon_FileFolder = new Bitmap(50, 50);
                    Color c = Color.Green;
                    using (Graphics g = Graphics.FromImage(_bmpIcon_FileFolder))
                    {
                        // The green fill marks the background so the MakeTransparent call below
                        // can strip it, leaving only the folder polygons.
                        g.FillRectangle(new SolidBrush(c), 0, 0, 50 - 1, 50 - 1);
                        Point[] ptFolder_Background = new Point[]
                        {
                            new Point (9,0),
                            new Point (39,0),
                            new Point (39,25),
                            new Point (42,28),
                            new Point(42,41),
                            new Point(9,41)
                        };
                        g.FillPolygon(new SolidBrush(Color.FromArgb(252, 222, 127)), ptFolder_Background);

                        Point[] ptFolder_Background_shade = new Point[]
                        {
                            new Point (9,0),
                            new Point (21,9),
                            new Point (21,50-1),
                            new Point(9,41)
                        };
                        g.FillPolygon(new SolidBrush(Color.FromArgb(255, 233, 161)), ptFolder_Background_shade);
                    }
                    // The pixel at (0,0) lies left of both polygons (they start at x = 9), so it
                    // holds the green fill and every green pixel becomes transparent.
                    _bmpIcon_FileFolder.MakeTransparent(_bmpIcon_FileFolder.GetPixel(0,0));
                }
                return _bmpIcon_FileFolder;
            }
        }
        /// <summary>
        /// Looks up the icon cache by the extension parsed from the path, which carries no leading
        /// dot. On a miss it asks the shell via Icon.ExtractAssociatedIcon, swallowing any
        /// exception, and on success stores the icon in the cache under cTI.fileInfo.Extension, so
        /// cTI must be set. Returns null when neither lookup yields an icon.
        /// </summary>
        Icon icon_File(string strPath)
        {
            string strExtension = getExtensionFromPath(strPath);
            Icon cIcon = classFileIcons.Search(strExtension);
            if (cIcon == null)
            {
                try { cIcon = Icon.ExtractAssociatedIcon(strPath); } catch (Exception) { }
                if (cIcon != null)
                {
                    classFileIcons.Insert(cTI.fileInfo.Extension, ref cIcon);
                }
            }
            return cIcon;
        }
        /// <summary>
        /// Takes the text after the last dot only when that dot comes after the last directory
        /// separator, e.g. "C:\dir\a.txt" gives "txt", while "C:\dir.x\file" and a path without any
        /// dot give "".
        /// </summary>
        string getExtensionFromPath(string strPath) 
        {
            int i= strPath.LastIndexOf(".");
            if (i > strPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar))
            {
                string strExt = strPath.Substring(i + 1);
                return strExt!=null? strExt: "";
            }
            return "";
        }
        /// <summary>
        /// Static scratch bitmap shared by all buttons while one file icon or thumbnail is drawn;
        /// each branch disposes it and resets it to null once drawn.
        /// </summary>
        static Bitmap bmpFile = null;
        /// <summary>
        /// Upper-case extensions, each followed by a dot, so a lookup of ".PNG." matches only the
        /// whole entry and ".PN." matches nothing.
        /// </summary>
        static string strValidImageFileExtensions = ".JPG.PNG.GIF.IMG.BMP.";
        /// <summary>
        /// Builds the bitmap on first read and caches it in _bmp; later reads return the cached
        /// image until the setter replaces it.
        /// </summary>
        public Bitmap bmp
        {
            get
            {
                // Without a region there is nothing to render against, so only an assigned bitmap,
                // possibly null, is returned.
                if (cParentRegion == null) return _bmp;
                switch (cParentRegion.Region)
                {
                    case FileDialog_GUI.enuRegions.ContentCurrentDirectory:
                        if (_bmp == null)
                        {
                            // The view style comes from the directory currently shown; with none,
                            // Large_icons is assumed.
                            classDraw_Content.enuViewStyle eViewStyle = cParentRegion.fd_Parent.cTICurrent != null ?
                                    cParentRegion.fd_Parent.cTICurrent.eViewStyle :
                                    classDraw_Content.enuViewStyle.Large_icons;
                            // lstIconSizes is indexed by the enum's integer value, so its order
                            // must follow enuViewStyle.
                            Size szIcon = classDraw_Content.lstIconSizes[(int)eViewStyle];
                            Point ptText = new Point(recText.Left, recText.Top);
                            switch (eViewStyle)
                            {
                                case classDraw_Content.enuViewStyle.Large_icons:
                                case classDraw_Content.enuViewStyle.Medium_icons:
                                    // Any view style or item type not listed in these switches
                                    // leaves _bmp null, so the getter returns null for it.
                                    switch (cTI.eTreeItemType)
                                    {
                                        case classTreeItem.enuTreeItemType.directory:
                                            if (_bmp == null)
                                            {
                                                // The bitmap covers the whole button area; the
                                                // background is filled first so the folder's
                                                // transparent parts show the region color.
                                                _bmp = new Bitmap(recArea.Width, recArea.Height);
                                                Bitmap bmpSrc = bmpIcon_FileFolder;
                                                try
                                                {
                                                    Rectangle recSrc = new Rectangle(0,0, bmpSrc.Width, bmpSrc.Height);
                                                    Rectangle recDest = new Rectangle(0, 0, szIcon.Width, szIcon.Height);
                                                    using (Graphics g = Graphics.FromImage(_bmp))
                                                    {
                                                        g.FillRectangle(cParentRegion.brBackground, new RectangleF(0, 0, recArea.Width, recArea.Height));
                                                        // The whole 50x50 folder source is scaled into the
                                                        // icon size, e.g. onto 32x32 if that is the style's
                                                        // size.
                                                        g.DrawImage(bmpSrc, recDest, recSrc, GraphicsUnit.Pixel);
                                                        g.DrawString(cTI.strName,
                                                            cParentRegion.font,
                                                            cParentRegion.brForeground,
                                                            ptText);
                                                    }
                                                }
                                                catch (Exception) { }
                                            }
                                            break;

                                        case classTreeItem.enuTreeItemType.file:
                                            if (_bmp == null)
                                            {
                                                _bmp = new Bitmap(recArea.Width, recArea.Height);
                                                using (Graphics g = Graphics.FromImage(_bmp))
                                                {
                                                    g.FillRectangle(cParentRegion.brBackground, new RectangleF(0, 0, _bmp.Width, _bmp.Height));
                                                    // The cache is keyed by the dotted extension from
                                                    // FileInfo; only on a miss is the shell asked, and a
                                                    // failure leaves cIcon null so only the background
                                                    // is drawn.
                                                    Icon cIcon = classFileIcons.Search(cTI.fileInfo.Extension);
                                                    if (cIcon == null)
                                                    {
                                                        try {
                                                            cIcon = Icon.ExtractAssociatedIcon(cTI.strPath);
                                                        }
                                                        catch (Exception) { }
                                                    }
                                                    if (cIcon != null)
                                                    {
                                                        classFileIcons.Insert(cTI.fileInfo.Extension, ref cIcon);
                                                        bmpFile = cIcon.ToBitmap();
                                                        if (bmpFile != null)
                                                        {
                                                            g.FillRectangle(cParentRegion.brBackground, new RectangleF(0, 0, recArea.Width, recArea.Height));
                                                            // Height over width decides which side fills the
                                                            // icon box: with a 48x48 box, a 32x48 source (1.5)
                                                            // is drawn 32 wide and 48 high, and a 48x32 source
                                                            // (0.67) is drawn 48 wide and 32 high, keeping
                                                            // proportions.
                                                            double dblAspect = (double)bmpFile.Height / (double)bmpFile.Width;
                                                            if (dblAspect > 1)
                                                            {
                                                                Rectangle recSrc = new Rectangle(0, 0, bmpFile.Width, bmpFile.Height);
                                                                Rectangle recDest = new Rectangle(0, 0, (int)(szIcon.Height/dblAspect), szIcon.Height); 
                                                                g.DrawImage(bmpFile, recDest, recSrc, GraphicsUnit.Pixel);
                                                                g.DrawString(cTI.strName,
                                                                    cParentRegion.font,
                                                                    cParentRegion.brForeground,
                                                                    ptText);

                                                            }
                                                            else
                                                            {
                                                                Rectangle recSrc = new Rectangle(0, 0, bmpFile.Width, bmpFile.Height);
                                                                Rectangle recDest = new Rectangle(0, 0, szIcon.Width, (int)(szIcon.Width*dblAspect));
                                                                g.DrawImage(bmpFile, recDest, recSrc, GraphicsUnit.Pixel);
                                                                g.DrawString(cTI.strName,
                                                                    cParentRegion.font,
                                                                    cParentRegion.brForeground,
                                                                    ptText);
                                                            }
                                                            bmpFile.Dispose();
                                                            bmpFile = null;
                                                            // name
                                                            g.DrawString(cTI.strName,
                                                                cParentRegion.font,
                                                                cParentRegion.brForeground,
                                                                ptText);
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                    }
                                    break;
                                case classDraw_Content.enuViewStyle.Small_icons:
                                case classDraw_Content.enuViewStyle.List:
                                    switch (cTI.eTreeItemType)
                                    {
                                        case classTreeItem.enuTreeItemType.directory:
                                            if (_bmp == null)
                                            {
                                                _bmp = new Bitmap(recArea.Width, recArea.Height);
                                                Bitmap bmpSrc = bmpIcon_FileFolder;
                                                Rectangle recSrc = new Rectangle(0, 0, bmpSrc.Width, bmpSrc.Height);
                                                Rectangle recDest = new Rectangle(0, 0, szIcon.Width, szIcon.Height);
                                                using (Graphics g = Graphics.FromImage(_bmp))
                                                {
                                                    g.FillRectangle(cParentRegion.brBackground, new RectangleF(0, 0, recArea.Width, recArea.Height));
                                                    g.DrawImage(bmpSrc, recDest, recSrc, GraphicsUnit.Pixel);
                                                    g.DrawString(cTI.strName,
                                                        cParentRegion.font,
                                                        cParentRegion.brForeground,
                                                        ptText);
                                                }
                                            }
                                            break;

                                        case classTreeItem.enuTreeItemType.file:
                                            if (_bmp == null)
                                            {
                                                // FileInfo.Extension keeps its leading dot, so
                                                // ".png" becomes ".PNG", matching the list's
                                                // dot-separated format.
                                                string strExtension = cTI.fileInfo.Extension.ToUpper();
                                                _bmp = new Bitmap(recArea.Width, recArea.Height);
                                                using (Graphics g = Graphics.FromImage(_bmp))
                                                {
                                                    g.FillRectangle(cParentRegion.brBackground, new RectangleF(0, 0, recArea.Width, recArea.Height));
                                                    // The length check keeps a file without extension
                                                    // from matching, since an empty extension would
                                                    // search for "." and the list contains it.
                                                    if (strExtension.Length > 0 && strValidImageFileExtensions.Contains(strExtension + "."))
                                                    {
                                                        try {
                                                            // The bytes are read in full and decoded from a
                                                            // memory stream, so the file itself is closed once
                                                            // ReadAllBytes returns.
                                                            byte[] ImageData = System.IO.File.ReadAllBytes(cTI.strPath);
                                                            using (var stream = new System.IO.MemoryStream(ImageData))
                                                            {
                                                                bmpFile = (Bitmap)Bitmap.FromStream(stream);
                                                                // Same aspect-ratio fitting as for shell icons,
                                                                // applied to the picture's own pixel size to make a
                                                                // thumbnail.
                                                                double dblAspect = (double)bmpFile.Height/ (double)bmpFile.Width;
                                                                if (dblAspect > 1)
                                                                {
                                                                    Rectangle recSrc = new Rectangle(0, 0, bmpFile.Width, bmpFile.Height);
                                                                    Rectangle recDest = new Rectangle(0, 0, (int)(szIcon.Height/dblAspect), szIcon.Height);
                                                                    g.DrawImage(bmpFile, recDest, recSrc, GraphicsUnit.Pixel);
                                                                    g.DrawString(cTI.strName,
                                                                        cParentRegion.font,
                                                                        cParentRegion.brForeground,
                                                                        ptText);
                                                                }
                                                                else
                                                                {
                                                                    Rectangle recSrc = new Rectangle(0, 0, bmpFile.Width, bmpFile.Height);
                                                                    Rectangle recDest = new Rectangle(0, 0, szIcon.Width, (int)(szIcon.Width*dblAspect));
                                                                    g.DrawImage(bmpFile, recDest, recSrc, GraphicsUnit.Pixel);
                                                                    g.DrawString(cTI.strName,
                                                                        cParentRegion.font,
                                                                        cParentRegion.brForeground,
                                                                        ptText);
                                                                }
                                                            }
                                                        }
                                                        catch (Exception) { g.DrawString(cTI.strName, cParentRegion.font, cParentRegion.brForeground, ptText); }
                                                        // Runs after success or failure; on failure the
                                                        // catch has already drawn the name alone.
                                                        if (bmpFile != null) bmpFile.Dispose();
                                                        bmpFile = null;
                                                    }
                                                    else
                                                    {
                                                        // On a cache miss, icon_File tries again with the
                                                        // extension parsed from the path and then asks the
                                                        // shell.
                                                        Icon cIcon = classFileIcons.Search(cTI.fileInfo.Extension);
                                                        if (cIcon == null) cIcon = icon_File(cTI.strPath);
                                                        if (cIcon != null)
                                                        {
                                                            bmpFile = cIcon.ToBitmap();
                                                            double dblAspect = (double)bmpFile.Height / (double)bmpFile.Width;
                                                            if (dblAspect > 1)
                                                            {
                                                                Rectangle recSrc = new Rectangle(0, 0, bmpFile.Width, bmpFile.Height);
                                                                Rectangle recDest = new Rectangle(0, 0, (int)(szIcon.Height/dblAspect), szIcon.Height); 
                                                                g.DrawImage(bmpFile, recDest, recSrc, GraphicsUnit.Pixel);
                                                                g.DrawString(cTI.strName,
                                                                    cParentRegion.font,
                                                                    cParentRegion.brForeground,
                                                                    ptText);

                                                            }
                                                            else {
                                                                Rectangle recSrc = new Rectangle(0, 0, bmpFile.Width, bmpFile.Height);
                                                                Rectangle recDest = new Rectangle(0, 0, szIcon.Width, (int)(szIcon.Width*dblAspect));
                                                                g.DrawImage(bmpFile, recDest, recSrc, GraphicsUnit.Pixel);
                                                                g.DrawString(cTI.strName,
                                                                    cParentRegion.font,
                                                                    cParentRegion.brForeground,
                                                                    ptText);
                                                            }
                                                            bmpFile.Dispose();
                                                            bmpFile = null;
                                                            g.DrawString(cTI.strName,
                                                                cParentRegion.font,
                                                                cParentRegion.brForeground,
                                                                ptText);
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                    }
                                    break;
                            }
                        }
                        return _bmp;
                    // Draws the plain name on the background and, in the same pass, an inverted
                    // copy into _bmpHighlight, so the bmpHighlight getter finds it already built.
                    case FileDialog_GUI.enuRegions.DirTree:
                        if (_bmp == null)
                        {
                            Point ptText = new Point(recText.Left, recText.Top);
                            _bmp = new Bitmap(recArea.Width, recArea.Height);
                            using (Graphics g = Graphics.FromImage(_bmp))
                            {
                                g.FillRectangle(cParentRegion.brBackground, new RectangleF(0, 0, recArea.Width, recArea.Height));
                                g.DrawString(cTI.strName,
                                    cParentRegion.font,
                                    cParentRegion.brForeground,
                                    ptText);
                            }
                            _bmpHighlight = new Bitmap(recArea.Width, recArea.Height);
                            using (Graphics g = Graphics.FromImage(_bmpHighlight))
                            {
                                g.FillRectangle(cParentRegion.brForeground, new RectangleF(0, 0, recArea.Width, recArea.Height));
                                g.DrawString(cTI.strName,
                                    cParentRegion.font,
                                    cParentRegion.brBackground,
                                    ptText);
                            }
                        }
                        return _bmp;
                }
                // Regions other than the two above return whatever was assigned.
                return _bmp;
            }
            // Assigning replaces the cached rendering; classDraw_DirTree supplies prebuilt bitmaps
            // this way, so the lazy build above is skipped for its buttons.
            set { _bmp = value; }
        }

        /// <summary>
        /// Built on first read as a copy of bmp, which may itself be built then. recText is filled
        /// with the foreground brush and Text is drawn over it with the background brush, inverting
        /// the label area.
        /// </summary>
        public Bitmap bmpHighlight
        {
            get
            {
                if (_bmpHighlight == null)
                {
                    _bmpHighlight = new Bitmap(bmp);
                    using (Graphics g = Graphics.FromImage(_bmpHighlight))
                    {
                        g.FillRectangle(cParentRegion.brForeground, recText);
                        g.DrawString(Text, cParentRegion.font, cParentRegion.brBackground, recText.Location);
                    }
                }
                return _bmpHighlight;
            }
            set { _bmpHighlight = value; }
        }

        private bool bolCanBeToggled = false;
        public bool CanBeToggled { get => bolCanBeToggled; set => bolCanBeToggled = value; }

        private bool bolToggled = false;
        /// <summary>
        /// Only a real change has effects: it flags the parent region, marks this button
        /// unrefreshed and mirrors the new state into HighLight, so untoggling also clears an
        /// earlier highlight.
        /// </summary>
        public bool Toggled
        {
            get => bolToggled;
            set
            {
                if (bolToggled != value)
                {
                    bolToggled = value;
                    cParentRegion.Highlight = true;
                    Refreshed = false;
                    HighLight = bolToggled;
                }
            }
        }
        public void Toggle() { Toggled = !Toggled; }
        private string strText = "";
        /// <summary>
        /// Label drawn by the bmpHighlight getter; the directory tree sets it to the item name, or
        /// to a prefixed name for expand buttons.
        /// </summary>
        public string Text
        {
            get => strText;
            set { strText = value; }
        }

        private bool bolHighlight = false;
        /// <summary>
        /// Reads as highlighted while toggled, whatever bolHighlight holds; like Toggled, the
        /// setter acts only on a change and needs cParentRegion.
        /// </summary>
        public bool HighLight
        {
            get => bolHighlight || Toggled;
            set
            {
                if (bolHighlight != value)
                {
                    bolHighlight = value;
                    Refreshed = false;
                    cParentRegion.Highlight = true;
                }
            }
        }

        private bool bolRefreshed = false;
        /// <summary>
        /// False means the button's bitmap still has to be copied into the region bitmap;
        /// classDraw_DirTree.Draw repaints such buttons and sets this back to true.
        /// </summary>
        public bool Refreshed
        {
            get => bolRefreshed;
            set
            {
                bolRefreshed = value;
            }
        }
    }
}
