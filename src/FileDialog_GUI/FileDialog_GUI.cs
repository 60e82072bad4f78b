/*
 * Draws and runs a file-open dialog on a per-pixel-alpha form that paints everything itself. Each
 * region (title, path bar, folder tree, folder contents, file label, text input, filter, confirm,
 * cancel, resize grip) renders its own bitmap, and DrawScreen composes them into one screen
 * bitmap. Mouse handlers hit-test a form-level sweep-and-prune index that resize rebuilds, then
 * each region's own button index, and update selection, current folder and interaction state
 * before redrawing. Changes mark regions unrefreshed, and bolDrawScreen_Ignore batches them and
 * blocks nested redraws. Nothing is hit-tested before the first Activated event, and layouts save
 * and load as binary .fdGUI files.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Diagnostics;
using FileDialog_GUI.PerPixelForm;
using System.Linq;
using System.Collections.Concurrent;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace FileDialog_GUI
{
    /// <summary>
    /// Holds all of one dialog's state. The current folder path is the exception: it lives in a
    /// static field, so every instance in the process shares it.
    /// </summary>
    public class FileDialog_GUI : _PerPixelAlphaForm
    {
        #region Declarations - Events
        /// <summary>
        /// Binary semaphore held for the whole of FileDialog_GUI_MouseMove. A Semaphore is not
        /// reentrant, so the handler releases it before calling itself; otherwise the nested
        /// WaitOne would block the UI thread waiting on itself.
        /// </summary>
        Semaphore            semMouseMove                   = new Semaphore(1, 1);
        Semaphore            semMouseDown                   = new Semaphore(1, 1);
        Semaphore            semMouseDoubleClick            = new Semaphore(1, 1);
        /// <summary>
        /// Caret blink states. TmrCursor_Tick advances with (state + 1) % Off, so Blink_On must
        /// stay 0, Blink_Off 1 and Off 2 for the blink cycle to alternate between the first two and
        /// never land on Off.
        /// </summary>
        private enum enuCursorState
        {
            Blink_On,
            Blink_Off,
            Off,
            _num
        }
        /// <summary>
        /// Written only through the eCursorState property, so that every change of state flags the
        /// input region and repaints.
        /// </summary>
        private enuCursorState _eCursorState = enuCursorState.Off;
        /// <summary>
        /// Client coordinates of the mouse press that started a title drag or a resize. A drag
        /// keeps this point under the cursor, and a resize compares it with the form's centre to
        /// choose the growth direction on each axis.
        /// </summary>
        private Point          ptGrab    = new Point();

        /// <summary>
        /// Screen position of the mouse at the previous resize step. Each step sizes the form by
        /// the movement since then and stores the new position, so the changes are incremental
        /// rather than measured from the first press.
        /// </summary>
        private Point ptRelativeToScreen_Grab = new Point();

        /// <summary>
        /// Corners of the rubber-band selection in the contents region, in the coordinates of the
        /// region's scrolled bitmap rather than of the form, so they can be searched directly in
        /// the region's button index.
        /// </summary>
        private Point ptMultiSelect_Grab = new Point();
        private Point ptMultiSelect_Current = new Point();

        private List<string>   lstDirectories                 = new List<string>();

        /// <summary>
        /// Form-level hit-test index holding region envelopes and visible scrollbars. It is cleared
        /// and refilled by resize and searched by the mouse handlers to find what lies under the
        /// cursor.
        /// </summary>
        private classSweepAndPrune cSweepAndPrune = new classSweepAndPrune();

        /// <summary>
        /// Current mouse interaction. MouseDown sets it on Title, Resize, or on the contents with
        /// MultiSelect on; MouseMove acts on it; MouseUp and MouseLeave return it to UserInput.
        /// </summary>
        private enuState eState                    = enuState.UserInput;
                enum enuState
                {
                    UserInput,
                    GrabAndMove,
                    Resize,
                    MultiSelect,
                    _num
                }


        /// <summary>
        /// Assigned as the form's ContextMenu; its items are cleared and rebuilt each time it pops
        /// up.
        /// </summary>
        private ContextMenu cMnu       = new ContextMenu();
        /// <summary>
        /// Tree items indexed by path. CurrentDirectory and DrawScreen look up the item for a path
        /// here, and BuildTree_Recurse inserts each item on the chain from the start folder up to
        /// the root.
        /// </summary>
        public  classTreeItem.classBinTree TI_BinTree = new classTreeItem.classBinTree();

        /// <summary>
        /// Ticks every 500 ms, and only while txtInput has focus, to step the caret blink.
        /// </summary>
        private System.Windows.Forms.Timer tmrCursor  = new System.Windows.Forms.Timer();

        #endregion

        #region Declarations - Regions

        /// <summary>
        /// Smallest region size in pixels for which the title, path bar and resize grip bitmaps are
        /// redrawn. A smaller region keeps whatever bitmap it last had.
        /// </summary>
        private Size szMin                             = new Size(10, 10);

        /// <summary>
        /// Regions indexed by enuRegions. Regions_Define stores here the same objects held in the
        /// reg fields, and resize and the layout save and load loops walk the list by index.
        /// </summary>
        public List<classRegion> lstRegions          = new List<classRegion>();

        public classRegion       regCurrentDirectory = null;
        public classRegion       regDirTree          = null;
        public classRegion       regContent          = null;
        public classRegion       regUserInput_Label     = null;
        public classRegion       regUserInput_TextInput = null;
        public classRegion       regUserInput_FilterInput
                                                = null;
        public classRegion       regUserInput_Confirm   = null;
        public classRegion       regUserInput_Cancel    = null;
        public classRegion       regTitle            = null;
        public classRegion       regResize            = null;

        /// <summary>
        /// Set at the end of Regions_Define. DrawScreen returns at once until then.
        /// </summary>
        private bool              bolRegionsDefined      = false;

        /// <summary>
        /// Set on the first Activated event. Until then resize returns at once, so the form-level
        /// hit-test index stays empty and no mouse handler finds anything.
        /// </summary>
        private bool              bolActivated           = false;

        /// <summary>
        /// Taken from the static counter at construction, so each instance in the process gets a
        /// distinct ID, the first one 0.
        /// </summary>
        private int               intMyID                = intIDCounter++;
        private string            strTitle               = "Open File Dialog";
        private bool              bolMultiSelect         = false;
        private string            strConfirm             = "Confirm";

        static int               intIDCounter           = 0;

        /// <summary>
        /// Full paths of the chosen files. Clicks, the rubber band, Enter and Confirm fill it, and
        /// FileName and FileNames read it.
        /// </summary>
        public List<string>      lstFiles                = new List<string>();

        /// <summary>
        /// One formatter is shared by every instance and by both save and load. Its binder decides
        /// which types a layout stream may resolve to.
        /// </summary>
        private static BinaryFormatter
                                 formatter              = new BinaryFormatter() { Binder = new LayoutFileBinder() };

        // a layout holds numbers, flags, names and the background picture, and nothing else
        private sealed class LayoutFileBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Matches on the full type name alone and ignores the assembly name. A layout stores
            /// sizes, positions and colour parts as int, the font size as float, style flags and
            /// the image flag as bool, and the background as Bitmap. Any other named type aborts
            /// deserialization with SerializationException.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(Bitmap).FullName) return typeof(Bitmap);
                if (typeName == typeof(int).FullName) return typeof(int);
                if (typeName == typeof(float).FullName) return typeof(float);
                if (typeName == typeof(bool).FullName) return typeof(bool);
                throw new System.Runtime.Serialization.SerializationException("Unexpected type in layout file: " + typeName);
            }
        }

        /// <summary>
        /// The order is part of the layout file format. GUI_Save and GUI_Load walk the entries
        /// before Resize by index, so inserting, removing or reordering any of them changes which
        /// region each stored record lands in. Resize itself is not stored.
        /// </summary>
        public enum enuRegions
        {
            Title,
            CurrentDirectory,
            DirTree,
            ContentCurrentDirectory,
            UserInput_Label,
            UserInput_TextInput,
            UserInput_Filter,
            UserInput_Confirm,
            UserInput_Cancel,
            Resize,
            _num
        }

        #endregion

        #region Declarations - UserInput

        /// <summary>
        /// Keeps the file name text, the selection and the keyboard focus, while the
        /// UserInput_TextInput region paints its own picture from Text, SelectionStart and
        /// SelectionLength. Its Tag holds the full path of the file last clicked in the contents.
        /// </summary>
        public TextBox       txtInput                   = new TextBox();
        /// <summary>
        /// Focus sink: focusing it takes focus from txtInput, whose LostFocus handler then stops
        /// the caret timer. An Enter key pressed while it has focus confirms, but only when the
        /// pointer is over the contents.
        /// </summary>
        TextBox              txtLoseFocus               = new TextBox();

        /// <summary>
        /// DrawScreen draws the resize grip only when this is true. Regions_Define sets it to
        /// false.
        /// </summary>
        private bool         bolCanBeResized            = false;
        private bool         bolCanBeMoved              = true;

        #endregion

        #region Declarations - DirTree

        public classTreeItem cDirTree_Root              = null;
        /// <summary>
        /// Tree item of the folder whose contents are shown. It is written through cTICurrent,
        /// which redraws on change.
        /// </summary>
        private classTreeItem _cTICurrent               = null;

        /// <summary>
        /// Called by the Cancel region and by confirm just before DialogResult is set, so the
        /// handler runs while the dialog is still showing.
        /// </summary>
        private EventHandler event_Cancel               = null;
        private EventHandler event_Confirm              = null;

        /// <summary>
        /// Scrollbar last found under the mouse. Its Grab flag marks a slider drag in progress,
        /// which MouseMove follows until MouseUp or another bar takes its place.
        /// </summary>
        private classScrollBar _cScrollBarUnderMouse    = null;
        /// <summary>
        /// Static, so all dialogs share one current folder. It is empty until the CurrentDirectory
        /// getter first fills it from the process's working directory.
        /// </summary>
        private static   string      _CurrentDirectory          = "";

        #endregion

        #region Declarations - Filters

        /// <summary>
        /// Pipe-separated pairs of description and pattern. The Filter setter parses them into
        /// lstFilters.
        /// </summary>
        private string       strFilter = "All files(*.*)|*.*";

        #endregion

        #region Declarations - RegionUnderMouse

        /// <summary>
        /// Region last found under the mouse. MouseMove, MouseDown and MouseDoubleClick set it, and
        /// MouseLeave clears it.
        /// </summary>
        private classRegion  cRegionUnderMouse          = null;

        #endregion

        #region Declarations - Events

        /// <summary>
        /// Tag values stored in the form-level index. They tell a region envelope from a scrollbar
        /// when a search returns an element.
        /// </summary>
        public enum enuSweepAndPruneObjectTypes
        {
            Region,
            ScrollBar,
            _num
        }
        /// <summary>
        /// Element found by the last MouseMove search. MouseDown and MouseDoubleClick act on it
        /// rather than searching again at the press point.
        /// </summary>
        private classSweepAndPrune.classElement
                             cSweepPruneEle_UnderMouse  = null;

        private classButton  _cBtnUnderMouse            = null;

        /// <summary>
        /// File buttons currently toggled by a click or a rubber band. They are kept so that the
        /// next selection can untoggle them.
        /// </summary>
        private List<classButton>
                             lstButtonsSelected         = new List<classButton>();

        /// <summary>
        /// When true, presses on Confirm and Cancel return without raising the events, setting
        /// DialogResult or hiding the form.
        /// </summary>
        private bool         bolOverrideConfirmCancel   = false;
        
        #endregion

        #region Declarations - Filter

        List<classFileFilterItem>
                             lstFilters                 = new List<classFileFilterItem>();
        /// <summary>
        /// 1-based index into lstFilters. The FilterIndex setter keeps it within 1..Count, and the
        /// Filter setter resets it to 1.
        /// </summary>
        private int          intFilterIndex             = 1;

        #endregion

        #region Declarations - Images

        /// <summary>
        /// Backs BackgroundImage. When it is set, DrawScreen stretches it over the whole form in
        /// place of the back colour and border.
        /// </summary>
        private Image        _imgBackGround = null;
        /// <summary>
        /// Pixels of exactly this colour become transparent in the composed screen bitmap. The
        /// value is saved and loaded with the layout.
        /// </summary>
        private Color        clrTransparent = Color.FromArgb(1, 2, 3);

        /// <summary>
        /// Last composed screen bitmap. DrawScreen replaces it on each pass and disposes the old
        /// one once the new one has been handed over.
        /// </summary>
        private Bitmap        _bmpScreen = null;
        /// <summary>
        /// While true, DrawScreen returns at once. DrawScreen sets it for the length of its own
        /// pass, and callers set it around multi-step changes so that only the final DrawScreen
        /// paints.
        /// </summary>
        private bool         _bolDrawScreen_Ignore = false;

        #endregion

        #region Declarations - Drawers

        /// <summary>
        /// Draws the pictures for the Confirm and Cancel buttons. It is built in the constructor
        /// after the regions exist.
        /// </summary>
        public classDraw_UserInput_Button
                             cUserInputButtonDrawer     = null;

        public classDraw_DirTree
                             cDrawer_DirTree            = null;

        public classDraw_Content
                             cDrawer_Content            = null;

        #endregion

        #region Definitions - Publics

        /// <summary>
        /// First dialog constructed. Later instances leave it unchanged.
        /// </summary>
        public static FileDialog_GUI instance = null;

        /// <summary>
        /// Statement order matters. Filter runs before the regions exist, which works because its
        /// setter touches no region. Regions_Define must precede the drawers, which are handed
        /// regDirTree, regContent and the dialog. The drawers must precede BuildDirTree, which can
        /// reach the CurrentDirectory setter and its DrawDirTree call.
        /// </summary>
        public FileDialog_GUI()
        {
            if (instance == null) instance = this;
            Controls.Add(txtInput);
            txtInput.KeyDown     += TxtInput_KeyDown;
            txtInput.TextChanged += TxtInput_TextChanged;
            txtInput.GotFocus    += TxtInput_GotFocus;
            txtInput.LostFocus   += TxtInput_LostFocus;

            Controls.Add(txtLoseFocus);
            txtLoseFocus.KeyDown += TxtLoseFocus_KeyDown;
            
            tmrCursor.Interval   =  500;
            tmrCursor.Tick      += TmrCursor_Tick;

            // Size is set before SizeChanged is hooked below, so construction does not run resize
            // through that event.
            this.Size            = new Size(600, 500);
            Filter               = strFilter;                 // the default filter, until one is set

            Regions_Define();

            
            ContextMenu = cMnu;
            cMnu.Popup += CMnu_Popup;

            cDrawer_DirTree      = new classDraw_DirTree(ref regDirTree);
            cDrawer_Content      = new classDraw_Content(ref regContent);

            FileDialog_GUI cDialog
                                 = this;
            cUserInputButtonDrawer 
                                 = new classDraw_UserInput_Button(ref cDialog);

            // Builds the tree from the current folder up to its root. Because _CurrentDirectory is
            // static, a later instance starts from whatever folder an earlier one left.
            BuildDirTree();

            // Event handlers are attached last, after every region, drawer and tree item exists
            // for them to use.
            Activated           += FileDialog_GUI_Activated;
            this.SizeChanged    += FileDialog_GUI_SizeChanged;
            this.MouseDoubleClick
                                += FileDialog_GUI_MouseDoubleClick;
            this.MouseDown      += FileDialog_GUI_MouseDown;
            this.MouseUp        += FileDialog_GUI_MouseUp;
            this.MouseLeave     += FileDialog_GUI_MouseLeave;
            this.MouseMove      += FileDialog_GUI_MouseMove;
            this.MouseWheel     += FileDialog_GUI_MouseWheel;
            this.VisibleChanged += FileDialog_GUI_VisibleChanged;
        }

        /// <summary>
        /// Rebuilds the menu on every opening so the View entries match the current folder. The
        /// values 3 down to 0, cast to enuViewStyle, each become one item that carries the value in
        /// its Tag and is checked when it equals cTICurrent.eViewStyle.
        /// </summary>
        private void CMnu_Popup(object sender, EventArgs e)
        {
            cMnu.MenuItems.Clear();

            MenuItem mnu = new MenuItem("View");

            for( int cnt = 3; cnt >= 0; cnt--)
            {
                classDraw_Content.enuViewStyle
                         eViewStyle = (classDraw_Content.enuViewStyle)cnt;

                MenuItem mnuViewStyle 
                         = new MenuItem(eViewStyle.ToString(), mnuViewStyle_Click);
                mnuViewStyle.Tag
                         = eViewStyle;

                mnuViewStyle.Checked
                         = cTICurrent.eViewStyle
                             == eViewStyle;
                mnu.MenuItems.Add(mnuViewStyle);
            }

            cMnu.MenuItems.Add(mnu);
        }

        /// <summary>
        /// Applies the chosen style to the current folder's tree item, then marks the contents
        /// unrefreshed so the next draw rebuilds them in the new style.
        /// </summary>
        private void mnuViewStyle_Click(object sender, EventArgs e)
        {
            MenuItem mnuViewStyle
                         = (MenuItem)sender;
            cTICurrent.eViewStyle
                         = (classDraw_Content.enuViewStyle)mnuViewStyle.Tag;
            regContent.IsRefreshed = false;
            DrawScreen();
        }

        /// <summary>
        /// Each region is placed relative to those already placed, so the statement order is the
        /// layout. For the default 600x500 form, if rec follows the Location and size just set, the
        /// title spans (3,3) at 592x25, the path bar (3,28) at 587x20, the tree (5,48) at 295x387
        /// and the contents sit beside it at (300,48).
        /// </summary>
        private void Regions_Define()
        {
            // Pre-fills the list with _num nulls so each region can be stored at its enum index
            // further down.
            lstRegions.AddRange(new classRegion[(int)enuRegions._num]);
            // Keeps the resize grip hidden in DrawScreen until a caller sets CanBeResized.
            CanBeResized                        = false;
            FileDialog_GUI cDialog              = this;
            BackColor                           = Color.White;

            regTitle                            = new classRegion(enuRegions.Title, ref cDialog);
            regTitle.ScrollBarV_Shown           = regTitle.ScrollBarH_Shown = false;
            regTitle.ColorBackground            = Color.Blue;
            regTitle.ColorForeground            = Color.White;
            regTitle.IsFixedHeight              = regTitle.IsFixedWidth
                                                = regTitle.IsFixedLeft
                                                = regTitle.IsFixedTop = true;
            regTitle.Location                   = new Point(3, 3);
            // The title stretches to the form width less its left offset and 5 more pixels: 600 -
            // 3 - 5 = 592 for the default form.
            regTitle.size                       = new Size(Width - regTitle.rec.Left - 5, 25);

            regCurrentDirectory                 = new classRegion(enuRegions.CurrentDirectory, ref cDialog);
            regCurrentDirectory.ScrollBarV_Shown
                                                = regCurrentDirectory.ScrollBarH_Shown = false;
            regCurrentDirectory.IsFixedHeight   = regCurrentDirectory.IsFixedTop
                                                = regCurrentDirectory.IsFixedLeft
                                                = regCurrentDirectory.IsFixedWidth = true;
            regCurrentDirectory.Location        = new Point(3, regTitle.rec.Bottom);
            regCurrentDirectory.size            = new Size(Width - regCurrentDirectory.rec.Left - 10, 20);

            regDirTree                          = new classRegion(enuRegions.DirTree, ref cDialog);
            regDirTree.IsFixedLeft              = regDirTree.IsFixedTop
                                                = regDirTree.IsFixedWidth
                                                = regDirTree.IsFixedHeight = true;
            regDirTree.Location                 = new Point(5, regCurrentDirectory.rec.Bottom);
            // The tree takes the left half of the form less its own left offset, and leaves 65
            // pixels of height below it for the input rows: 300 - 5 = 295 wide and 500 - 48 - 65 =
            // 387 high for the default form.
            regDirTree.size                     = new Size(Width / 2 - regDirTree.rec.Left, Height - regDirTree.rec.Top - 65);

            regContent                          = new classRegion(enuRegions.ContentCurrentDirectory, ref cDialog);
            regContent.IsFixedTop               = true;
            regContent.Location                 = new Point(regDirTree.rec.Right, regDirTree.rec.Top);
            // The contents start at the tree's right edge with the tree's size. Only their top is
            // fixed, unlike the tree, whose four sides are all fixed.
            regContent.size                     = regDirTree.size;
            // With the vertical bar hidden, DrawScreen copies only a horizontal scrollbar for this
            // region.
            regContent.ScrollBarV_Shown         = false;

            regUserInput_Label                  = new classRegion(enuRegions.UserInput_Label, ref cDialog);
            regUserInput_Label.ScrollBarV_Shown = regUserInput_Label.ScrollBarH_Shown = false;
            regUserInput_Label.IsFixedHeight    = regUserInput_Label.IsFixedWidth
                                                = regUserInput_Label.IsFixedLeft
                                                = regUserInput_Label.IsFixedTop = true;
            regUserInput_Label.size             = new Size(30, 20);
            regUserInput_Label.Location         = new Point(regDirTree.rec.Left, regDirTree.rec.Bottom);

            regUserInput_FilterInput            = new classRegion(enuRegions.UserInput_Filter, ref cDialog);
            regUserInput_FilterInput.ScrollBarV_Shown
                                                = regUserInput_FilterInput.ScrollBarH_Shown = false;
            regUserInput_FilterInput.IsFixedHeight
                                                = regUserInput_FilterInput.IsFixedWidth
                                                = regUserInput_FilterInput.IsFixedLeft
                                                = regUserInput_FilterInput.IsFixedTop = true;
            // The filter's size is set before the text input's, because the input's width is
            // derived from it. The filter's location is set after the input's, because the filter
            // starts at the input's right edge.
            regUserInput_FilterInput.size       = new Size(50, 20);
            regUserInput_FilterInput.ColorBackground
                                                = Color.White;
            regUserInput_FilterInput.ColorForeground
                                                = Color.Black;

            regUserInput_TextInput              = new classRegion(enuRegions.UserInput_TextInput, ref cDialog);
            regUserInput_TextInput.ScrollBarV_Shown
                                                = regUserInput_TextInput.ScrollBarH_Shown = false;
            regUserInput_TextInput.IsFixedHeight
                                                = regUserInput_TextInput.IsFixedWidth
                                                = regUserInput_TextInput.IsFixedLeft
                                                = regUserInput_TextInput.IsFixedTop = true;
            // Spans both panels less the filter's width: 2 * 295 - 50 = 540 for the default form.
            regUserInput_TextInput.size         = new Size(2 * regDirTree.rec.Width - regUserInput_FilterInput.rec.Width, 20);
            regUserInput_TextInput.Location     = new Point(regUserInput_Label.rec.Left, regUserInput_Label.rec.Bottom);
            regUserInput_TextInput.ColorBackground
                                                = Color.White;
            regUserInput_TextInput.ColorForeground
                                                = Color.Black;

            // The filter shares the input's row, which starts at the label's bottom, and begins
            // where the input ends.
            regUserInput_FilterInput.Location   = new Point(regUserInput_TextInput.rec.Right, regUserInput_Label.rec.Bottom);

            regUserInput_Confirm                = new classRegion(enuRegions.UserInput_Confirm, ref cDialog);
            regUserInput_Confirm.ScrollBarV_Shown
                                                = regUserInput_Confirm.ScrollBarH_Shown = false;
            regUserInput_Confirm.IsFixedHeight  = regUserInput_Confirm.IsFixedWidth
                                                = regUserInput_Confirm.IsFixedLeft
                                                = regUserInput_Confirm.IsFixedTop = true;
            regUserInput_Confirm.size           = new Size(50, 20);
            // Confirm is right-aligned to the filter's right edge, one row below it, and Cancel
            // sits directly to its left on the same row.
            regUserInput_Confirm.Location       = new Point(regUserInput_FilterInput.rec.Right - regUserInput_Confirm.size.Width,
                                                            regUserInput_FilterInput.rec.Bottom);

            regUserInput_Cancel                 = new classRegion(enuRegions.UserInput_Cancel, ref cDialog);
            regUserInput_Cancel.ScrollBarV_Shown
                                                = regUserInput_Cancel.ScrollBarH_Shown = false;
            regUserInput_Cancel.IsFixedHeight   = regUserInput_Cancel.IsFixedWidth
                                                = regUserInput_Cancel.IsFixedLeft
                                                = regUserInput_Cancel.IsFixedTop = true;
            regUserInput_Cancel.size            = new Size(50, 20);
            regUserInput_Cancel.Location        = new Point(regUserInput_Confirm.rec.Left - regUserInput_Cancel.rec.Width,
                                                            regUserInput_Confirm.rec.Top);

            regResize                           = new classRegion(enuRegions.Resize, ref cDialog);
            regResize.ScrollBarV_Shown          = regResize.ScrollBarH_Shown = false;
            regResize.ColorBackground           = Color.Aqua;
            regResize.IsFixedHeight             = regResize.IsFixedWidth = true;
            // Unlike the other regions, the grip gets no Location. It is given a PercentageForm
            // and an anchor at the bottom-right corner, offset inwards by its own 10x10 size.
            regResize.PercentageForm            = new RectangleF(95f, 95f, 5f, 5f);
            regResize.size                      = new Size(10, 10);
            regResize.Anchor                    = new classAnchor();
            regResize.Anchor.eAnchorPoint       = classAnchor.enuAnchorPoints.BottomRight;
            regResize.Anchor.ptRelToAnchorPoint = new Point(-regResize.size.Width, -regResize.size.Height);

            // Each region is stored at its enum index, the mapping that resize and the layout save
            // and load loops rely on.
            lstRegions[(int)enuRegions.Title]                   = regTitle;
            lstRegions[(int)enuRegions.CurrentDirectory]        = regCurrentDirectory;
            lstRegions[(int)enuRegions.DirTree]                 = regDirTree;
            lstRegions[(int)enuRegions.ContentCurrentDirectory] = regContent;
            lstRegions[(int)enuRegions.UserInput_Label]         = regUserInput_Label;
            lstRegions[(int)enuRegions.UserInput_TextInput]     = regUserInput_TextInput;
            lstRegions[(int)enuRegions.UserInput_Filter]        = regUserInput_FilterInput;
            lstRegions[(int)enuRegions.UserInput_Confirm]       = regUserInput_Confirm;
            lstRegions[(int)enuRegions.UserInput_Cancel]        = regUserInput_Cancel;
            lstRegions[(int)enuRegions.Resize]                  = regResize;

            bolRegionsDefined                   = true;
            // Takes effect only once the form has been activated; before that resize returns at
            // once.
            resize();
        }

        #endregion

        #region Definitions - GUI Storage

        /// <summary>
        /// Extension that cleanExtension appends to every layout file name.
        /// </summary>
        public static string FileExtension
        {
            get
            {
                return "fdGUI";
            }
        }

        /// <summary>
        /// Forces the layout extension onto a file name. layout.xml becomes layout.fdGUI, name
        /// becomes name.fdGUI, and a.fdGUI stays a.fdGUI, so applying it twice changes nothing.
        /// </summary>
        private static void cleanExtension(
            ref string   strFileName)
        {
            int                 intIndex_Period;
            intIndex_Period  = strFileName.LastIndexOf('.');
            // A period counts as the start of an extension only when it comes after the first
            // character of the last path segment. A name such as .hidden therefore keeps its dot
            // and becomes .hidden.fdGUI.
            if (intIndex_Period > strFileName.LastIndexOf(Path.DirectorySeparatorChar) + 1)
                  strFileName = strFileName.Substring(0, intIndex_Period);
            strFileName     += "." + FileExtension;
        }

        /// <summary>
        /// Writes the layout as a fixed sequence of separately serialized values: form size, three
        /// colours, an image flag with an optional image, then one record per region. Nothing marks
        /// which value is which, so GUI_Load must read in exactly this order, and both must change
        /// together.
        /// </summary>
        public void GUI_Save(
            string               strFileName)
        {
            cleanExtension(ref strFileName);

            // FileMode.Create replaces any existing file of that name.
            FileStream  fs   = new FileStream(strFileName, FileMode.Create);

            formatter.Serialize(fs, Width);
            formatter.Serialize(fs, Height);

            Color_Save(ref fs, ForeColor);
            Color_Save(ref fs, BackColor);
            Color_Save(ref fs, clrTransparent);

            // A bool precedes the optional image so that the loader knows whether an image
            // follows.
            formatter.Serialize(fs, BackgroundImage != null);
            if ( BackgroundImage != null)
                formatter.Serialize(fs, BackgroundImage );

            // Covers the nine regions before Resize, in enum order. The resize grip's place and
            // look are not stored.
            for (int cnt = 0; cnt < (int)enuRegions.Resize; cnt++)
            {
                classRegion cRegion = lstRegions[cnt];
                formatter.Serialize(fs, cRegion.rec.Width);
                formatter.Serialize(fs, cRegion.rec.Height);
                formatter.Serialize(fs, cRegion.rec.Left);
                formatter.Serialize(fs, cRegion.rec.Top);
                Color_Save(ref fs, cRegion.ColorForeground);
                Color_Save(ref fs, cRegion.ColorBackground);
                // The font is stored as its name, four style flags and its size rather than as a
                // Font object. GUI_Load rebuilds the Font from these values.
                formatter.Serialize(fs, cRegion.font.Name);
                formatter.Serialize(fs, cRegion.font.Bold);
                formatter.Serialize(fs, cRegion.font.Italic);
                formatter.Serialize(fs, cRegion.font.Underline);
                formatter.Serialize(fs, cRegion.font.Strikeout);
                formatter.Serialize(fs, cRegion.font.Size);
                formatter.Serialize(fs, cRegion.BlendBackground);
            }
            fs.Close();
        }
        /// <summary>
        /// Reads a layout written by GUI_Save with drawing suppressed, so the many property changes
        /// do not each repaint. It ends by switching to the process's working folder and repainting
        /// with the tree scrolled to that folder.
        /// </summary>
        public void GUI_Load(
            string               strFileName)
        {
            bolDrawScreen_Ignore          = true;
            cleanExtension(ref strFileName);

            FileStream  fs   = new FileStream(strFileName, FileMode.Open);
            // Setting Width and Height raises SizeChanged, which runs resize while drawing is
            // still suppressed.
            Width            = (int)formatter.Deserialize(fs);
            Height           = (int)formatter.Deserialize(fs);
            ForeColor        = Color_Load(ref fs);
            BackColor        = Color_Load(ref fs);
            clrTransparent   = Color_Load(ref fs);
            bool                bolBackgroundImage
                             = (bool)formatter.Deserialize(fs);
            if( bolBackgroundImage)
                BackgroundImage 
                             = (Bitmap)formatter.Deserialize(fs);
            for (int cnt = 0; cnt < (int)enuRegions.Resize; cnt++)
            {
                classRegion cRegion = lstRegions[cnt];
                int intWidth        = (int)formatter.Deserialize(fs);
                int intHeight       = (int)formatter.Deserialize(fs);
                int intLeft         = (int)formatter.Deserialize(fs);
                int intTop          = (int)formatter.Deserialize(fs);
                Size size           = new Size(intWidth, intHeight);
                Point ptLocation    = new Point(intLeft, intTop);
                cRegion.rec         = new Rectangle(ptLocation, size);
                // Empties the region's own button index. Confirm and Cancel, for example, recreate
                // their single button only when that index is empty.
                cRegion.cSweepAndPrune.lstElements.Clear();

                cRegion.ColorForeground
                                    = Color_Load(ref fs);
                cRegion.ColorBackground
                                    = Color_Load(ref fs);
                string strFontName  = (string)formatter.Deserialize(fs);
                bool bolFontStyleBold
                                    = (bool)formatter.Deserialize(fs);
                bool bolFontStyleItalic
                                    = (bool)formatter.Deserialize(fs);
                bool bolFontStyleUnderline
                                    = (bool)formatter.Deserialize(fs);
                bool bolFontStyleStrikeout
                                    = (bool)formatter.Deserialize(fs);
                float fltFontSize   = (float)formatter.Deserialize(fs);

                // Combines the four flags. Bold and underline give FontStyle.Bold |
                // FontStyle.Underline, and all four false give 0, FontStyle.Regular.
                FontStyle fntStyle  = 
                     (bolFontStyleBold      ? FontStyle.Bold      : 0)
                    |(bolFontStyleItalic    ? FontStyle.Italic    : 0)
                    |(bolFontStyleUnderline ? FontStyle.Underline : 0)
                    |(bolFontStyleStrikeout ? FontStyle.Strikeout : 0);
                cRegion.font        = new Font(strFontName, fltFontSize, fntStyle);
                cRegion.BlendBackground  
                                    = (bool)formatter.Deserialize(fs);
            }
            fs.Close();
            // Replaces whatever folder was current with the process's working folder, and the
            // setter marks the path bar and tree for redraw.
            CurrentDirectory = Directory.GetCurrentDirectory();
            cDrawer_DirTree.Refreshed
                                    = false;
            bolDrawScreen_Ignore    = false;
            // Passing true scrolls the tree so the current folder's button is in view.
            DrawScreen(true);
        }
        /// <summary>
        /// Reads the same format as the file overload, from a byte array. It also drops each
        /// region's bitmap and marks it unrefreshed, then calls resize before repainting, so every
        /// stored region is redrawn at its loaded size.
        /// </summary>
        public void GUI_Load(
            byte[]               bytMemoryStream)
        {
            bolDrawScreen_Ignore          = true;

            MemoryStream  ms   = new MemoryStream(bytMemoryStream);
            Width            = (int)formatter.Deserialize(ms);
            Height           = (int)formatter.Deserialize(ms);
            ForeColor        = Color_Load(ref ms);
            BackColor        = Color_Load(ref ms);
            clrTransparent   = Color_Load(ref ms);
            bool                bolBackgroundImage
                             = (bool)formatter.Deserialize(ms);
            if( bolBackgroundImage)
                BackgroundImage 
                             = (Bitmap)formatter.Deserialize(ms);
            for (int cnt = 0; cnt < (int)enuRegions.Resize; cnt++)
            {
                classRegion cRegion = lstRegions[cnt];
                int intWidth        = (int)formatter.Deserialize(ms);
                int intHeight       = (int)formatter.Deserialize(ms);
                int intLeft         = (int)formatter.Deserialize(ms);
                int intTop          = (int)formatter.Deserialize(ms);
                Size size           = new Size(intWidth, intHeight);
                Point ptLocation    = new Point(intLeft, intTop);
                cRegion.rec         = new Rectangle(ptLocation, size);
                cRegion.cSweepAndPrune.lstElements.Clear();

                cRegion.ColorForeground
                                    = Color_Load(ref ms);
                cRegion.ColorBackground
                                    = Color_Load(ref ms);
                string strFontName  = (string)formatter.Deserialize(ms);
                bool bolFontStyleBold
                                    = (bool)formatter.Deserialize(ms);
                bool bolFontStyleItalic
                                    = (bool)formatter.Deserialize(ms);
                bool bolFontStyleUnderline
                                    = (bool)formatter.Deserialize(ms);
                bool bolFontStyleStrikeout
                                    = (bool)formatter.Deserialize(ms);
                float fltFontSize   = (float)formatter.Deserialize(ms);

                FontStyle fntStyle  = 
                     (bolFontStyleBold      ? FontStyle.Bold      : 0)
                    |(bolFontStyleItalic    ? FontStyle.Italic    : 0)
                    |(bolFontStyleUnderline ? FontStyle.Underline : 0)
                    |(bolFontStyleStrikeout ? FontStyle.Strikeout : 0);
                cRegion.font        = new Font(strFontName, fltFontSize, fntStyle);
                cRegion.BlendBackground  
                                    = (bool)formatter.Deserialize(ms);
                cRegion.bmp         = null;
                cRegion.IsRefreshed = false;                    // Need to recreate images.
            }
            ms.Close();

            CurrentDirectory        = Directory.GetCurrentDirectory();
            cDrawer_DirTree.Refreshed
                                    = false;
            resize();

            bolDrawScreen_Ignore    = false;
            DrawScreen(true);
        }

        /// <summary>
        /// Stores a colour as four ints in A, R, G, B order. Color_Load reads them back in the same
        /// order.
        /// </summary>
        private void Color_Save(
            ref FileStream        fs,
                Color             clr)
        {
            formatter.Serialize(fs, (int)clr.A);
            formatter.Serialize(fs, (int)clr.R);
            formatter.Serialize(fs, (int)clr.G);
            formatter.Serialize(fs, (int)clr.B);
        }

        /// <summary>
        /// Color.FromArgb throws ArgumentException if any stored component lies outside 0..255.
        /// </summary>
        private Color  Color_Load(
            ref FileStream        fs)
        {
            int a             = (int)formatter.Deserialize(fs);
            int r             = (int)formatter.Deserialize(fs);
            int g             = (int)formatter.Deserialize(fs);
            int b             = (int)formatter.Deserialize(fs);

            Color clr         = Color.FromArgb(a, r, g, b);
            
            return clr;
        }

        /// <summary>
        /// The MemoryStream counterpart of the loader above, used by the byte-array GUI_Load.
        /// </summary>
        private Color Color_Load(
            ref MemoryStream       ms)
        {
            int a             = (int)formatter.Deserialize(ms);
            int r             = (int)formatter.Deserialize(ms);
            int g             = (int)formatter.Deserialize(ms);
            int b             = (int)formatter.Deserialize(ms);

            Color clr         = Color.FromArgb(a, r, g, b);

            return clr;
        }
        #endregion

        #region Definitions - Events

        /// <summary>
        /// Runs once per instance. It moves focus to the sink box so no caret blinks, builds the
        /// hit-test index that resize skipped before activation, and paints with the tree scrolled
        /// to the current folder.
        /// </summary>
        private void FileDialog_GUI_Activated(object sender, EventArgs e)
        {
            if (bolActivated) return;
            bolActivated       = true;
            txtLoseFocus.Focus();
            resize();
            DrawScreen(true);
        }
        /// <summary>
        /// Centres the form in the primary screen's working area each time visibility changes. A
        /// 600x500 form on a 1920x1040 area goes to ((1920 - 600) / 2, (1040 - 500) / 2) = (660,
        /// 270).
        /// </summary>
        private void FileDialog_GUI_VisibleChanged(object sender, EventArgs e)
        {
            Left    = (Screen.PrimaryScreen.WorkingArea.Width - Width)/2;
            Top     = (Screen.PrimaryScreen.WorkingArea.Height - Height)/2;
        }
        /// <summary>
        /// While Off, the caret starts blinking only if no text is selected. Otherwise the state
        /// alternates: Blink_On (0) + 1 = 1, which is Blink_Off, and Blink_Off (1) + 1 = 2, where 2
        /// % 2 = 0 is Blink_On again, so the cycle never reaches Off.
        /// </summary>
        private void TmrCursor_Tick(object sender, EventArgs e)
        {
            switch (eCursorState)
            {
                case enuCursorState.Off:
                eCursorState     = txtInput.SelectionLength == 0 ? enuCursorState.Blink_On : enuCursorState.Off;
                if(regUserInput_TextInput.Highlight) DrawScreen();
                break;
                default:
                eCursorState     = (enuCursorState)(((int)eCursorState+1) % (int)enuCursorState.Off);
                // Forces a full rebuild of the input bitmap, which clears the caret line drawn on
                // the previous tick.
                regUserInput_TextInput.IsRefreshed = false;
                DrawScreen();
                break;
            }
        }

        /// <summary>
        /// Enter in the focus sink confirms with whatever lstFiles already holds, and only while
        /// the pointer is over the contents.
        /// </summary>
        private void TxtLoseFocus_KeyDown(object sender, KeyEventArgs e)
        {
            if (cRegionUnderMouse == regContent)
            switch (e.KeyCode)
            {
                case Keys.Return:
                confirm();
                break;
            }
        }

        /// <summary>
        /// The caret blinks only while the real text box has focus.
        /// </summary>
        private void TxtInput_LostFocus(object sender, EventArgs e)
        {
            tmrCursor.Enabled    = false;
        }

        private void TxtInput_GotFocus(object sender, EventArgs e)
        {
            tmrCursor.Enabled    = true;
        }

        /// <summary>
        /// The contents are marked as well as the input, because SearchPattern derives its patterns
        /// from this text.
        /// </summary>
        private void TxtInput_TextChanged(object sender, EventArgs e)
        {
            regUserInput_TextInput.IsRefreshed = false;
            regContent.IsRefreshed = false;
            DrawScreen();
        }

        private void TxtInput_KeyDown(object sender, KeyEventArgs e)
        {
            // Characters that may not appear in a file name here. A key that maps to one of them
            // is dropped.
            string                        strInvalidChars = "/\\:*?><|";
            switch (e.KeyCode)
            {
                case Keys.Return:
                lstFiles.Clear();
                // Enter treats the text as a name in the current folder. Path.Combine returns the
                // text unchanged when it is already a rooted path.
                lstFiles.Add(Path.Combine(CurrentDirectory, txtInput.Text));
                confirm();
                break;

                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Right:
                // Caret-moving keys flag the region so the next draw repaints the selection and
                // caret.
                regUserInput_TextInput.Highlight    = true;
                break;

                default:
                // The key code is cast to a char and looked up in the list. On a match the key
                // press is suppressed and never reaches the box.
                char c         = (char)e.KeyCode;
                if (strInvalidChars.Contains(c)) e.SuppressKeyPress = true;
                break;
            }
            // After any key the caret shows again, unless text is selected.
            eCursorState       = txtInput.SelectionLength == 0 ? enuCursorState.Blink_On : enuCursorState.Off; 
        }
        /// <summary>
        /// The expression -|Delta| / Delta gives -1 for a forward turn (Delta 120) and +1 for a
        /// backward turn (Delta -120), so a forward turn scrolls back by one small step.
        /// </summary>
        private void FileDialog_GUI_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta == 0) return;
            classSweepAndPrune.classElement ele
                                = cSweepAndPrune.Search(new Point(e.X, e.Y));
            if (ele != null)
            switch ((enuSweepAndPruneObjectTypes)ele.tag)
            {
                case enuSweepAndPruneObjectTypes.Region:
                classRegion cRegion = (classRegion)ele.obj;
                switch (cRegion.Region)
                {
                    // Over the filter, a backward turn selects the previous filter and a forward
                    // turn the next one. The FilterIndex setter ignores values above the filter
                    // count, so a forward turn on the last filter changes nothing.
                    case enuRegions.UserInput_Filter:
                    if ( e.Delta < 0)
                    {
                        if (FilterIndex > 1) FilterIndex -= 1;
                    }
                    else
                    {
                        if (FilterIndex <= lstFilters.Count) FilterIndex += 1;
                    }
                    break;
                    default:
                    if (cRegion != null)
                    {
                        // Vertical scrolling takes priority. A region with only a horizontal bar
                        // scrolls sideways instead.
                        if (cRegion.ScrollBar_V)
                        {
                            cRegion.Scroll_V(-Math.Abs(e.Delta) / e.Delta * cRegion.cScrollBarV.Step_Small);
                            DrawScreen();
                        }
                        else
                        if (cRegion.ScrollBar_H)
                        {
                            cRegion.Scroll_H(-Math.Abs(e.Delta) / e.Delta * cRegion.cScrollBarH.Step_Small);
                            DrawScreen();
                        }
                    }
                    break;
                }
                break;

                // Over a scrollbar itself, the bar's own orientation and small step decide the
                // scroll.
                case enuSweepAndPruneObjectTypes.ScrollBar:
                classScrollBar cSB = (classScrollBar)ele.obj;
                switch (cSB.eType)
                {
                    case classScrollBar.enuScrollBarType.Horizontal:
                    cSB.cParent.Scroll_H(-Math.Abs(e.Delta) / e.Delta * cSB.Step_Small);
                    DrawScreen();
                    break;
                    case classScrollBar.enuScrollBarType.Vertical:
                    cSB.cParent.Scroll_V(-Math.Abs(e.Delta) / e.Delta * cSB.Step_Small);
                    DrawScreen();
                    break;
                }
                break;
            }
        }

        /// <summary>
        /// Leaving the form ends any drag, resize or rubber band and clears hover. A hovered
        /// button's highlight falls back to its toggled state, and the screen repaints only if
        /// something was hovered.
        /// </summary>
        private void FileDialog_GUI_MouseLeave(object sender, EventArgs e)
        {
            eState             = enuState.UserInput;

            bool                bDraw
                                = cRegionUnderMouse != null
                                 || cBtnUnderMouse  != null;
            if (cRegionUnderMouse != null)
            {
                cRegionUnderMouse
                               = null;
            }

            if( cBtnUnderMouse != null)
            {
                cBtnUnderMouse.HighLight
                               = cBtnUnderMouse.Toggled;
                cBtnUnderMouse.Refreshed 
                               = false;
                cBtnUnderMouse = null;
            }

            if (bDraw) DrawScreen();
        }

        /// <summary>
        /// Releasing the button ends a slider drag and returns every other interaction to
        /// UserInput. Nothing else needs finishing, because each move was applied as it happened.
        /// </summary>
        private void FileDialog_GUI_MouseUp(object sender, MouseEventArgs e)
        {
            if( cScrollBarUnderMouse != null)
                        cScrollBarUnderMouse.Grab
                               = false;

            switch (eState)
            {
                case enuState.GrabAndMove:
                eState         = enuState.UserInput;
                break;
                case enuState.Resize:
                case enuState.MultiSelect:
                eState         = enuState.UserInput;
                break;
                default:
                return;
            }
        }

        /// <summary>
        /// First follows an active slider drag. Otherwise it finds what is under the cursor,
        /// updates the hover state, and then acts on the current interaction state.
        /// </summary>
        private void FileDialog_GUI_MouseMove(object sender, MouseEventArgs e)
        {
            semMouseMove.WaitOne();
            Point ptMouse               = new Point(e.X, e.Y);
            
            if ( cScrollBarUnderMouse != null 
              && cScrollBarUnderMouse.Grab)
            {
                // Mouse position relative to the scrollbar. It is compared with the previous
                // position to get the drag distance.
                Point ptClick       = new Point(ptMouse.X - cScrollBarUnderMouse.recArea.Left
                                               , ptMouse.Y - cScrollBarUnderMouse.recArea.Top );
                int Diff            = cScrollBarUnderMouse.eType == classScrollBar.enuScrollBarType.Horizontal
                                    ? cScrollBarUnderMouse.ptGrab.X - ptClick.X
                                    : cScrollBarUnderMouse.ptGrab.Y - ptClick.Y;
                // Converts pixels to scroll value over the part of the bar the slider does not
                // cover. Width 200 with Step_Large 0.25 gives 150 px per unit, so a 30 px move
                // right (Diff -30) raises Value by 0.2.
                double dblValue     = cScrollBarUnderMouse.eType == classScrollBar.enuScrollBarType.Horizontal
                                    ? Diff / ((1.0-cScrollBarUnderMouse.Step_Large)*cScrollBarUnderMouse.recArea.Width)
                                    : Diff / ((1.0-cScrollBarUnderMouse.Step_Large)*cScrollBarUnderMouse.recArea.Height);
                
                // Stores this position so the next move measures only the new distance.
                cScrollBarUnderMouse.ptGrab
                                    = ptClick;
                cScrollBarUnderMouse.Value
                                    -= dblValue;

                DrawScreen();
            }
            else
            {
                 
                cSweepPruneEle_UnderMouse
                                    = cSweepAndPrune.Search(ptMouse);
                if (cSweepPruneEle_UnderMouse != null)
                {
                    switch ((enuSweepAndPruneObjectTypes)cSweepPruneEle_UnderMouse.tag)
                    {
                        case enuSweepAndPruneObjectTypes.Region:
                        cScrollBarUnderMouse 
                                    = null;
                        cRegionUnderMouse
                                    = (classRegion)cSweepPruneEle_UnderMouse.obj;
                        if( cRegionUnderMouse != null)
                        {
                            if (cRegionUnderMouse.cSweepAndPrune != null)
                            {
                                // Converts form coordinates to the region's scrolled bitmap. With
                                // the region's left edge at 300 and recVisible.Left at 40, x 350
                                // becomes 90.
                                Point ptRegion
                                    = new Point(  e.X - cRegionUnderMouse.rec.Left + cRegionUnderMouse.recVisible.Left
                                                , e.Y - cRegionUnderMouse.rec.Top  + cRegionUnderMouse.recVisible.Top);
                                classSweepAndPrune.classElement
                                    eleBtn  = cRegionUnderMouse.cSweepAndPrune.Search(ptRegion);
                                if (eleBtn != null)
                                {
                                    classButton btn
                                            = (classButton)eleBtn.obj;
    
                                    // Repaints only when the hovered button changes. The
                                    // cBtnUnderMouse setter restores the old button's highlight.
                                    if (cBtnUnderMouse != btn)
                                    {
                                        cBtnUnderMouse  = btn;
                                        cBtnUnderMouse.HighLight
                                                        = true;
                                        DrawScreen();
                                    }
                                }
                                else
                                {
                                    if (cBtnUnderMouse != null)
                                    {
                                        cBtnUnderMouse  = null;
                                        DrawScreen();
                                    }
                                }
                            }
                        }
                        break;
                        case enuSweepAndPruneObjectTypes.ScrollBar:
                        cScrollBarUnderMouse  
                                    = (classScrollBar)cSweepPruneEle_UnderMouse.obj;
                        // If this bar is already mid-drag, the handler releases the semaphore and
                        // reruns itself so the drag branch takes over. Without the release, the
                        // nested WaitOne would block the UI thread.
                        if (cScrollBarUnderMouse != null && cScrollBarUnderMouse.Grab)
                        {
                            semMouseMove.Release();
                            FileDialog_GUI_MouseMove(sender, e);
                            return;
                        }
                        break;
                    }
                }
                else
                {
                    // With nothing under the cursor, hover is dropped and the screen repaints.
                    if (cBtnUnderMouse != null)  cBtnUnderMouse = null;
                    if (RegionUnderMouse != null) cRegionUnderMouse = null;
                    DrawScreen();
                }

                switch (eState)
                {
                    case enuState.GrabAndMove:

                    // Keeps the pressed client point under the cursor. A title pressed at (50,10),
                    // with the cursor now at screen (700,300), puts the form at (650,290).
                    Location    = new Point(MousePosition.X - ptGrab.X, MousePosition.Y - ptGrab.Y);
                    break;
                    
                    case enuState.MultiSelect:
                    // The rubber band lasts only while the cursor stays over the contents. Moving
                    // off them ends the selection mode.
                    if (cRegionUnderMouse != null && cRegionUnderMouse.Region == enuRegions.ContentCurrentDirectory)
                    {
                        if (cRegionUnderMouse.cSweepAndPrune != null)
                        {
                            ptMultiSelect_Current
                                        = new Point(  e.X - cRegionUnderMouse.rec.Left + cRegionUnderMouse.recVisible.Left
                                                    , e.Y - cRegionUnderMouse.rec.Top  + cRegionUnderMouse.recVisible.Top);
                            // Normalised rectangle between the press point and the current point.
                            // Each move recomputes the selection from scratch, untoggling the
                            // previous set first.
                            Rectangle rec
                                        = RectangleFromTwoPoints(ptMultiSelect_Current, ptMultiSelect_Grab);
                            List<classSweepAndPrune.classElement> 
                                     lstEle = cRegionUnderMouse.cSweepAndPrune.Search(rec);
                            for (int cnt = 0; cnt < lstButtonsSelected.Count; cnt++)
                            {
                                lstButtonsSelected[cnt].Toggled
                                        = false;
                                lstButtonsSelected[cnt].Refreshed
                                        = false;
                            }
                            lstButtonsSelected.Clear();
                            lstFiles.Clear();
                            for (int row = 0; row < lstEle.Count; row++)
                            {
                                classSweepAndPrune.classElement ele
                                        = lstEle[row];
                                classButton btn
                                        = (classButton)ele.obj;
                                classTreeItem cTI
                                        = (classTreeItem)btn.obj;
                                // Only file items join the selection. Folders inside the band are
                                // skipped.
                                if (cTI.eTreeItemType == classTreeItem.enuTreeItemType.file)
                                {
                                    btn.Toggled
                                        = true;
                                    lstFiles.Add(cTI.strPath);
                                    lstButtonsSelected.Add(btn);
                                }
                            }
                            cRegionUnderMouse.Highlight
                                        = true;
                            DrawScreen();
                        }
                    }
                    else eState    = enuState.UserInput;
                    break;

                    // Grows or shrinks the form symmetrically about its centre, then keeps it
                    // within the primary screen's working area.
                    case enuState.Resize:
                    Point ptMouseRelativeToScreen 
                                    = MousePosition;
                    Point ptCenterScreen
                                    = new Point(Width / 2, Height / 2);
                    Point ptCenter  = new Point(Left + Width / 2, Top + Height / 2);

                    // The direction is -1 or +1 on each axis, depending on which side of the
                    // centre the press was. A press right of and below the centre gives (1,1).
                    Point ptDirection
                                    = new Point(ptGrab.X < ptCenterScreen.X ? -1 : 1, ptGrab.Y < ptCenterScreen.Y ? -1 : 1);
                    // The change is doubled because it is split across both sides. Moving 10 px
                    // right and 5 down grows a 600x500 form to 620x510, and centring moves its
                    // corner 10 left and 5 up.
                    Size szChange   = new Size(  ptDirection.X * 2 * (ptMouseRelativeToScreen.X - ptRelativeToScreen_Grab.X)
                                               , ptDirection.Y * 2 * (ptMouseRelativeToScreen.Y - ptRelativeToScreen_Grab.Y));
                    Size szNew      = new Size(Width + szChange.Width, Height + szChange.Height);
                    Point ptLoc     = new Point(ptCenter.X - szNew.Width / 2, ptCenter.Y - szNew.Height / 2);
                    // Past the left screen edge, the form is pinned to 0 and half of the width
                    // change is given back.
                    if (ptLoc.X < 0)
                    {
                        ptLoc.X             = 0;
                        szNew.Width         = szNew.Width - szChange.Width/2;
                    }
                    // Past the right edge of the working area, both the position and the width are
                    // reduced by the overflow.
                    if (ptLoc.X + szNew.Width > Screen.PrimaryScreen.WorkingArea.Width)
                    {
                        int intXDiff        = ptLoc.X + szNew.Width - Screen.PrimaryScreen.WorkingArea.Width;
                        ptLoc.X             -= intXDiff;
                        szNew.Width         -= intXDiff;
                    }
                    if (ptLoc.Y < 0)
                    {
                        ptLoc.Y             = 0;
                        szNew.Height        = szNew.Height - szChange.Height/2;
                    }
                    if (ptLoc.Y + szNew.Height > Screen.PrimaryScreen.WorkingArea.Height)
                    {
                        int intYDiff        = ptLoc.Y + szNew.Height - Screen.PrimaryScreen.WorkingArea.Height;
                        ptLoc.Y             -= intYDiff;
                        szNew.Height        -= intYDiff;
                    }

                    Size                = szNew;
                    Location            = ptLoc;
                    // The next step measures from this position.
                    ptRelativeToScreen_Grab
                                        = ptMouseRelativeToScreen;
                    break;

                    // In plain input mode only the region under the cursor is tracked.
                    case enuState.UserInput:
                    if (cSweepPruneEle_UnderMouse != null)
                    {
                        switch ((enuSweepAndPruneObjectTypes)cSweepPruneEle_UnderMouse.tag)
                        {
                            case enuSweepAndPruneObjectTypes.Region:
                            cRegionUnderMouse 
                                        = (classRegion)cSweepPruneEle_UnderMouse.obj;
                            break;
                        }
                    }
                    break;
                }
            }
            semMouseMove.Release();
            
        }

        /// <summary>
        /// Acts on the element found by the last MouseMove rather than searching again at the press
        /// point.
        /// </summary>
        private void FileDialog_GUI_MouseDown(object sender, MouseEventArgs e)
        {
            if (cSweepPruneEle_UnderMouse != null)
            {
                switch ((enuSweepAndPruneObjectTypes)cSweepPruneEle_UnderMouse.tag)
                {
                    case enuSweepAndPruneObjectTypes.Region:
                    classRegion     cRegion 
                                = (classRegion)cSweepPruneEle_UnderMouse.obj;
                    // Compared before cRegionUnderMouse is reassigned. A press anywhere other than
                    // the text input moves focus to the sink, which stops the caret.
                    if (cRegionUnderMouse != regUserInput_TextInput)
                        txtLoseFocus.Focus();
                    cRegionUnderMouse = cRegion;
                    if (cRegionUnderMouse != null)
                    {
                        switch (cRegionUnderMouse.Region)
                        {
                            case enuRegions.Title:
                            eState  = enuState.GrabAndMove;
                            // Client point of the press. MouseMove keeps it under the cursor while
                            // GrabAndMove lasts.
                            ptGrab  = new Point(e.X, e.Y);
                            break;

                            case enuRegions.DirTree:
                            if(cRegionUnderMouse.cSweepAndPrune != null)
                            {
                                Point ptRegion
                                    = new Point(  e.X - cRegionUnderMouse.rec.Left + cRegionUnderMouse.recVisible.Left
                                                , e.Y - cRegionUnderMouse.rec.Top  + cRegionUnderMouse.recVisible.Top);
                                classSweepAndPrune.classElement     btnEle
                                    = cRegionUnderMouse.cSweepAndPrune.Search(ptRegion);
                                if (btnEle != null)
                                {
                                    cBtnUnderMouse  = (classButton)btnEle.obj;
                                    cBtnUnderMouse.HighLight
                                                    = true;
                                    classTreeItem cTI
                                                    = (classTreeItem)cBtnUnderMouse.obj;
                                    cRegionUnderMouse.Highlight
                                                    = true;
                                    switch (cBtnUnderMouse.eButtonType)
                                    {
                                        case classButton.enuButtonType.ExpandCollapse:
                                        // Drawing is suppressed while Expanded changes, so only
                                        // the DrawScreen below paints.
                                        bolDrawScreen_Ignore
                                                    = true;
                                        cTI.Expanded
                                                    = !cTI.Expanded;
                                        bolDrawScreen_Ignore
                                                    = false;
                                        DrawScreen();
                                        break;
                                        case classButton.enuButtonType.Directory:
                                        // A second press on the current folder toggles its
                                        // expansion. A press on another folder makes it current
                                        // and shows its contents.
                                        if (cTICurrent == cTI)
                                        {
                                            bolDrawScreen_Ignore
                                                    = true;
                                            cTICurrent.Expanded
                                                    = !cTICurrent.Expanded;
                                            bolDrawScreen_Ignore
                                                    = false;
                                            DrawScreen();
                                        }
                                        else
                                        {
                                            bolDrawScreen_Ignore
                                                        = true;
                                            cTICurrent  = cTI;
                                            CurrentDirectory = cTI.strPath;
                                            bolDrawScreen_Ignore
                                                        = false;
                                            DrawScreen();
                                        }
                                        break;
                                    }
                                    
                                }
                            }
                            break;

                            case enuRegions.ContentCurrentDirectory:
                            if (cRegionUnderMouse.cSweepAndPrune != null)
                            {
                                Point pt
                                    = new Point(  e.X - cRegionUnderMouse.rec.Left + cRegionUnderMouse.recVisible.Left
                                                , e.Y - cRegionUnderMouse.rec.Top  + cRegionUnderMouse.recVisible.Top);
                               
                                classSweepAndPrune.classElement     
                                     eleBtn = cRegionUnderMouse.cSweepAndPrune.Search(pt);
                                // With MultiSelect on, any press in the contents also starts a
                                // rubber band from this point, even a press on a button.
                                if( MultiSelect) 
                                {
                                    eState = enuState.MultiSelect;
                                    ptMultiSelect_Grab
                                           = pt;
                                }
                                if (eleBtn != null)
                                {
                                    cBtnUnderMouse  = (classButton)eleBtn.obj;
                                    classTreeItem cTI
                                                    = (classTreeItem)cBtnUnderMouse.obj;
                                    switch (cBtnUnderMouse.eButtonType)
                                    {
                                        case classButton.enuButtonType.File:
                                        // Toggle flips the file's selection. On select, the list
                                        // restarts with just this button, and the region is marked
                                        // unrefreshed and its index reset. On deselect the button
                                        // simply leaves the list.
                                        cBtnUnderMouse.Toggle();
                                        if (cBtnUnderMouse.Toggled)
                                        {
                                            lstButtonsSelected.Clear();
                                            cRegionUnderMouse.btnSelected
                                                        = cBtnUnderMouse;
                                            lstButtonsSelected.Add(cBtnUnderMouse);
                                            cRegionUnderMouse.IsRefreshed   = false;
                                            cRegionUnderMouse.cSweepAndPrune.Reset();
                                        }
                                        else
                                             lstButtonsSelected.Remove(cBtnUnderMouse);
                                        // Single-select keeps exactly one path. Multi-select
                                        // leaves lstFiles to the rubber band and to FileNames.
                                        if (!MultiSelect)
                                        {
                                            lstFiles.Clear();
                                            lstFiles.Add(cTI.strPath);
                                        }
                                        // Tag keeps the full path while Text shows only the name.
                                        // FileNames, Confirm and SearchPattern compare the two to
                                        // tell a clicked file from typed text. Setting Text also
                                        // raises TextChanged, which repaints.
                                        txtInput.Tag        = cTI.strPath;
                                        txtInput.Text       = cTI.strName;
                                        break;
                                    }
                                    DrawScreen();
                                }
                            }
                            break;

                            case enuRegions.UserInput_Cancel:
                            // With the override on, the press is ignored before any event or
                            // DialogResult.
                            if (OverrideConfirmCancel) return;
                            if(event_Cancel != null) event_Cancel(this, new EventArgs());
                            DialogResult = DialogResult.Cancel;
                            Hide();
                            break;

                            case enuRegions.UserInput_Confirm:
                            if (OverrideConfirmCancel) return;
                            // Typed text wins over a clicked file. If nothing is chosen, or one
                            // file is chosen but the box no longer shows its name, the choice
                            // becomes the text in the current folder. Clicking x.txt and then
                            // editing the box to y.txt yields y.txt combined with
                            // CurrentDirectory.
                            if (lstFiles.Count == 0 || (lstFiles.Count == 1 && txtInput.Text != Path.GetFileName(lstFiles[0])))
                            {
                                lstFiles.Clear();
                                lstFiles.Add(Path.Combine(CurrentDirectory, txtInput.Text));
                            }
                            confirm();
                            break;
                            case enuRegions.UserInput_TextInput:
                            // When the box is focused, the caret moves to the clicked character;
                            // its element index equals its position in the text, since one element
                            // is added per character, in order. A click past the last character
                            // puts the caret at the end. When unfocused, the box takes focus and
                            // selects everything.
                            if (txtInput.Focused)
                            {
                                Point ptRegion
                                    = new Point(  e.X - cRegionUnderMouse.rec.Left + cRegionUnderMouse.recVisible.Left
                                                , e.Y - cRegionUnderMouse.rec.Top  + cRegionUnderMouse.recVisible.Top);
                                classSweepAndPrune.classElement     btnEle
                                    = cRegionUnderMouse.cSweepAndPrune.Search(ptRegion);
                                if (btnEle != null)
                                {
                                    cBtnUnderMouse  = (classButton)btnEle.obj;
                                    txtInput.SelectionStart 
                                                    = cRegionUnderMouse.cSweepAndPrune.lstElements.IndexOf(btnEle);
                                    txtInput.SelectionLength
                                                    = 0;
                                    DrawScreen();
                                }
                                else
                                {
                                    txtInput.SelectionStart  = txtInput.Text.Length;
                                    txtInput.SelectionLength = 0;
                                    DrawScreen();
                                }
                            }
                            else
                            {
                                txtInput.Focus();
                                txtInput.SelectionStart  = 0;
                                txtInput.SelectionLength = txtInput.Text.Length;
                            }
                            break;
                            case enuRegions.Resize:
                            // A resize starts. The client press point chooses the growth
                            // direction, and the screen point is the base for the incremental
                            // steps.
                            eState         = enuState.Resize;
                            ptGrab         = new Point(e.X, e.Y);
                            ptRelativeToScreen_Grab
                                           = MousePosition;
                            break;
                        }
                    }
                    break;

                    case enuSweepAndPruneObjectTypes.ScrollBar:
                    cScrollBarUnderMouse  
                                = (classScrollBar)cSweepPruneEle_UnderMouse.obj;
                    // Press point relative to the scrollbar, looked up in the bar's own index of
                    // its parts.
                    Point ptClicked
                                = new Point(e.X - cScrollBarUnderMouse.recArea.Left,
                                            e.Y - cScrollBarUnderMouse.recArea.Top);
                    classSweepAndPrune.classElement  
                                cEle_ScrollBar
                                = cScrollBarUnderMouse.cSweepAndPrune.Search(ptClicked);

                    if (cEle_ScrollBar != null)
                        switch ((classScrollBar.enuScrollBar_Regions)cEle_ScrollBar.obj)
                        {
                            // A click on the track before the slider moves back by Step_Large, or
                            // by twice that when Step_Large exceeds 0.5: 0.3 moves by -0.3, and
                            // 0.6 by -1.2.
                            case classScrollBar.enuScrollBar_Regions.BeforeSlider:
                            switch (cScrollBarUnderMouse.eType)
                            {
                                case classScrollBar.enuScrollBarType.Horizontal:
                                cScrollBarUnderMouse.cParent.Scroll_H(
                                (cScrollBarUnderMouse.Step_Large > 0.5 ? -2 : -1) * cScrollBarUnderMouse.Step_Large);
                                break;
                                case classScrollBar.enuScrollBarType.Vertical:
                                cScrollBarUnderMouse.cParent.Scroll_V(
                                (cScrollBarUnderMouse.Step_Large > 0.5 ? -2 : -1) * cScrollBarUnderMouse.Step_Large);
                                break;
                            }
                            DrawScreen();
                            break;

                            // A press on the slider starts a drag. The offset within the bar is
                            // kept in ptGrab, and MouseMove follows the drag while Grab is set.
                            case classScrollBar.enuScrollBar_Regions.Slider:
                            Point ptDown
                                = new Point(e.X - cSweepPruneEle_UnderMouse.rec.Left , 
                                            e.Y - cSweepPruneEle_UnderMouse.rec.Top );
                            cScrollBarUnderMouse.ptGrab
                                = ptDown;
                            cScrollBarUnderMouse.Grab 
                                = true;
                            break;

                            // A click on the track after the slider moves forward by the same rule
                            // as the track before it.
                            case classScrollBar.enuScrollBar_Regions.AfterSlider:
                            switch (cScrollBarUnderMouse.eType)
                            {
                                case classScrollBar.enuScrollBarType.Horizontal:
                                cScrollBarUnderMouse.cParent.Scroll_H(
                                (cScrollBarUnderMouse.Step_Large > 0.5 ? 2 : 1) * cScrollBarUnderMouse.Step_Large);
                                break;
                                case classScrollBar.enuScrollBarType.Vertical:
                                cScrollBarUnderMouse.cParent.Scroll_V(
                                (cScrollBarUnderMouse.Step_Large > 0.5 ? 2 : 1) * cScrollBarUnderMouse.Step_Large);
                                break;
                            }
                            DrawScreen();
                            break;
                        }
                    break;
                }
            }
        }

        /// <summary>
        /// Re-entry guard for the double-click handler, set for the length of one call.
        /// </summary>
        bool bolIgnoreDoubleClick = false;
        /// <summary>
        /// Acts on the element from the last MouseMove. In the tree, a double-click makes a folder
        /// current and toggles it. In the contents, it confirms a file or opens a folder. Other
        /// regions ignore it.
        /// </summary>
        private void FileDialog_GUI_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (bolIgnoreDoubleClick) return;
            bolIgnoreDoubleClick      = true;
            if (cSweepPruneEle_UnderMouse != null)
            {
                switch ((enuSweepAndPruneObjectTypes)cSweepPruneEle_UnderMouse.tag)
                {
                    case enuSweepAndPruneObjectTypes.Region:
                    cRegionUnderMouse 
                                = (classRegion)cSweepPruneEle_UnderMouse.obj;
                    if (cRegionUnderMouse != null)
                    {
                        switch (cRegionUnderMouse.Region)
                        {
                            case enuRegions.Title:
                            break;

                            case enuRegions.DirTree:
                            if (cRegionUnderMouse.cSweepAndPrune != null)
                            {
                                Point ptRegion
                                    = new Point(  e.X - cRegionUnderMouse.rec.Left + cRegionUnderMouse.recVisible.Left
                                                , e.Y - cRegionUnderMouse.rec.Top  + cRegionUnderMouse.recVisible.Top);
                                classSweepAndPrune.classElement     btnEle
                                    = cRegionUnderMouse.cSweepAndPrune.Search(ptRegion);
                                if (btnEle != null)
                                {
                                    cBtnUnderMouse  = (classButton)btnEle.obj;
                                    cBtnUnderMouse.HighLight
                                                    = true;
                                    classTreeItem cTI
                                                    = (classTreeItem)cBtnUnderMouse.obj;
                                    cRegionUnderMouse.Highlight
                                                    = true;
                                    switch (cBtnUnderMouse.eButtonType)
                                    {
                                        case classButton.enuButtonType.ExpandCollapse:
                                        break;
                                        case classButton.enuButtonType.Directory:
                                        // Makes the folder current and toggles its expansion in
                                        // one batched change.
                                        bolDrawScreen_Ignore
                                                        = true;
                                        cTICurrent  = cTI;
                                        CurrentDirectory = cTI.strPath;
                                        cTICurrent.Expanded
                                                    = !cTICurrent.Expanded;
                                        bolDrawScreen_Ignore
                                                        = false;
                                        DrawScreen();
                                        break;
                                    }
                                    
                                }
                            }
                            break;

                            case enuRegions.ContentCurrentDirectory:
                            if (cRegionUnderMouse.cSweepAndPrune != null)
                            {
                                Point pt
                                    = new Point(  e.X - cRegionUnderMouse.rec.Left + cRegionUnderMouse.recVisible.Left
                                                , e.Y - cRegionUnderMouse.rec.Top  + cRegionUnderMouse.recVisible.Top);
                                classSweepAndPrune.classElement     btnEle
                                    = cRegionUnderMouse.cSweepAndPrune.Search(pt);
                                if (btnEle != null)
                                {
                                    cBtnUnderMouse  = (classButton)btnEle.obj;
                                    classTreeItem cTI
                                                    = (classTreeItem)cBtnUnderMouse.obj;
                                    switch (cBtnUnderMouse.eButtonType)
                                    {
                                        case classButton.enuButtonType.File:
                                        // Selects only this file, untoggling any earlier
                                        // selection, sets lstFiles to its path and confirms at
                                        // once.
                                        cBtnUnderMouse.Toggled
                                                        = true;
                                        if (cBtnUnderMouse.Toggled)
                                        {
                                            cRegionUnderMouse.btnSelected
                                                        = cBtnUnderMouse;
                                            for (int cnt = 0; cnt < lstButtonsSelected.Count; cnt++)
                                                 lstButtonsSelected[cnt].Toggled
                                                        = false;
                                            lstButtonsSelected.Clear();
                                            lstButtonsSelected.Add(cBtnUnderMouse);
                                            lstFiles.Clear();
                                            lstFiles.Add(cTI.strPath);
                                            confirm();
                                        }
                                            break;
                                        case classButton.enuButtonType.Directory:
                                        // Opening a folder from the contents expands it and every
                                        // ancestor so it shows in the tree. The tree is marked for
                                        // rebuild before the current folder switches.
                                        bolDrawScreen_Ignore
                                                        = true;
                                        cTICurrent  = cTI;
                                        cTICurrent.Expanded
                                                    = true;
                                        regDirTree.IsRefreshed
                                                    = false;
                                        cDrawer_DirTree.Refreshed 
                                                    = false;
                                        for (classTreeItem cTI_Parent = cTICurrent.Parent;
                                             cTI_Parent != null;
                                             cTI_Parent = cTI_Parent.Parent)
                                        {
                                            cTI_Parent.Expanded
                                                    = true;
                                        }
                                        CurrentDirectory 
                                                    = cTI.strPath;
                                        bolDrawScreen_Ignore
                                                    = false;
                                        break;
                                    }
                                    DrawScreen();
                                }
                            }
                            break;

                            case enuRegions.UserInput_Cancel:
                            break;

                            case enuRegions.UserInput_Confirm:
                            break;
                            case enuRegions.UserInput_TextInput:
                            break;
                            case enuRegions.Resize:
                            break;
                        }
                    }
                    break;

                    case enuSweepAndPruneObjectTypes.ScrollBar:
                    break;
                }
            }
            bolIgnoreDoubleClick      = false;
        }

        /// <summary>
        /// Re-lays out the regions and rebuilds the hit-test index whenever the form's size
        /// changes.
        /// </summary>
        private void FileDialog_GUI_SizeChanged(object sender, EventArgs e)
        {
            resize();
        }

        #endregion

        #region Definitions - Properties

        public int ID
        {
            get { return intMyID; }
        }
        public string Title
        {
            get
            {
                return strTitle;
            }
            set
            {
                strTitle           = value;
            }
        }
        /// <summary>
        /// Read on each press in the contents. When true, a press starts a rubber band and a click
        /// does not reset lstFiles.
        /// </summary>
        public bool MultiSelect
        {
            get
            {
                return bolMultiSelect;
            }
            set
            {
                bolMultiSelect     = value;
            }
        }
        /// <summary>
        /// Marks the Confirm region for redraw. drawUserInput_Confirm reads this text when it first
        /// creates the button.
        /// </summary>
        public string ConfirmText
        {
            get
            {
                return strConfirm;
            }
            set
            {
                strConfirm         = value;
                regUserInput_Confirm.IsRefreshed   = false;
            }
        }
        /// <summary>
        /// Reads and writes the real text box. Setting it raises TextChanged and repaints.
        /// </summary>
        public string UserInput_Text
        {
            get
            {
                return txtInput.Text;
            }
            set
            {
                txtInput.Text      = value;
            }
        }

        /// <summary>
        /// A new value flags the input region and repaints; setting the same value does nothing.
        /// </summary>
        private enuCursorState eCursorState
        {
            get
            {
                return _eCursorState;
            }
            set
            {
                if (_eCursorState != value)
                {
                    _eCursorState  = value;
                    regUserInput_TextInput.Highlight   = true;
                    DrawScreen();
                }
            }
        }
        /// <summary>
        /// Rebuilds lstFiles from the contents' toggled buttons. With fewer than two, it returns
        /// one entry: the full path from Tag if the box still shows that file's name, otherwise the
        /// box text as typed. Tag pointing at a.txt with Text a.txt gives the full path, while Text
        /// b.txt gives just b.txt.
        /// </summary>
        public string[] FileNames
        {
            get
            {
                 Files_Set();
                 if (lstFiles.Count < 2)
                 {
                     lstFiles.Clear();
                     lstFiles.Add(txtInput.Tag != null && txtInput.Text == Path.GetFileName((string)txtInput.Tag) ? (string)txtInput.Tag : txtInput.Text);
                 }
                string[] strFileNames = lstFiles.ToArray();
                return strFileNames;
            }
        }
        /// <summary>
        /// First entry of lstFiles, or an empty string when there is none. Unlike FileNames, it
        /// does not rebuild the list.
        /// </summary>
        public virtual string FileName
        {
            get
            {
                if (lstFiles.Count > 0) return lstFiles[0];
                return "";
            }
        }
        public bool CanBeResized
        {
            get
            {
                return bolCanBeResized;
            }
            set
            {
                bolCanBeResized            = value;
            }
        }
        public bool CanBeMoved
        {
            get
            {
                return bolCanBeMoved;
            }
            set
            {
                bolCanBeMoved              = value;
            }
        }

        /// <summary>
        /// The getter, on first read while the shared static is empty, fills it from the process's
        /// working folder through the setter and builds the tree. The setter ignores paths that do
        /// not exist.
        /// </summary>
        public String CurrentDirectory
        {
            get
            {
                if (_CurrentDirectory.Length == 0)
                {
                    CurrentDirectory       = Directory.GetCurrentDirectory();
                    BuildDirTree();
                }
                return _CurrentDirectory;
            }
            set
            {
                if (Directory.Exists(value))
                {
                    regCurrentDirectory.IsRefreshed = false;
                    // The old folder's button is untoggled before the path changes.
                    if (cTICurrent != null && cTICurrent.btn != null) cTICurrent.btn.Toggled = false;
                    _CurrentDirectory   = value;
                    try
                    {
                        // The input box shows the new folder path, and this raises TextChanged.
                        txtInput.Text   = value;
                        regDirTree.IsRefreshed
                                        = false;
                        cDrawer_DirTree.Refreshed
                                        = false;
                        DrawDirTree();
                        // If the current item has no button, or lies above the tree's visible
                        // window, it is looked up by path. The tree's vertical bar then scrolls to
                        // the button's top as a fraction of the tree bitmap's height; a top of 600
                        // in a 1200-high bitmap gives 0.5.
                        if (  cTICurrent == null
                            || cTICurrent.btn == null
                            || cTICurrent.btn.ptDraw.Y < regDirTree.ptRecVisible_Offset.Y)
                        {
                            cTICurrent  = TI_BinTree.Search(CurrentDirectory);
                            if (regDirTree.ScrollBarV_Shown)
                            {
                                if (regDirTree.cScrollBarV != null && cTICurrent != null && cTICurrent.btn != null)
                                {
                                    regDirTree.cScrollBarV.Value 
                                        = (double)cTICurrent.btn.recArea.Top / (double)regDirTree.szBmp.Height;
                                }
                            }
                            if(cTICurrent != null && cTICurrent.btn != null) cTICurrent.btn.Toggled = true;
                        }
                        resize();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Changing the current item marks the contents for redraw and repaints. Assigning the same
        /// item does nothing.
        /// </summary>
        public classTreeItem cTICurrent
        {
            get
            {
                return _cTICurrent;
            }
            set
            {
                if (_cTICurrent != value)
                {
                    _cTICurrent = value;
                    regContent.IsRefreshed = false;
                    DrawScreen();
                }
            }
        }
        public EventHandler event_Cancel_click
        {
            get
            {
                return event_Cancel;
            }
            set
            {
                event_Cancel       = value;
            }
        }
        public EventHandler event_Confirm_click
        {
            get
            {
                return event_Confirm;
            }
            set
            {
                event_Confirm      = value;
            }
        }
        /// <summary>
        /// Moving to another bar, or to none, ends any drag on the previous one.
        /// </summary>
        private classScrollBar cScrollBarUnderMouse
        {
            get
            {
                return _cScrollBarUnderMouse;
            }
            set
            {
                if (_cScrollBarUnderMouse != value)
                {
                    if (_cScrollBarUnderMouse != null) _cScrollBarUnderMouse.Grab
                                    = false;
                    _cScrollBarUnderMouse
                                    = value;
                }
            }
        }
        /// <summary>
        /// On change, the old button's highlight and the new button's highlight are both set back
        /// to their toggled state. Callers that want a hover highlight set it afterwards.
        /// </summary>
        public classButton cBtnUnderMouse
        {
            get
            {
                return _cBtnUnderMouse;
            }
            set
            {
                if (_cBtnUnderMouse != value)
                {
                    if( _cBtnUnderMouse != null) _cBtnUnderMouse.HighLight
                                    = _cBtnUnderMouse.Toggled;
                    _cBtnUnderMouse = value;
                    if (_cBtnUnderMouse != null) _cBtnUnderMouse.HighLight
                                    = _cBtnUnderMouse.Toggled;
    
                }
            }
        }
        /// <summary>
        /// Parses the string into lstFilters and resets to the first filter. It touches no region,
        /// so the constructor can set it before Regions_Define.
        /// </summary>
        public string Filter
        {
            get
            {
                return strFilter;
            }
            set
            {
                strFilter          = value;
                lstFilters         = classFileFilterItem.Parse(strFilter);
                intFilterIndex     = 1;
            }
        }
        public classRegion RegionUnderMouse
        {
            get { return cRegionUnderMouse; }
        }

        public bool OverrideConfirmCancel
        {
            get
            {
                return bolOverrideConfirmCancel;
            }
            set
            {
                bolOverrideConfirmCancel     = value;
            }
        }

        /// <summary>
        /// Values outside 1..lstFilters.Count are ignored. An accepted value redraws the filter box
        /// and the contents.
        /// </summary>
        public int FilterIndex
        {
            get
            {
                return intFilterIndex;
            }
            set
            {
                if (value < 1 || value > lstFilters.Count) return;
                intFilterIndex     = value;
                regUserInput_FilterInput.IsRefreshed  = false;
                regContent.IsRefreshed = false;
                DrawScreen();
            }
        }

        /// <summary>
        /// Replaced so that DrawScreen paints the image itself. Setting it repaints at once.
        /// </summary>
        public override Image BackgroundImage
        {
            get
            {
                return _imgBackGround;
            }
            set
            {
                _imgBackGround     = value;
                DrawScreen();
            }
        }
        public Color TransparentColor
        {
            get
            {
                return clrTransparent;
            }
            set
            {
                clrTransparent     = value;
            }
        }
        public Bitmap bmpScreen
        {
            get
            {
                return _bmpScreen;
            }
        }

        public bool bolDrawScreen_Ignore
        {
            get
            {
                return _bolDrawScreen_Ignore;
            }
            set
            {
                _bolDrawScreen_Ignore = value;
            }
        }
       
        #endregion

        #region Definitions - Methods

        /// <summary>
        /// Repaints without scrolling the tree to the current folder.
        /// </summary>
        public void DrawScreen()
        {
            DrawScreen(false);
        }

        /// <summary>
        /// Composes the whole window into a new bitmap and passes it to SetBitmap with the form's
        /// opacity. It returns early until the regions exist and the tree has a bitmap, and while
        /// suppressed. It suppresses itself for its own pass, so setters reached while drawing
        /// start no nested pass. Each region draws in its own try block, and a failure is logged
        /// with Debug.Print while the rest still draw.
        /// </summary>
        public void DrawScreen(bool bolPositionDirTree)
        {
            if (   !bolRegionsDefined
                || regDirTree.bmp == null
                || bolDrawScreen_Ignore) return;

            bolDrawScreen_Ignore = true;

            Bitmap bmpScreen_Previous           = _bmpScreen;
            try
            {
                // If allocation fails, for example at zero width, _bmpScreen keeps the previous
                // bitmap, and the identity check at the end keeps that bitmap from being disposed.
                _bmpScreen                      = new Bitmap(Width, Height);
            }
            catch (Exception exe)
            {
                Debug.Print("DrawScreen error eScreen:" + exe.Message);
            }

            using (Graphics g                   = Graphics.FromImage(_bmpScreen))
            {
                try
                {
                    if (BackgroundImage != null)
                    {
                        // The background image is stretched to the form size. Without one, the
                        // back colour fills the form and a one-pixel border in the fore colour
                        // frames it.
                        g.DrawImage(BackgroundImage, 0, 0, Width, Height);
                    }
                    else
                    {
                        g.FillRectangle(new SolidBrush(BackColor), 0, 0, Width, Height);
                        g.DrawRectangle(new Pen(ForeColor), 0, 0, Width-1, Height-1);
                    }
                }
                catch (Exception exe)
                {
                    Debug.Print("DrawScreen error eBAckgroundImage:" + exe.Message);
                }
                try
                {
                    DrawTitle();
                    g.DrawImage(regTitle.bmp, regTitle.rec, regTitle.recVisible, GraphicsUnit.Pixel);
                    DrawCurrentDirectory();
                    g.DrawImage(regCurrentDirectory.bmp, regCurrentDirectory.rec, regCurrentDirectory.recVisible, GraphicsUnit.Pixel);
                }
                catch (Exception exe)
                {
                    Debug.Print("DrawScreen error eTitle:" + exe.Message);
                }
                try
                {
                    DrawDirTree();

                    // When asked, the tree's vertical bar is set to the current button's top over
                    // the tree bitmap's height. This happens only when the button's DirTreeState
                    // equals classDraw_DirTree.untDirTreeButton_State_Counter.
                    if (bolPositionDirTree)
                    {
                        if ( cTICurrent == null)
                        {
                            if( TI_BinTree != null) cTICurrent
                                        = TI_BinTree.Search(CurrentDirectory);
                        }
                        if ( cTICurrent            != null 
                           && cTICurrent.btn       != null
                           && cTICurrent.btn.DirTreeState == classDraw_DirTree.untDirTreeButton_State_Counter)
                        {
                            regDirTree.cScrollBarV.Value
                                        = (double)cTICurrent.btn.recArea.Top / (double)regDirTree.szBmp.Height;
                        }
                    }
                    // Copies the visible window of the tree bitmap, starting at the scroll offset,
                    // to the region's place on screen.
                    Rectangle recSrc                = new Rectangle(regDirTree.ptRecVisible_Offset.X, 
                                                                    regDirTree.ptRecVisible_Offset.Y,
                                                                    regDirTree.recVisible     .Width,
                                                                    regDirTree.recVisible     .Height);
                    g.DrawImage(regDirTree.bmp, new Rectangle(regDirTree.rec.Location, recSrc.Size), recSrc, GraphicsUnit.Pixel);
                    if (regDirTree.ScrollBar_V)
                    {
                        Bitmap bmp      = regDirTree.ScrollBar_V_Image;
                        if (bmp != null)
                        {
                            Rectangle rec           = new Rectangle(0, 0, bmp.Width, bmp.Height);
                            g.DrawImage(bmp, regDirTree.cScrollBarV.recArea, rec, GraphicsUnit.Pixel);
                        }
                    }
                    if (regDirTree.ScrollBar_H)
                    {
                        Bitmap bmp      = regDirTree.ScrollBar_H_Image;
                        if (bmp != null)
                        {
                            Rectangle rec           = new Rectangle(0, 0, bmp.Width, bmp.Height);
                            g.DrawImage(bmp, regDirTree.cScrollBarH.recArea, rec, GraphicsUnit.Pixel);
                        }
                    }
                    if(regDirTree.DrawBorder) g.DrawRectangle(regDirTree.pForeground, new Rectangle(regDirTree.rec.Left, 
                                                                                                regDirTree.rec.Top,
                                                                                                regDirTree.rec.Width-1,
                                                                                                regDirTree.rec.Height-1));
                }
                catch (Exception exe)
                {
                    Debug.Print("DrawScreen error eDirTree:" + exe.Message);
                }

                try
                {
                    DrawContent();
                    // The contents are copied the same way: a visible window from the scroll
                    // offset, placed at the region's location.
                    Rectangle recSrc        = new Rectangle(regContent.ptRecVisible_Offset.X, 
                                                            regContent.ptRecVisible_Offset.Y,
                                                            regContent.recVisible     .Width,
                                                            regContent.recVisible     .Height);
                    g.DrawImage(regContent.bmp, new Rectangle(regContent.rec.Location, recSrc.Size), recSrc, GraphicsUnit.Pixel);
                    if (regContent.ScrollBar_H)
                    {
                        Bitmap bmp      = regContent.ScrollBar_H_Image;
                        if (bmp != null)
                        {
                            Rectangle rec           = new Rectangle(0, 0, bmp.Width, bmp.Height);
                            g.DrawImage(bmp, regContent.cScrollBarH.recArea, rec, GraphicsUnit.Pixel);
                        }
                    }
                    if(regContent.DrawBorder)
                    {
    
                        g.DrawRectangle(regContent.pForeground, new Rectangle(regContent.rec.Left, 
                                                                                    regContent.rec.Top,
                                                                                    regContent.rec.Width-1,
                                                                                    regContent.rec.Height-1));
                    }
                }
                catch (Exception exe)
                {
                    Debug.Print("DrawScreen error eDrawContent:" + exe.Message);
                }

                try
                {
                    // The label, Confirm and Cancel bitmaps are copied at full size to the
                    // region's location, so Confirm and Cancel paint over the rows above them.
                    drawUserInput_Label();
                    g.DrawImage(regUserInput_Label.bmp, regUserInput_Label.rec.Location);
                }
                catch (Exception exe)
                {
                    Debug.Print("DrawScreen error eDrawLabel:" + exe.Message);
                }

                try
                {
                    drawUserInput_Confirm();
                    g.DrawImage(regUserInput_Confirm.bmp, regUserInput_Confirm.rec.Location);
                    if(regUserInput_Confirm.DrawBorder) g.DrawRectangle(regUserInput_Confirm.pForeground, 
                                                new Rectangle(regUserInput_Confirm.rec.Left, 
                                                              regUserInput_Confirm.rec.Top,
                                                              regUserInput_Confirm.rec.Width-1,
                                                              regUserInput_Confirm.rec.Height-1));
                }
                catch (Exception exe)
                {
                    Debug.Print("DrawScreen error eConfirm:" + exe.Message);
                }

                try
                {
                    drawUserInput_Cancel();
                    g.DrawImage(regUserInput_Cancel.bmp, regUserInput_Cancel.rec.Location);
                    if(regUserInput_Cancel.DrawBorder) g.DrawRectangle(regUserInput_Cancel.pForeground, 
                                                new Rectangle(regUserInput_Cancel.rec.Left, 
                                                              regUserInput_Cancel.rec.Top,
                                                              regUserInput_Cancel.rec.Width-1,
                                                              regUserInput_Cancel.rec.Height-1));
                }
                catch (Exception exe)
                {
                    Debug.Print("DrawScreen error eCancel:" + exe.Message);
                }

                try
                {
                    drawUserInput_FilterInput();
                    // The filter and input bitmaps can be wider than their regions, so only
                    // recVisible is copied.
                    Rectangle recSrc    = regUserInput_FilterInput.recVisible;
                    Rectangle recDest   = new Rectangle(regUserInput_FilterInput.rec.Location,
                                                        regUserInput_FilterInput.recVisible.Size);
                    g.DrawImage( regUserInput_FilterInput.bmp,
                                 recDest,
                                 recSrc,
                                 GraphicsUnit.Pixel);
                    if (regUserInput_FilterInput.DrawBorder) g.DrawRectangle (regUserInput_FilterInput.pForeground,
                            regUserInput_FilterInput.rec.Left,
                            regUserInput_FilterInput.rec.Top,
                            regUserInput_FilterInput.recVisible.Size.Width  - 2,
                            regUserInput_FilterInput.recVisible.Size.Height - 2);
                }
                catch (Exception exe)
                {
                    Debug.Print("DrawScreen error eFilterInput:" + exe.Message);
                }

                try
                {
                    drawUserInput_TextInput();

                    Rectangle recSrc    = regUserInput_TextInput.recVisible;
                    Rectangle recDest   = new Rectangle(regUserInput_TextInput.rec.Location,
                                                        regUserInput_TextInput.recVisible.Size);
                    g.DrawImage( regUserInput_TextInput.bmp,
                                 recDest,
                                 recSrc,
                                 GraphicsUnit.Pixel);
                    if (regUserInput_TextInput.DrawBorder) g.DrawRectangle (regUserInput_TextInput.pForeground,
                            regUserInput_TextInput.rec.Left,
                            regUserInput_TextInput.rec.Top,
                            regUserInput_TextInput.bmp.Width  - 2,
                            regUserInput_TextInput.bmp.Height - 2);
                }
                catch (Exception exe)
                {
                    Debug.Print("DrawScreen error eTextInput:" + exe.Message);
                }
                try
                {
                    // The grip is drawn only when resizing is allowed.
                    if (CanBeResized)
                    {
                        DrawResize();
                        g.DrawImage(regResize.bmp, regResize.rec, regResize.recVisible, GraphicsUnit.Pixel);
                    }
                }
                catch (Exception exe)
                {
                    Debug.Print("DrawScreen error eResize:" + exe.Message);
                }
            }

            // Keys out clrTransparent, then scales Opacity (0..1) to a byte: 1.0 gives 255 and 0.5
            // gives 127.
            _bmpScreen.MakeTransparent(clrTransparent);
            byte bytOpacity                     = (byte)((int)(Opacity*255)%256);
            SetBitmap(_bmpScreen, bytOpacity);
            // The previous frame is disposed only now that the new one has been handed over.
            if (bmpScreen_Previous != null && bmpScreen_Previous != _bmpScreen) bmpScreen_Previous.Dispose();

            bolDrawScreen_Ignore = false;
        }

        /// <summary>
        /// Passes the root item to the tree drawer. With BlendBackground set, the tree's background
        /// colour is keyed out of its bitmap.
        /// </summary>
        private void DrawDirTree()
        {
            cDrawer_DirTree.Draw(ref cDirTree_Root);

            if (regDirTree.BlendBackground)  regDirTree.bmp
                                    .MakeTransparent(regDirTree.brBackground.Color);
        }

        /// <summary>
        /// Rebuilds only when unrefreshed. The bitmap is sized to the selected filter's label plus
        /// 20 px, but never smaller than the region, and reads All files when no filters exist.
        /// </summary>
        private void drawUserInput_FilterInput()
        {
            if (regUserInput_FilterInput.IsRefreshed && !regUserInput_FilterInput.Highlight) return;
            if (!regUserInput_FilterInput.IsRefreshed)
            {
                // FilterIndex is 1-based, hence the -1.
                string strFilter_Desc = lstFilters.Count > 0 ? lstFilters[FilterIndex-1].Label : "All files";
                Size sz                             = TextRenderer.MeasureText(strFilter_Desc, regUserInput_FilterInput.font);
                sz.Width += 20;
                if (sz.Width < regUserInput_FilterInput.rec.Width)
                    sz.Width = regUserInput_FilterInput.rec.Width;
                if (sz.Height < regUserInput_FilterInput.rec.Height)
                    sz.Height = regUserInput_FilterInput.rec.Height;

                regUserInput_FilterInput.bmp        = new Bitmap(sz.Width, sz.Height);

                using (Graphics g                   = Graphics.FromImage(regUserInput_FilterInput.bmp))
                {
                    g.FillRectangle(regUserInput_FilterInput.brBackground, 0, 0, regUserInput_FilterInput.bmp.Width, regUserInput_FilterInput.bmp.Height);

                    g.DrawString(strFilter_Desc, regUserInput_FilterInput.font, regUserInput_FilterInput.brForeground, new Point(2,(regUserInput_FilterInput.bmp.Height-sz.Height)/2));
                }

                if (regUserInput_FilterInput.BlendBackground) regUserInput_FilterInput.bmp.MakeTransparent(regUserInput_FilterInput.brBackground.Color);
            }
            regUserInput_FilterInput.IsRefreshed                    
                                                    = true;
        }

        /// <summary>
        /// Works in two passes. When unrefreshed, the bitmap is rebuilt with one element and button
        /// per character, placed left to right from (1,1) at each glyph's width, so element index
        /// equals character index. Then, on every call, each character's highlight is compared with
        /// the selection, only changed characters are redrawn, and the caret is drawn if it is
        /// blinking on.
        /// </summary>
        private void drawUserInput_TextInput()
        {
            if (regUserInput_TextInput.IsRefreshed && !regUserInput_TextInput.Highlight) return;
            if (!regUserInput_TextInput.IsRefreshed)
            {
                Size sz                             = TextRenderer.MeasureText(UserInput_Text, regUserInput_TextInput.font);
                // Leaves 20 px of slack beyond the text, but keeps at least the region's size.
                sz.Width += 20;
                if (sz.Width < regUserInput_TextInput.rec.Width)
                    sz.Width = regUserInput_TextInput.rec.Width;
                if (sz.Height < regUserInput_TextInput.rec.Height)
                    sz.Height = regUserInput_TextInput.rec.Height;

                if (regUserInput_TextInput.bmp != null) regUserInput_TextInput.bmp.Dispose();
                regUserInput_TextInput.bmp          = new Bitmap(sz.Width, sz.Height);
                using (Graphics g                   = Graphics.FromImage(regUserInput_TextInput.bmp))
                {

                    g.FillRectangle(regUserInput_TextInput.brBackground, 0, 0, regUserInput_TextInput.bmp.Width, regUserInput_TextInput.bmp.Height);
                    // The index is cleared before refilling so that element i is always character
                    // i.
                    regUserInput_TextInput.cSweepAndPrune.lstElements.Clear();

                    Point ptLoc                     = new Point(1, 1);
                    for (int cnt = 0; cnt < txtInput.Text.Length; cnt++)
                    {
                        classSweepAndPrune.classElement
                            ele                         = new classSweepAndPrune.classElement();
                        regUserInput_TextInput.cSweepAndPrune.Add(ref ele);

                        char c                          = txtInput.Text[cnt];
                        classButton btn                 = new classButton();
                        ele.obj                         = btn;
                        // Glyph pictures come from classCharImage for each character, in normal
                        // and highlighted form.
                        classCharImage cCharImage       = classCharImage.get(c);
                        btn.bmp                         = cCharImage.bmp;
                        btn.bmpHighlight                = cCharImage.bmpHighlight;
                        // The element and the button share one rectangle, which MouseDown
                        // hit-tests to place the caret.
                        btn.recArea.Location            = ele.rec.Location = ptLoc;
                        btn.recArea.Size                = ele.rec.Size     = btn.bmp.Size;

                        btn.cParentRegion               = regUserInput_TextInput;
                            bool bolHighlight           = txtInput.SelectionStart >= 0
                                                       && cnt > txtInput.SelectionStart
                                                       && cnt < txtInput.SelectionStart + txtInput.SelectionLength;
                        g.DrawImage(bolHighlight
                                   ? btn.bmpHighlight
                                   : btn.bmp
                                   ,ptLoc);
                        ptLoc.X                         += btn.bmp.Width;
                    }
                }
            }
            using (Graphics g                           = Graphics.FromImage(regUserInput_TextInput.bmp))
            {
                for (int cnt = 0; cnt < regUserInput_TextInput.cSweepAndPrune.lstElements.Count; cnt++)
                {
                    classButton btn                 
                        = (classButton)regUserInput_TextInput.cSweepAndPrune.lstElements[cnt].obj;

                    // The selection covers SelectionStart through SelectionStart + SelectionLength
                    // - 1. A start of 2 with length 3 highlights characters 2, 3 and 4.
                    bool bolHighlight               = cnt >= txtInput.SelectionStart
                                                   && cnt <  txtInput.SelectionStart + txtInput.SelectionLength;
                    btn.Refreshed                   = bolHighlight == btn.HighLight;
                    btn.HighLight                   = bolHighlight;

                    if (!btn.Refreshed)
                    g.DrawImage(btn.HighLight
                               ? btn.bmpHighlight
                               : btn.bmp
                               ,btn.recArea.Location);
                }

                // The caret goes at SelectionStart: 2 px into that character. It sits after the
                // last character when the start equals the text length, and at x = 3 across the
                // full height when there is no text.
                if (   eCursorState == enuCursorState.Blink_On
                    && regUserInput_TextInput.cSweepAndPrune.lstElements.Count  >= txtInput.SelectionStart)
                {
                    Point ptDest                    = new Point();
                    classButton btn                 = null;
                    if( regUserInput_TextInput.cSweepAndPrune.lstElements.Count > txtInput.SelectionStart)
                    {
                        btn                             = (classButton)regUserInput_TextInput.cSweepAndPrune
                            .lstElements[txtInput.SelectionStart].obj;
                        ptDest                          =  btn.recArea.Location;
                        ptDest.X                        += 2;
                        Point ptEnd                     = new Point(ptDest.X, btn.recArea.Bottom);
                        using (Pen pen = new Pen(regUserInput_TextInput.brForeground.Color,2)) g.DrawLine(pen,ptDest, ptEnd);
                    }
                    else if (regUserInput_TextInput.cSweepAndPrune.lstElements.Count > 0)
                    {
                        btn                             = (classButton)regUserInput_TextInput.cSweepAndPrune
                            .lstElements[regUserInput_TextInput.cSweepAndPrune.lstElements.Count-1].obj;
                        ptDest                          = new Point(btn.recArea.Right, btn.recArea.Top);
                        Point ptEnd                     = new Point(ptDest.X, btn.recArea.Bottom);
                        using (Pen pen = new Pen(regUserInput_TextInput.brForeground.Color, 2)) g.DrawLine(pen, ptDest, ptEnd);
                    }
                    else
                    {
                        ptDest                          = new Point(3,0);
                        Point ptEnd                     = new Point(ptDest.X, regUserInput_TextInput.bmp.Height);
                        using (Pen pen = new Pen(regUserInput_TextInput.brForeground.Color, 2)) g.DrawLine(pen, ptDest, ptEnd);
                    }
                }
            }
            // The background colour is keyed out after the caret is drawn.
            if (regUserInput_TextInput.BlendBackground) regUserInput_TextInput.bmp.MakeTransparent(regUserInput_TextInput.brBackground.Color);
            regUserInput_TextInput.IsRefreshed  = true;
            // Clears the request flag, so the next call returns early unless something flags the
            // region again.
            regUserInput_TextInput.Highlight    = false;
        }

        /// <summary>
        /// Draws the fixed word File once. It is redrawn only after IsRefreshed is cleared.
        /// </summary>
        private void drawUserInput_Label()
        {
            if (regUserInput_Label.IsRefreshed) return;
            regUserInput_Label.bmp
                                                = new Bitmap(regUserInput_Label.rec.Width, regUserInput_Label.rec.Height);

            string strLabel                     = "File";
            using (Graphics g                   = Graphics.FromImage(regUserInput_Label.bmp))
            {
                g.FillRectangle   (regUserInput_Label.brBackground, new RectangleF(0, 0, regUserInput_Label.bmp.Width, regUserInput_Label.bmp.Height));
                if(regUserInput_Label.DrawBorder) g.DrawRectangle(regUserInput_Label.pForeground, 
                                            new Rectangle(0, 0, 
                                                          regUserInput_Label.bmp.Width-1,
                                                          regUserInput_Label.bmp.Height-1));

                Size szText                     = TextRenderer.MeasureText(strLabel, regUserInput_Label.font);
                // The text is vertically centred: a 20-high bitmap with 15-high text puts it at y
                // 2.
                Point ptText                    = new Point( 0, (regUserInput_Label.bmp.Height - szText.Height) / 2);
                g.DrawString(strLabel, regUserInput_Label.font, regUserInput_Label.brForeground, ptText);
            }

            if (regUserInput_Label.BlendBackground) regUserInput_Label.bmp
                                .MakeTransparent(regUserInput_Label.brBackground.Color);

            regUserInput_Label.IsRefreshed
                                                = true;
        }   

        /// <summary>
        /// The Cancel button and its normal and highlighted pictures are created only while the
        /// region's index is empty, sized to the region. After that, element 0 is reused and only
        /// the choice between the two pictures changes.
        /// </summary>
        private void drawUserInput_Cancel()
        {
            if (regUserInput_Cancel.IsRefreshed && !regUserInput_Cancel.Highlight) return;
            regUserInput_Cancel.bmp
                                                = new Bitmap(regUserInput_Cancel.rec.Width, regUserInput_Cancel.rec.Height);

            string strLabel                     = "Cancel";

            classButton btn;
            if (regUserInput_Cancel.cSweepAndPrune.lstElements.Count == 0)
            {
                regUserInput_Cancel.cSweepAndPrune.lstElements.Clear();
                    classButton btnUserInput    = new classButton();
                    btnUserInput.Text           = strLabel;
                    btnUserInput.cParentRegion  = regUserInput_Cancel;
                    btnUserInput.recArea        = new Rectangle(0, 0, regUserInput_Cancel.rec.Width, regUserInput_Cancel.rec.Height);
                classSweepAndPrune.classElement
                    eleUserInput                = new classSweepAndPrune.classElement();
                    eleUserInput.rec            = btnUserInput.recArea;
                    eleUserInput.obj            = btnUserInput;
                    eleUserInput.tag            = classButton.enuButtonType.UserInput;
                regUserInput_Cancel.cSweepAndPrune.Add(ref eleUserInput);
                cUserInputButtonDrawer.Draw(ref btnUserInput);
            }
            btn                                 = (classButton)regUserInput_Cancel.cSweepAndPrune.lstElements[0].obj;

            using (Graphics g                   = Graphics.FromImage(regUserInput_Cancel.bmp))
            {
                g.FillRectangle    (regUserInput_Cancel.brBackground, 0, 0, regUserInput_Cancel.bmp.Width, regUserInput_Cancel.rec.Height);
                g.DrawImage(btn.HighLight ? btn.bmpHighlight : btn.bmp, 0, 0);
            }

            if (regUserInput_Cancel.BlendBackground) regUserInput_Cancel.bmp
                                .MakeTransparent(regUserInput_Cancel.brBackground.Color);

            regUserInput_Cancel.IsRefreshed
                                                = true;
        }   

         /// <summary>
         /// Works like drawUserInput_Cancel, except the button's text is ConfirmText as read when
         /// the button is first created.
         /// </summary>
         private void drawUserInput_Confirm()
        {
            if (regUserInput_Confirm.IsRefreshed && !regUserInput_Confirm.Highlight) return;
            regUserInput_Confirm.bmp
                                                = new Bitmap(regUserInput_Confirm.rec.Width, regUserInput_Confirm.rec.Height);

            string strLabel                     = ConfirmText;

            classButton btn;
            if (regUserInput_Confirm.cSweepAndPrune.lstElements.Count == 0)
            {
                regUserInput_Confirm.cSweepAndPrune.lstElements.Clear();
                    classButton btnUserInput    = new classButton();
                    btnUserInput.Text           = strLabel;
                    btnUserInput.cParentRegion  = regUserInput_Confirm;
                    btnUserInput.recArea        = new Rectangle(0, 0, regUserInput_Confirm.rec.Width, regUserInput_Confirm.rec.Height);
                classSweepAndPrune.classElement
                    eleUserInput                = new classSweepAndPrune.classElement();
                    eleUserInput.rec            = btnUserInput.recArea;
                    eleUserInput.obj            = btnUserInput;
                    eleUserInput.tag            = classButton.enuButtonType.UserInput;
                regUserInput_Confirm.cSweepAndPrune.Add(ref eleUserInput);
                cUserInputButtonDrawer.Draw(ref btnUserInput);
            }
            btn                                 = (classButton)regUserInput_Confirm.cSweepAndPrune.lstElements[0].obj;

            using (Graphics g                   = Graphics.FromImage(regUserInput_Confirm.bmp))
            {
                g.FillRectangle        (regUserInput_Confirm.brBackground, 0, 0, regUserInput_Confirm.bmp.Width, regUserInput_Confirm.rec.Height);
                g.DrawImage(btn.HighLight ? btn.bmpHighlight : btn.bmp, 0, 0);
            }

            if (regUserInput_Confirm.BlendBackground) regUserInput_Confirm.bmp
                                .MakeTransparent(regUserInput_Confirm.brBackground.Color);

            regUserInput_Confirm.IsRefreshed
                                                = true;

        }
        /// <summary>
        /// The contents drawer decides what to draw. With BlendBackground set, the background
        /// colour is keyed out afterwards.
        /// </summary>
        private void DrawContent()
        {
            cDrawer_Content.Draw();

            if(regContent.BlendBackground) regContent.bmp
                                .MakeTransparent(regContent.brBackground.Color);
        }

        /// <summary>
        /// Redraws only when unrefreshed and the region is at least szMin in both sides. The bitmap
        /// is 2 px smaller than the region each way, and the path is drawn 2 px in and vertically
        /// centred.
        /// </summary>
        private void DrawCurrentDirectory()
        {
            if (!(   !regCurrentDirectory.IsRefreshed
                  && regCurrentDirectory.rec.Height >= szMin.Height
                  && regCurrentDirectory.rec.Width  >= szMin.Width)) return;
            regCurrentDirectory.bmp             
                                = new Bitmap(regCurrentDirectory.rec.Width-2, regCurrentDirectory.rec.Height-2);
            using (Graphics g                   = Graphics.FromImage(regCurrentDirectory.bmp))
            {
                g.FillRectangle(new SolidBrush(regCurrentDirectory.ColorBackground), 0, 0, regCurrentDirectory.bmp.Width, regCurrentDirectory.bmp.Height);
                if(regCurrentDirectory.DrawBorder) g.DrawRectangle(new Pen(regCurrentDirectory.ColorForeground), 1, 1, 
                                            regCurrentDirectory.bmp.Width-2,
                                            regCurrentDirectory.bmp.Height-2);

                Size szText                     = TextRenderer.MeasureText(CurrentDirectory, regCurrentDirectory.font);
                g.DrawString(CurrentDirectory, regCurrentDirectory.font,
                             new SolidBrush(regCurrentDirectory.ColorForeground),
                             new Point(2, (regCurrentDirectory.rec.Height-szText.Height)/2));
            }

            if (regCurrentDirectory.BlendBackground)  regCurrentDirectory.bmp.MakeTransparent(regCurrentDirectory.brBackground.Color);

            regCurrentDirectory.IsRefreshed     = true;
        }

        /// <summary>
        /// Same rule as the path bar: redraws only when unrefreshed and at least szMin, with the
        /// title text 3 px in and the optional border drawn last, over the text.
        /// </summary>
        private void DrawTitle()
        {
            if (!(   !regTitle.IsRefreshed
                  && regTitle.rec.Height >= szMin.Height
                  && regTitle.rec.Width  >= szMin.Width)) return;
            regTitle                            .bmp
                                = new Bitmap(regTitle.size.Width-2, regTitle.size.Height-2);
            using (Graphics g                   = Graphics.FromImage(regTitle.bmp))
            {
                g.FillRectangle(new SolidBrush(regTitle.ColorBackground), 0, 0, regTitle.bmp.Width, regTitle.bmp.Height);

                Size szText                     = TextRenderer.MeasureText(Title, regTitle.font);
                g.DrawString(Title, regTitle.font,
                             new SolidBrush(regTitle.ColorForeground),
                             new Point(3, (regTitle.bmp.Height-szText.Height)/2));
                if(regTitle.DrawBorder) g.DrawRectangle(new Pen(regTitle.ColorForeground), 1, 1, 
                                            regTitle.bmp.Width-2,
                                            regTitle.bmp.Height-2);
            }

            if (regTitle.BlendBackground)  regTitle                            .bmp
                                .MakeTransparent(regTitle.brBackground.Color);

            regTitle.IsRefreshed                = true;
        }
        
        /// <summary>
        /// Draws a diagonal double-headed arrow. For a 10x10 grip, the line runs from (1,1) to
        /// (8,8), with two short strokes at each end forming the heads.
        /// </summary>
        private void DrawResize()
        {
            if (!(   !regResize.IsRefreshed
                  && regResize.rec.Width  >= szMin.Width
                  && regResize.rec.Height >= szMin.Height)) return;
            // Fixed sides use the region's size, and the other sides use its visible part.
            regResize.bmp                       = new Bitmap(  regResize.IsFixedWidth  ? regResize.size.Width  : regResize.recVisible.Width,
                                                   regResize.IsFixedHeight ? regResize.size.Height : regResize.recVisible.Height);
            Pen pen                            = new Pen(regResize.ColorForeground);
            using (Graphics g                   = Graphics.FromImage(regResize.bmp))
            {
                g.FillRectangle(new SolidBrush(regResize.ColorBackground), 0, 0, regResize.bmp.Width, regResize.bmp.Height);
                Point ptExtent                  = new Point(regResize.bmp.Width - 2, regResize.bmp.Height - 2);
                int intArrowSize                = 2;
                g.DrawLine(pen, 1,                    1                   , ptExtent.X , ptExtent.Y                  );
                g.DrawLine(pen, 1,                    intArrowSize        , 1          , 4                           );
                g.DrawLine(pen, intArrowSize,         1                   , 4          , 1                           );
                g.DrawLine(pen, ptExtent.X,           ptExtent.Y          , ptExtent.X - intArrowSize , ptExtent.Y  );
                g.DrawLine(pen, ptExtent.X,           ptExtent.Y          , ptExtent.X, ptExtent.Y - intArrowSize    );
            }

            if (regResize.BlendBackground)  regResize.bmp.MakeTransparent(regResize.brBackground.Color);
            regResize.IsRefreshed       = true;
        }

        /// <summary>
        /// Creates the item for the current folder, loads and expands it, and walks up to the root
        /// with BuildTree_Recurse. It then numbers each item's depth from the root. If the path has
        /// no separator, only the depth pass runs.
        /// </summary>
        private void BuildDirTree()
        {
            if (Directory.Exists(CurrentDirectory))
            {
                FileDialog_GUI cDialog          = this;
                cTICurrent                      = classTreeItem.New(ref cDialog, CurrentDirectory);
                int index                       = CurrentDirectory.LastIndexOf(Path.DirectorySeparatorChar);

                if (index >= 0)
                {
                    cTICurrent.eTreeItemType    = classTreeItem.enuTreeItemType.directory;
                    cTICurrent.strName          = CurrentDirectory.Substring(index+1);
                    cTICurrent.strPath          = CurrentDirectory;
                    cTICurrent.setDirContents();
                    cTICurrent.Expanded         = true;
                    classTreeItem cTI_Recurse   = cTICurrent;
                    BuildTree_Recurse(ref cTI_Recurse);
                }
                BuildTree_SetNumParents(ref cDirTree_Root);
            }
        }

        /// <summary>
        /// Works depth-first: each child's intNumParents is its parent's plus one. An expanded item
        /// without loaded contents is loaded first, so its children are numbered too.
        /// </summary>
        private void BuildTree_SetNumParents(
            ref classTreeItem    cTI)
        {
            if (cTI == null) return;
            if (cTI.Expanded && cTI.lstContent == null) cTI.setDirContents();
            for (int row = 0; cTI.lstContent != null && row < cTI.lstContent.Count; row++)
            {
                classTreeItem ctiRow
                                = cTI.lstContent[row];
                ctiRow.intNumParents
                                = cTI.intNumParents + 1;
                BuildTree_SetNumParents(ref ctiRow);
            }
        }
        /// <summary>
        /// Indexes this item, then creates its parent from the path less the last segment and its
        /// separator, and loads the parent with this child. From C:\Data\Docs the parent is
        /// C:\Data, named Data, and is expanded. Its path is longer than 3, so the climb continues.
        /// The parent of C:\Data is C:, which has no separator, so it becomes the root.
        /// </summary>
        private void BuildTree_Recurse(
            ref classTreeItem    cTI)
        {
            TI_BinTree.Insert(ref cTI);
            string strParent
                                = cTI.strPath.Substring(0, cTI.strPath.Length - cTI.strName.Length - 1);
            FileDialog_GUI cDialog
                                = this;
            classTreeItem parentTI
                                = classTreeItem.New(ref cDialog, strParent);
            int index           = parentTI.strPath.LastIndexOf(Path.DirectorySeparatorChar);
            if (index >= 0)
            {
                parentTI.strName
                                = parentTI.strPath.Substring(index+1);
                parentTI.eTreeItemType
                                = classTreeItem.enuTreeItemType.directory;
                if (Directory.Exists(parentTI.strPath))
                {
                    parentTI.setDirContents(ref cTI);
                    parentTI.Expanded
                                    = true;
                    // The climb stops once the parent path is no longer than "c:\\".Length, 3
                    // characters.
                    if (parentTI.strPath.Length > "c:\\".Length) BuildTree_Recurse(ref parentTI);
                }
            }
            else
            {
                // A parent path with no separator becomes the root. The separator is appended to
                // both its name and its path, so C: becomes C:\, and the root is indexed like the
                // other items.
                cDirTree_Root       = parentTI;
                cDirTree_Root.strName
                                = cDirTree_Root.strPath + Path.DirectorySeparatorChar;
                cDirTree_Root.strPath
                                += Path.DirectorySeparatorChar;
                cDirTree_Root.setDirContents(ref cTI);
                cDirTree_Root.eTreeItemType
                                = classTreeItem.enuTreeItemType.directory;
                cDirTree_Root.Expanded
                                = true;
                TI_BinTree.Insert(ref cDirTree_Root);
            }
        }

        /// <summary>
        /// Collects the full paths of the toggled buttons in the contents' index, in index order.
        /// </summary>
        private void Files_Set()
        {
            lstFiles.Clear();
            for (int cnt = 0; cnt < regContent.cSweepAndPrune.lstElements.Count; cnt++)
            {
                classSweepAndPrune.classElement
                    ele             = regContent.cSweepAndPrune.lstElements[cnt];
                classButton btn     = (classButton)ele.obj;
                if (btn.Toggled)
                {
                    classTreeItem cTI
                                    = (classTreeItem)btn.obj;
                    lstFiles.Add(cTI.strPath);
                }
            }
        }
        

        #endregion

        #region Definitions - Static

        /// <summary>
        /// Normalises two corners in any order. (10,40) and (30,5) give x 10, y 5, width 20, height
        /// 35; equal points give an empty rectangle.
        /// </summary>
        public static Rectangle RectangleFromTwoPoints(
            Point pt1,
            Point pt2)
        {
            return new Rectangle(pt1.X <= pt2.X ? pt1.X : pt2.X, 
                                 pt1.Y <= pt2.Y ? pt1.Y : pt2.Y, 
                                 Math.Abs(pt1.X - pt2.X),
                                 Math.Abs(pt1.Y - pt2.Y));
        }

        #endregion

        #region Definitions - Methods

        /// <summary>
        /// Rebuilds the form-level hit-test index: for each region, let it adapt to the new form
        /// size, place its scrollbars along its bottom and right edges, index the bars that show,
        /// then index the region's envelope.
        /// </summary>
        public void resize()
        {
            if (!bolActivated) return;
            cSweepAndPrune.lstElements.Clear();
            for (int cnt = 0; cnt < lstRegions.Count; cnt++)
            {
                classRegion cRegion     = lstRegions[cnt];
                cRegion         .ParentSizeChanged();
                // The horizontal bar runs along the bottom edge, shortened by the vertical bar's
                // width when that bar shows. Sizes below 1 are raised to 1, so the rectangle is
                // never empty.
                cRegion.cScrollBarH.recArea = new Rectangle( cRegion.rec.Left,
                                                        cRegion.rec.Bottom - cRegion.ScrollBarWidth,
                                                        cRegion.rec.Width  - (cRegion.ScrollBar_V ? cRegion.ScrollBarWidth : 0),
                                                        cRegion.ScrollBarWidth);
                if (cRegion.cScrollBarH.recArea.Width < 1)
                    cRegion.cScrollBarH.recArea = new Rectangle(cRegion.cScrollBarH.recArea.Location, new Size(1, cRegion.cScrollBarH.recArea.Size.Height));
                if (cRegion.cScrollBarH.recArea.Height < 1)
                    cRegion.cScrollBarH.recArea = new Rectangle(cRegion.cScrollBarH.recArea.Location, new Size( cRegion.cScrollBarH.recArea.Size.Width , 1));

                classSweepAndPrune.classElement ele;
                if (cRegion.ScrollBar_H)
                {
                    ele                         = new classSweepAndPrune.classElement();
                    ele.obj                     = cRegion.cScrollBarH;
                    ele.rec                     = cRegion.cScrollBarH.recArea;
                    ele.tag                     = enuSweepAndPruneObjectTypes.ScrollBar;
                    cSweepAndPrune.Add(ref ele);
                }
                // The vertical bar runs along the right edge, shortened by the horizontal bar's
                // height when that bar shows, with the same minimum of 1.
                cRegion.cScrollBarV.recArea = new Rectangle( cRegion.rec.Right - cRegion.ScrollBarWidth,
                                                        cRegion.rec.Top,
                                                        cRegion.ScrollBarWidth,
                                                        cRegion.rec.Height - (cRegion.ScrollBar_H ? cRegion.ScrollBarWidth : 0));
                if (cRegion.cScrollBarV.recArea.Width < 1)
                    cRegion.cScrollBarV.recArea = new Rectangle(cRegion.cScrollBarV.recArea.Location, new Size(1, cRegion.cScrollBarV.recArea.Size.Height));
                if (cRegion.cScrollBarV.recArea.Height < 1)
                    cRegion.cScrollBarV.recArea = new Rectangle(cRegion.cScrollBarV.recArea.Location, new Size( cRegion.cScrollBarV.recArea.Size.Width , 1));
                if (cRegion.ScrollBar_V)
                {
                    ele                         = new classSweepAndPrune.classElement();
                    ele.obj                     = cRegion.cScrollBarV;
                    ele.rec                     = cRegion.cScrollBarV.recArea;
                    ele.tag                     = enuSweepAndPruneObjectTypes.ScrollBar;
                    cSweepAndPrune.Add(ref ele);
                }
                // The envelope is trimmed by the scrollbar bitmaps' size on the sides where bars
                // show, so it does not cover the bar strips.
                classSweepAndPrune.classElement cEnvelope
                                            = new classSweepAndPrune.classElement();
                cEnvelope.obj               = cRegion;
                cEnvelope.rec               = new Rectangle(cRegion.rec.Left, 
                                                            cRegion.rec.Top, 
                                                            cRegion.rec.Width - (cRegion.ScrollBar_V ? cRegion.cScrollBarV.bmp.Width : 0), 
                                                            cRegion.rec.Height - (cRegion.ScrollBar_H ? cRegion.cScrollBarH.bmp.Height : 0));
                cEnvelope.tag               = enuSweepAndPruneObjectTypes.Region;
                cSweepAndPrune.Add(ref cEnvelope);
            }
        }

        /// <summary>
        /// Raises the confirm handler before setting DialogResult to OK and hiding, so the handler
        /// still sees the selection and the dialog state.
        /// </summary>
        private void confirm()
        {
            if(event_Confirm != null) event_Confirm(this, new EventArgs());
            DialogResult = DialogResult.OK;
            Hide();
        }

        /// <summary>
        /// Builds the search patterns for the current folder from the chosen filter and the typed
        /// text. It returns *.* when the filter index is out of range, and an empty list when no
        /// folder is current.
        /// </summary>
        public List<string> SearchPattern
        {
            get
            {
                List<string> lstPatterns
                                    = new List<string>();
                if (   lstFilters.Count >= intFilterIndex
                    && intFilterIndex > 0)
                {
                    char[]                charsSemiColonSeparator
                                        = new char[] { ';' };
                    string                strFilter_PreFix_TypedInput
                                        = "";
                    if(cTICurrent != null)
                    {
                        lstPatterns         .AddRange(
                            lstFilters[intFilterIndex-1].
                            SearchPattern.Split(charsSemiColonSeparator).ToList());
                    
                        // Typed text narrows the patterns only when it is not just the current
                        // folder path, compared trimmed and case-insensitively.
                        if(String.Compare(cTICurrent.strPath.ToUpper().Trim(), txtInput.Text.ToUpper().Trim()) != 0
                           && txtInput.Text != Path.GetFileName(txtInput.Tag as string))    // the name a click on a file put there does not narrow
                        {
                            // Text that starts with the folder path contributes its remainder as a
                            // prefix, with leading separators removed.
                            if(   txtInput.Text.Trim().Length > cTICurrent.strPath.Length
                               && String.Compare(txtInput.Text.Substring(0, cTICurrent.strPath.Length).ToUpper(),
                                                 cTICurrent.strPath.ToUpper()) == 0)
                            {
                                strFilter_PreFix_TypedInput
                                        = txtInput.Text.Substring(cTICurrent.strPath.Length);
                                while(   strFilter_PreFix_TypedInput.Length > 0
                                      && strFilter_PreFix_TypedInput[0]   == Path.DirectorySeparatorChar)
                                      strFilter_PreFix_TypedInput 
                                        = strFilter_PreFix_TypedInput.Substring(1);
                            }
                            else
                            {
                                // Other text that contains a period is taken as a complete pattern
                                // and returned alone. Text without a period becomes the prefix.
                                int intIndexOf_LastPeriod;
                                intIndexOf_LastPeriod   = txtInput.Text.LastIndexOf('.');
                                if (intIndexOf_LastPeriod >= 0)
                                {
                                    lstPatterns.Clear();
                                    lstPatterns.Add(txtInput.Text);
                                    return lstPatterns;
                                }
                                strFilter_PreFix_TypedInput
                                        = txtInput.Text;
                            }
                        }
                    }

                    while (lstPatterns.Contains("")) lstPatterns.Remove("");
            
                    // The prefix is trimmed before use, and empty patterns were dropped just
                    // above.
                    strFilter_PreFix_TypedInput
                                        = strFilter_PreFix_TypedInput.Trim();

                    // Each filter pattern gets the prefix, and a doubled star is collapsed. Typing
                    // rep with the patterns *.txt;*.log gives rep*.txt and rep*.log, while typing
                    // * with *.txt gives **.txt, collapsed to *.txt.
                    for (int cnt = 0; cnt < lstPatterns.Count; cnt++)
                    {
                        lstPatterns[cnt] = (strFilter_PreFix_TypedInput + lstPatterns[cnt].Trim()).Replace("**", "*");
                    }
                }
                else
                {
                    // Without a valid filter, everything matches.
                    lstPatterns.Add("*.*");
                }
                return lstPatterns;
            }
        }
        #endregion
    }
}
