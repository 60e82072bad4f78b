/*
 * Overlays a drawing grid on a loaded picture and reports where the cursor sits, in canvas units,
 * inside that grid. The picture the user picks becomes _bmpSource. When Auto Size is checked,
 * bmpAutoSized_Set pads it with the back color to the canvas aspect ratio, and bmpSource returns
 * whichever bitmap applies. drawGrid copies that bitmap into the first region of picViewer, paints
 * the chosen grid style, the optional ruler and the cell labels onto the copy, then asks the
 * viewer to display it. Project state is written value by value with a type-restricted
 * BinaryFormatter when the form is disposed, and read back in the same order on first activation.
 */
using System;
using ObdeRen;
using Math3;
using CSRegisterHotkey;
using _ToolTip;

using System.Drawing;
using PictureViewer;
using System.Windows.Forms;
using System.IO;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using System.Reflection;
using GridMethod.Properties;

namespace GridMethod
{
	public class formGridMethod : System.Windows.Forms.Form
	{
		#region Global Variables
		/// <summary>
		/// Shared by every instance. The binder limits Deserialize to the five types
		/// ProjectFileBinder accepts; any other type throws SerializationException, which
		/// GridMethodProject_Load's catch absorbs.
		/// </summary>
		public static BinaryFormatter formatter = new BinaryFormatter() { Binder = new ProjectFileBinder() };
		private PictureBox picAbout = new PictureBox();
		private groupBox grbControls = new groupBox();
		private classLabelButton lbtnImage = new classLabelButton();
		private classLabelButton lbtnGridColor = new classLabelButton();
		private classLabelButton lbtnBackColor = new classLabelButton();
		private System.Windows.Forms.Label lblGridSize = new System.Windows.Forms.Label();
		private System.Windows.Forms.NumericUpDown nudGridWidth = new System.Windows.Forms.NumericUpDown();
		private System.Windows.Forms.NumericUpDown nudGridHeight = new System.Windows.Forms.NumericUpDown();

		/// <summary>
		/// Used as DefaultExt in the save dialog so a typed name without extension still matches
		/// the "*.grd" filter used for loading.
		/// </summary>
		public const string conExtension = "grd";

		/// <summary>
		/// Canvas units per source pixel, read by RulerText in metric mode.
		/// eventTxtRatioX_valueChanged keeps it in step with txtRatio_X. At 1.0 a reading equals
		/// the pixel count.
		/// </summary>
		private double dblRatio_X = 1.0;
		private double dblRatio_Y = 1.0;
		private System.Windows.Forms.Label lblRatio_X = new System.Windows.Forms.Label();
		private System.Windows.Forms.Label lblRatio_Y = new System.Windows.Forms.Label();
		private textBox_NumericInput_Double txtRatio_X = new textBox_NumericInput_Double();
		private textBox_NumericInput_Double txtRatio_Y = new textBox_NumericInput_Double();

		private System.Windows.Forms.CheckBox chkAutoSize = new System.Windows.Forms.CheckBox();
		private System.Windows.Forms.Label lblCanvas_Width = new System.Windows.Forms.Label();
		private System.Windows.Forms.Label lblCanvas_Height = new System.Windows.Forms.Label();
		private textBox_NumericInput_Integer txtCanvas_Width = new textBox_NumericInput_Integer();
		private textBox_NumericInput_Integer txtCanvas_Height = new textBox_NumericInput_Integer();


		private PictureViewer.PictureViewer picViewer = new PictureViewer.PictureViewer();

		private System.Windows.Forms.ContextMenu cMnu = new System.Windows.Forms.ContextMenu();
		private System.Windows.Forms.Label lblOutput = new System.Windows.Forms.Label();

		private bool bolAbout = false;
		public ToolTip toolTip = new ToolTip();
		public classToolTip cTTips = new classToolTip();
		/// <summary>
		/// Placeholder text given to every control so the ToolTip holds an entry for each one and
		/// raises Popup, where ToolTip_Popup swaps in a text from cTTips.
		/// </summary>
		public const string conDefaultToolTip = "Tips defined in : ToolTip_SetUp()";
		/// <summary>
		/// Last control whose tip ToolTip_Popup refreshed. The text is fetched again only when the
		/// pointer reaches a different control.
		/// </summary>
		private object objAssociatedControl = null;
		private bool _bolLblOutputLarge = false;
		/// <summary>
		/// Padded copy built by bmpAutoSized_Set. Null means it must be rebuilt: the bmpSource
		/// getter rebuilds it lazily, and it is cleared whenever the picture, the Auto Size state
		/// or a loaded project replaces it.
		/// </summary>
		private Bitmap _bmpAutoSized = null;
		/// <summary>
		/// Picture as loaded, without padding; this is the bitmap written into the project file.
		/// </summary>
		private Bitmap _bmpSource = null;
		private bool bolShowControls = true;
		/// <summary>
		/// Set by the context menu's Popup and cleared by Collapse. PicViewer_MouseDown uses it so
		/// a left click made while the menu is open does not recentre the view.
		/// </summary>
		private bool bolMenuVisible = false;
		private bool bolMetric = true;
		private bool bolToolTip_Enable = true;
		private bool bolQuadrantInfo_IsDrawn = true;
		private bool bolRulerMeasureFromEdge = false;
		/// <summary>
		/// Kept alongside the button BackColor because Save writes these fields while drawing reads
		/// the button colors, so Load and the color handlers assign both together.
		/// </summary>
		private Color clrGridColor = Color.Black;
		private Color clrBackcolor = Color.White;
		/// <summary>
		/// szForm, ptLocation and frmWindowState hold the last non-minimized size, location and
		/// state. The resize and move handlers capture them, and Save writes them, so a project
		/// saved while minimized restores a usable window.
		/// </summary>
		private Size szForm = new Size();
		private Point ptLocation = new Point();
		private System.Windows.Forms.FormWindowState frmWindowState = FormWindowState.Normal;
		/// <summary>
		/// Screen point of the previous mouse sample during a middle-button pan; bolGrab marks that
		/// a pan is in progress.
		/// </summary>
		private Point ptGrab = new Point();
		private bool bolGrab = false;
		/// <summary>
		/// ptFocus and dblZoom mirror the viewer's first region. They are copied from it only in
		/// PicViewer_MouseWheel and on load, so Save writes the values as of the last wheel event.
		/// </summary>
		private Point ptFocus = new Point();
		private double dblZoom = 1.0;
		private Point ptMouseScreen = new Point();
		/// <summary>
		/// Pixel gap between the cursor and the floating label. _intLblShift, in the range 0 to 3,
		/// picks the quadrant the label occupies in ptLblShifted.
		/// </summary>
		private Int32 intGap = 25;
		private Int32 _intLblShift = 0;
		private bool _bolDrawRuler = false;
		private enuGridStyle _eGridStyle = enuGridStyle.corners;
		/// <summary>
		/// Lookup from enuGridStyle to a pen DashStyle, indexed by the enum's integer value and
		/// built on the first line-style draw.
		/// </summary>
		private System.Drawing.Drawing2D.DashStyle[] dashStyle = null;
		/// <summary>
		/// Declaration order matters. Values are saved as a byte, used as dashStyle indexes and
		/// listed in that order in the grid menu. _num is the count, not a style, so inserting a
		/// value before existing ones changes what saved projects load as.
		/// </summary>
		public enum enuGridStyle
		{
			none,
			corners,
			dash,
			dot,
			dashDot,
			dashDotDot,
			full,
			_num
		}
		private bool bolCanvasSize_Changed = false;
		private bool bolActivated = false;
		/// <summary>
		/// Starts with a separator so that appending it to Directory yields a path inside that
		/// folder.
		/// </summary>
		private string strFilename = Path.DirectorySeparatorChar + "GridMethod.bin";
		private formFlash frmFlash = null;
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Static, so every instance shares one canvas size. The Canvas_Width and Canvas_Height
		/// setters build a new Size because Size is a struct and the property returns a copy.
		/// </summary>
		public static Size szCanvas
		{
			get { return _szCanvas; }
			set { _szCanvas = value; }
		}
		public static int Canvas_Height { get { return szCanvas.Height; } set { szCanvas = new Size(szCanvas.Width, value); } }
		public static int Canvas_Width { get { return szCanvas.Width; } set { szCanvas = new Size(value, szCanvas.Height); } }
		private static Size _szCanvas = new Size(100, 100);
		private static Size _szCanvas_DefaultSize = new Size(100, 100);
		/// <summary>
		/// If width divided by height exceeds dblRatioLimit (25), only the height is reset to the
		/// default 100. For example, 3000 by 50 has ratio 60, so it becomes 3000 by 100, ratio 30.
		/// The pending flag is cleared either way.
		/// </summary>
		private void CanvasSize_Test()
		{
			double dblRatio = (double)_szCanvas.Width / (double)_szCanvas.Height;
			if (dblRatio > dblRatioLimit)
			{
				_szCanvas = new Size(_szCanvas.Width, _szCanvas_DefaultSize.Height);
			}
			bolCanvasSize_Changed = false;
		}
		/// <summary>
		/// Reads both text boxes whichever one fired. The padded bitmap is rebuilt before drawGrid
		/// because bmpSource would otherwise return a copy padded for the old canvas.
		/// </summary>
		private void event_CanvasSize_Changed(object sender, EventArgs e)
		{
			Canvas_Width = txtCanvas_Width.Value;
			Canvas_Height = txtCanvas_Height.Value;
			bmpAutoSized_Set();
			drawGrid();
		}
		/// <summary>
		/// Largest width-to-height canvas ratio CanvasSize_Test accepts before it resets the
		/// height.
		/// </summary>
		private const double dblRatioLimit = 25.0;
		#endregion
		#region About
		/// <summary>
		/// True expands picAbout to its image height; false collapses it to a 10 pixel strip that
		/// can still be clicked. Needs picAbout.Image, which the constructor sets.
		/// </summary>
		private bool About
		{
			get { return bolAbout; }
			set
			{
				bolAbout = value;
				if (bolAbout) { picAbout.Height = picAbout.Image.Height; }
				else { picAbout.Height = 10; }
			}
		}
		private void PicAbout_Click(object sender, System.EventArgs e)
		{
			About = !About;
		}
		#endregion

		#region Events
		/// <summary>
		/// Builds the whole interface in code after the designer call. InitializeComponent runs
		/// first so szForm records the designer size. Layout waits for placeObjects in
		/// FormGridMethod_Activated.
		/// </summary>
		public formGridMethod()
		{
			InitializeComponent();
			szForm = new Size(this.Width, this.Height);

			this.Hide();

			this.Controls.Add(grbControls);
			grbControls.Text = "Controls";
			grbControls.Name = "grbControls";
			toolTip.SetToolTip(grbControls, conDefaultToolTip);

			grbControls.Controls.Add(lbtnImage);
			lbtnImage.Text = "Image";
			lbtnImage.Name = "lbtnImage";
			lbtnImage.AutoSize = true;
			lbtnImage.Click += new System.EventHandler(LbtnImage_Click);
			toolTip.SetToolTip(lbtnImage, conDefaultToolTip);

			grbControls.Controls.Add(lbtnGridColor);
			lbtnGridColor.Text = "GridColor";
			lbtnGridColor.Name = "lbtnGridColor";
			lbtnGridColor.AutoSize = true;
			lbtnGridColor.Click += new System.EventHandler(LbtnGridColor_Click);
			toolTip.SetToolTip(lbtnGridColor, conDefaultToolTip);

			lblGridSize.Text = "Grid:"; lblGridSize.Name = "lblGridSize"; lblGridSize.AutoSize = true;
			grbControls.Controls.Add(lblGridSize);
			toolTip.SetToolTip(lblGridSize, conDefaultToolTip);

			nudGridWidth.Minimum = 1; nudGridWidth.Maximum = 100; nudGridWidth.Width = 55;
			nudGridWidth.MouseWheel += new System.Windows.Forms.MouseEventHandler(nud_MouseWheel);
			nudGridWidth.ValueChanged += new System.EventHandler(nud_Width_ValueChanged);
			nudGridWidth.Name = "nudGridWidth";
			toolTip.SetToolTip(nudGridWidth, conDefaultToolTip);
			grbControls.Controls.Add(nudGridWidth);

			nudGridHeight.Minimum = 1; nudGridHeight.Maximum = 100; nudGridHeight.Width = nudGridWidth.Width;
			nudGridHeight.MouseWheel += new System.Windows.Forms.MouseEventHandler(nud_MouseWheel);
			nudGridHeight.ValueChanged += new System.EventHandler(nud_Height_ValueChanged);
			nudGridHeight.Name = "nudGridHeight";
			toolTip.SetToolTip(nudGridHeight, conDefaultToolTip);
			grbControls.Controls.Add(nudGridHeight);

			lblRatio_X.Text = "Ratio X:"; lblRatio_X.Name = "lblRatio_X"; lblRatio_X.AutoSize = true;
			grbControls.Controls.Add(lblRatio_X);
			toolTip.SetToolTip(lblRatio_X, conDefaultToolTip);

			// Assigns rather than adds the handler, so this is the only change callback on the
			// ratio box; the minimum of 0 rejects negative ratios.
			txtRatio_X.Name = "txtRatio_X"; txtRatio_X.Min = 0.0; txtRatio_X.Value = 1.0; txtRatio_X._eventValueChanged = new EventHandler(this.eventTxtRatioX_valueChanged);
			grbControls.Controls.Add(txtRatio_X);
			toolTip.SetToolTip(txtRatio_X, conDefaultToolTip);

			lblRatio_Y.Text = "Ratio Y:"; lblRatio_Y.Name = "lblRatio_Y"; lblRatio_Y.AutoSize = true;
			grbControls.Controls.Add(lblRatio_Y);
			toolTip.SetToolTip(lblRatio_Y, conDefaultToolTip);

			txtRatio_Y.Name = "txtRatio_Y"; txtRatio_Y.Min = 0.0; txtRatio_Y.Value = 1.0; txtRatio_Y._eventValueChanged = new EventHandler(this.eventTxtRatioY_valueChanged);
			grbControls.Controls.Add(txtRatio_Y);
			toolTip.SetToolTip(txtRatio_Y, conDefaultToolTip);

			grbControls.Controls.Add(lbtnBackColor);
			lbtnBackColor.Text = "BackColor";
			lbtnBackColor.Name = "lbtnBackColor";
			lbtnBackColor.AutoSize = true;
			lbtnBackColor.Click += new System.EventHandler(LbtnBackColor_Click);
			toolTip.SetToolTip(lbtnBackColor, conDefaultToolTip);

			grbControls.Controls.Add(chkAutoSize);
			chkAutoSize.Text = "Auto Size";
			chkAutoSize.Name = "chkAutoSize";
			chkAutoSize.AutoSize = true;
			chkAutoSize.CheckedChanged += new System.EventHandler(ChkAutoSize_CheckedChanged);
			toolTip.SetToolTip(chkAutoSize, conDefaultToolTip);

			grbControls.Controls.Add(lblCanvas_Width);
			lblCanvas_Width.Text = "Canvas Width:"; lblCanvas_Width.Name = "lblCanvas_Width"; lblCanvas_Width.AutoSize = true;
			toolTip.SetToolTip(lblCanvas_Width, conDefaultToolTip);
			grbControls.Controls.Add(txtCanvas_Width);
			// Canvas boxes take a minimum of 10, and each one routes changes through
			// event_CanvasSize_Changed, which reads both.
			txtCanvas_Width.Name = "txtCanvas_Width"; txtCanvas_Width.Min = 10;
			txtCanvas_Width._eventValueChanged += new EventHandler(this.event_CanvasSize_Changed);
			toolTip.SetToolTip(txtCanvas_Width, conDefaultToolTip);

			grbControls.Controls.Add(lblCanvas_Height);
			lblCanvas_Height.Text = "Canvas Height:"; lblCanvas_Height.Name = "lblCanvas_Height"; lblCanvas_Height.AutoSize = true;
			toolTip.SetToolTip(lblCanvas_Height, conDefaultToolTip);
			grbControls.Controls.Add(txtCanvas_Height);
			txtCanvas_Height.Name = "txtCanvas_Height"; txtCanvas_Height.Min = 10;
			txtCanvas_Height._eventValueChanged += new EventHandler(this.event_CanvasSize_Changed);
			toolTip.SetToolTip(txtCanvas_Height, conDefaultToolTip);

			// The chained assignment gives the group box and the image button the same white and
			// black colors.
			grbControls.BackColor = lbtnImage.BackColor = Color.White;
			grbControls.ForeColor = lbtnImage.ForeColor = Color.Black;

			grbControls.Click += new EventHandler(GrbControls_Click);

			this.Controls.Add(picAbout);
			// Copies the resource into a new Bitmap for the About strip, whose width then follows
			// the image.
			picAbout.Image = new Bitmap(GridMethod.Properties.Resources.About);
			picAbout.Width = picAbout.Image.Width;
			picAbout.Height = 10;
			picAbout.Click += new EventHandler(PicAbout_Click);

			this.Controls.Add(picViewer);
			picViewer.Name = "picViewer";
			picViewer.Dock = DockStyle.Fill;
			picViewer.MouseWheel += new System.Windows.Forms.MouseEventHandler(PicViewer_MouseWheel);
			picViewer.MouseMove += new System.Windows.Forms.MouseEventHandler(PicViewer_MouseMove);
			picViewer.MouseDown += new System.Windows.Forms.MouseEventHandler(PicViewer_MouseDown);
			picViewer.MouseUp += new System.Windows.Forms.MouseEventHandler(PicViewer_MouseUp);
			picViewer.MouseLeave += new EventHandler(PicViewer_MouseLeave);
			picViewer.MouseEnter += new EventHandler(PicViewer_MouseEnter);
			toolTip.SetToolTip(picViewer, conDefaultToolTip);

			this.Controls.Add(lblOutput);
			// Starts at 12 point; bolLblOutputLarge switches the label between 12 and 48 point.
			lblOutput.Font = new Font("ms sans-serif", 12.0f);
			lblOutput.AutoSize = true;
			lblOutput.BringToFront();

			cMnu.Popup += new EventHandler(CMnu_Popup);
			cMnu.Collapse += new EventHandler(CMnu_Collapse);

			// Reading this.Handle creates the window handle so the Ctrl+Shift+Z hotkey can be
			// registered. Each press toggles the label size.
			CSRegisterHotkey.HotKeyRegister.hotKey_Register(this.Handle, Keys.Z, KeyModifiers.Shift | KeyModifiers.Control, new EventHandler(this.HotKeyRegister_Event_ToggleSizelblOutput));

			this.Activated += new EventHandler(FormGridMethod_Activated);
			this.SizeChanged += new System.EventHandler(this.FormGridMethod_SizeChanged);
			this.LocationChanged += new System.EventHandler(this.FormGridMethod_LocationChanged);
			this.Disposed += new EventHandler(FormGridMethod_Disposed);
			// Runs last because cTTips is keyed by control Name, and the names are assigned above.
			// A control without a Name never receives its tips.
			ToolTip_SetUp();
		}

		/// <summary>
		/// Fills cTTips with one or more strings per control, keyed by Name. ToolTip_Popup later
		/// pulls from these when the pointer reaches a control. The Popup subscription happens
		/// here, so this method runs once from the constructor.
		/// </summary>
		private void ToolTip_SetUp()
		{
			cTTips.Tip_Clear_All();
			toolTip.AutoPopDelay = 5000;
			toolTip.InitialDelay = 1000;
			toolTip.ReshowDelay = 100;
			toolTip.UseAnimation = true;
			toolTip.Popup += ToolTip_Popup;
			toolTip.ShowAlways = true;
			string[] ss = new string[] {
				"Ctrl-Shift-Z changes size of cursor position label"
			};
			foreach (string s in ss) cTTips.Tip_set(grbControls.Name, s);
			ss = new string[] {
				"you can load a new image by clicking this button",
				"select the image you want to draw with the File Dialog that appears when you click this button"
			};
			foreach (string s in ss) cTTips.Tip_set(lbtnImage.Name, s);
			ss = new string[] {
				"click here to change the color of the grid",
				"you can change the type of grid by using the context menu on your picture",
				"if you don't see a grid, use the right-mouse button display the context-menu and select 'grid' option"
			};
			foreach (string s in ss) cTTips.Tip_set(lbtnGridColor.Name, s);
			ss = new string[] {
				"click here to change the color of the canvas outside your image",
				"back color is only visible when you're using auto-size"
			};
			foreach (string s in ss) cTTips.Tip_set(lbtnBackColor.Name, s);
			ss = new string[] {
				"you can change the number of rows and columns in your grid here",
				"use the numeric boxes to the right to change the number of rows and columns in your grid"
			};
			foreach (string s in ss) cTTips.Tip_set(lblGridSize.Name, s);
			ss = new string[] {
				"this controls the number of columns that are in your image's grid",
				"you can either type the number in or use the mouse wheel to set your preference"
			};
			foreach (string s in ss) cTTips.Tip_set(nudGridWidth.Name, s);
			ss = new string[] {
				"this controls the number of rows that are in your image's grid",
				"you can either type the number in or use the mouse wheel to set your preference"
			};
			foreach (string s in ss) cTTips.Tip_set(nudGridHeight.Name, s);
			ss = new string[] {
				"Ratio-X is a ratio between your canvas' width and the number of pixels in the source image's width",
				"this ratio is set automatically when you use auto-size"
			};
			foreach (string s in ss) cTTips.Tip_set(lblRatio_X.Name, s);
			ss = new string[] {
				"Ratio-Y is a ratio between your canvas' height and the number of pixels in the source image's height",
				"this ratio is set automatically when you use auto-size"
			};
			foreach (string s in ss) cTTips.Tip_set(lblRatio_Y.Name, s);
			ss = new string[] {
				"you can set the ratio between your canvas's width and the image's width here",
				"when auto-size is set - the ratio will be set automatically",
				"you should keep the X-ratio equal to the Y-ratio at all times",
				"manually setting your X-ratio separately from the Y-Ratio will alter your project's aspect ratio and distort the image",
				"a better way to change the aspect ratio of your project is to stretch the source image in a photo-shop"
			};
			foreach (string s in ss) cTTips.Tip_set(txtRatio_X.Name, s);
			ss = new string[] {
				"you can set the ratio between your canvas's height and the image's height here",
				"when auto-size is set - the ratio will be  set automatically",
				"you should keep the X-ratio equal to the Y-ratio at all times",
				"manually setting your Y-ratio separately from the X-Ratio will alter your project's aspect ratio and distort the image",
				"a better way to change the aspect ratio of your project is to stretch the source image in a photo-shop"
			};
			foreach (string s in ss) cTTips.Tip_set(txtRatio_Y.Name, s);
			ss = new string[] {
				"Auto-size feature allows you to enter the size of your canvas",
				"knowing the size of the canvas helps GridMethod center your project onto your canvas"
			};
			foreach (string s in ss) cTTips.Tip_set(chkAutoSize.Name, s);
			ss = new string[] {
				"enter the Width of your canvas into the text box on the right",
				"if you're using standard units of measure be sure to use inches here"
			};
			foreach (string s in ss) cTTips.Tip_set(lblCanvas_Width.Name, s);
			ss = new string[] {
				"enter the Height of your canvas into the text box on the right",
				"if you're using standard units of measure be sure to use inches here"
			};
			foreach (string s in ss) cTTips.Tip_set(lblCanvas_Height.Name, s);
			ss = new string[] {
				"enter the Width of your canvas here",
				"if you're using standard units of measure be sure to use inches here"
			};
			foreach (string s in ss) cTTips.Tip_set(txtCanvas_Width.Name, s);
			ss = new string[] {
				"enter the height of your canvas here",
				"if you're using standard units of measure be sure to use inches here"
			};
			foreach (string s in ss) cTTips.Tip_set(txtCanvas_Height.Name, s);
			ss = new string[] {
				"use the mouse wheel to change the source image zoom and focus",
				"by left clicking the image you will center the grid beneath the mouse cursor",
				"use the right-mouse button the summon the context menu",
				"press down on the mouse-wheel button before scroll to change the info-label's position relative to the cursor",
				"Ctrl-Shift-Z changes size of cursor position label"
			};
			foreach (string s in ss) cTTips.Tip_set(picViewer.Name, s);
		}
		/// <summary>
		/// Changes text only for a new, named control. If Tip_get returns an empty string, the
		/// control keeps its current text.
		/// </summary>
		private void ToolTip_Popup(object sender, PopupEventArgs e)
		{
			if (e.AssociatedControl != objAssociatedControl && e.AssociatedControl != null && e.AssociatedControl.Name.Length > 0)
			{
				objAssociatedControl = e.AssociatedControl;
				string strName = e.AssociatedControl.Name;
				string strTip = cTTips.Tip_get(strName);
				if (strTip.Length > 0) toolTip.SetToolTip(e.AssociatedControl, strTip);
			}
		}
		/// <summary>
		/// Each toggle creates a new font and re-places the label, since the larger size can push
		/// it past the viewer's edges.
		/// </summary>
		private bool bolLblOutputLarge
		{
			get { return _bolLblOutputLarge; }
			set
			{
				_bolLblOutputLarge = value;
				lblOutput.Font = new Font("ms sans-serif", (float)(_bolLblOutputLarge ? 48 : 12));
				placeLabel();
			}
		}
		private void HotKeyRegister_Event_ToggleSizelblOutput(Object sender, EventArgs e)
		{
			bolLblOutputLarge = !bolLblOutputLarge;
		}
		/// <summary>
		/// With Auto Size checked it returns the padded bitmap, building it on demand. It can still
		/// be null when no picture is loaded, because bmpAutoSized_Set returns early. Without Auto
		/// Size it returns the raw picture.
		/// </summary>
		Bitmap bmpSource
		{
			get
			{
				if (chkAutoSize.Checked)
				{
					if (_bmpAutoSized == null) bmpAutoSized_Set();
					return _bmpAutoSized;
				}
				else
				{
					return _bmpSource;
				}
			}
		}
		/// <summary>
		/// Ratio boxes are disabled under Auto Size because bmpAutoSized_Set computes the ratios.
		/// Canvas boxes show only then. Checking goes through event_CanvasSize_Changed, which
		/// copies the boxes into szCanvas, rebuilds and redraws. Unchecking drops the padded copy.
		/// </summary>
		private void ChkAutoSize_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			txtRatio_X.Enabled = txtRatio_Y.Enabled = !chkAutoSize.Checked;
			txtCanvas_Width.Visible = txtCanvas_Height.Visible = chkAutoSize.Checked;
			if (chkAutoSize.Checked) event_CanvasSize_Changed(txtCanvas_Height, new EventArgs());
			else
			{
				_bmpAutoSized = null;
				drawGrid();
			}
		}
		/// <summary>
		/// Occurs when Canvas height or width is changed and before display the form
		/// </summary>
		private void bmpAutoSized_Set()
		{
			if (_bmpSource == null) return;
			// Both ratios are height over width. If the canvas is flatter than the picture, height
			// is kept and width grows; otherwise width is kept and height grows. Example: a
			// 400x800 picture (2.0) on a 100x100 canvas (1.0) gives 800x800 with the picture at x
			// = 200. An 800x400 picture gives 800x800 with the picture at y = 200.
			double dblAspect = (double)_bmpSource.Height / (double)_bmpSource.Width;
			double dblCanavas = (double)szCanvas.Height / (double)szCanvas.Width;
			if (dblCanavas < dblAspect)
			{
				int intHeight = _bmpSource.Height;
				int intWidth = (int)((double)intHeight / dblCanavas);
				_bmpAutoSized = new Bitmap(intWidth, intHeight);
				using (Graphics g = Graphics.FromImage(_bmpAutoSized))
				{
					SolidBrush brBG = new SolidBrush(lbtnBackColor.BackColor);
					g.FillRectangle(brBG,
						new RectangleF(0, 0, (float)_bmpAutoSized.Width, (float)_bmpAutoSized.Height)
						);
					// The border uses Width-1 and Height-1 so its right and bottom lines fall on
					// the last pixel row and column instead of outside the bitmap.
					Pen pn = new Pen(lbtnGridColor.BackColor);
					g.DrawRectangle(pn,
						new Rectangle(0, 0, _bmpAutoSized.Width - 1, _bmpAutoSized.Height - 1));
					Rectangle rcSource = new Rectangle(0, 0, _bmpSource.Width, _bmpSource.Height);
					// Source and destination rectangles have the same size, so the picture is
					// centred unscaled and only the padding changes.
					Rectangle rcDest = new Rectangle((intWidth - _bmpSource.Width) / 2, 0, _bmpSource.Width, _bmpSource.Height);
					g.DrawImage(_bmpSource, rcDest, rcSource, GraphicsUnit.Pixel);
				}
			}
			else
			{
				int intWidth = _bmpSource.Width;
				int intHeight = (int)(intWidth * dblCanavas);
				_bmpAutoSized = new Bitmap(intWidth, intHeight);
				using (Graphics g = Graphics.FromImage(_bmpAutoSized))
				{
					SolidBrush brBG = new SolidBrush(lbtnBackColor.BackColor);
					g.FillRectangle(brBG,
						new RectangleF(0, 0, (float)_bmpAutoSized.Width, (float)_bmpAutoSized.Height)
						);
					Pen pn = new Pen(lbtnGridColor.BackColor);
					g.DrawRectangle(pn,
						new Rectangle(0, 0, _bmpAutoSized.Width - 1, _bmpAutoSized.Height - 1));
					Rectangle rcSource = new Rectangle(0, 0, _bmpSource.Width, _bmpSource.Height);
					Rectangle rcDest = new Rectangle(0, (intHeight - _bmpSource.Height) / 2, _bmpSource.Width, _bmpSource.Height);
					g.DrawImage(_bmpSource, rcDest, rcSource, GraphicsUnit.Pixel);
				}
			}
			// Ratios are updated only under Auto Size. At that point bmpSource is the padded
			// bitmap, so a canvas width of 100 over an 800-pixel-wide padded image gives 0.125
			// units per pixel. Y copies X to keep units square.
			if (!chkAutoSize.Checked) return;
			txtRatio_X.Value = (double)txtCanvas_Width.Value / (double)bmpSource.Width;
			txtRatio_Y.Value = txtRatio_X.Value;
		}

		/// <summary>
		/// Setting Handled stops the control's own wheel step, so each notch moves exactly one,
		/// whatever the delta size. A result outside Minimum..Maximum is ignored rather than
		/// clamped, so 100 plus one notch stays at 100.
		/// </summary>
		private void nud_MouseWheel(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			HandledMouseEventArgs _e = e as HandledMouseEventArgs;
			_e.Handled = true;
			System.Windows.Forms.NumericUpDown nud = (System.Windows.Forms.NumericUpDown)sender;
			int intTemp = (int)(nud.Value + (_e.Delta > 0 ? 1 : -1));
			if (intTemp >= nud.Minimum && intTemp <= nud.Maximum) nud.Value = intTemp;
		}
		/// <summary>
		/// Clicking the group box toggles between a 20 pixel title strip and the height needed to
		/// show the last canvas box.
		/// </summary>
		private void GrbControls_Click(object sender, EventArgs e)
		{
			bolShowControls = !bolShowControls;
			if (bolShowControls) grbControls.Height = txtCanvas_Height.Bottom + 15;
			else grbControls.Height = 20;
		}

		/// <summary>
		/// A new column count changes the cell width, so controls are laid out again and the grid
		/// redrawn; the row handler below does the same.
		/// </summary>
		private void nud_Width_ValueChanged(System.Object sender, System.EventArgs e)
		{
			placeObjects();
			drawGrid();
		}
		private void nud_Height_ValueChanged(System.Object sender, System.EventArgs e)
		{
			placeObjects();
			drawGrid();
		}
		/// <summary>
		/// Copies the box value into the field RulerText reads; nothing is redrawn, so the label
		/// changes on the next mouse move.
		/// </summary>
		private void eventTxtRatioX_valueChanged(System.Object sender, System.EventArgs e)
		{
			dblRatio_X = txtRatio_X.Value;
		}
		private void eventTxtRatioY_valueChanged(System.Object sender, System.EventArgs e)
		{
			dblRatio_Y = txtRatio_Y.Value;
		}
		private void CMnu_Collapse(System.Object sender, System.EventArgs e)
		{
			bolMenuVisible = false;
		}
		private void CMnu_Popup(System.Object sender, System.EventArgs e)
		{
			bolMenuVisible = true;
		}

		private bool Metric { get { return bolMetric; } set { bolMetric = value; } }
		/// <summary>
		/// Also turns the ToolTip on or off and rebuilds the menu so its ToolTip check mark
		/// matches.
		/// </summary>
		private bool ToolTip_Enable { get { return bolToolTip_Enable; } set { bolToolTip_Enable = value; toolTip.Active = value; cMnu_Build(); } }
		private void mnuToolTip_click(object sender, EventArgs e)
		{
			ToolTip_Enable = !ToolTip_Enable;
		}
		/// <summary>
		/// The whole menu is rebuilt from current state, because check marks and the ruler caption
		/// are fixed when items are created. The grid submenu gets one item per enum value below
		/// _num, with the value kept in Tag for event_GridStyle_click.
		/// </summary>
		private void cMnu_Build()
		{
			cMnu.MenuItems.Clear();

			MenuItem mnu;
			MenuItem mnuFile = new MenuItem("File");
			MenuItem mnuItem = new MenuItem("Load", new EventHandler(this.mnuFileLoad_click));
			mnuFile.MenuItems.Add(mnuItem);
			mnuItem = new MenuItem("Save", new EventHandler(this.mnuFileSave_click));
			mnuFile.MenuItems.Add(mnuItem);
			mnuItem = new MenuItem("Quit", new EventHandler(mnuFileQuit_click));
			mnuFile.MenuItems.Add(mnuItem);
			cMnu.MenuItems.Add(mnuFile);

			mnu = new MenuItem("grid");
			for (int i = 0; i < (int)enuGridStyle._num; i++)
			{
				enuGridStyle e = (enuGridStyle)i;
				MenuItem _mnu = new MenuItem(e.ToString(), new EventHandler(event_GridStyle_click));
				_mnu.Tag = e;
				mnu.MenuItems.Add(_mnu);
			}
			cMnu.MenuItems.Add(mnu);

			// The caption, not a check mark, shows the ruler state, which is one more reason the
			// menu is rebuilt after each toggle.
			MenuItem mnuDrawRuler = new MenuItem("Toggle Draw Ruler : " + (DrawRuler ? "On" : "Off"), new EventHandler(this.mnuToggleDrawRuler_click)); cMnu.MenuItems.Add(mnuDrawRuler);

			mnu = new MenuItem("Ruler Measure from Edge", new EventHandler(event_Ruler_click));
			mnu.Checked = RulerMeasureFromEdge;
			cMnu.MenuItems.Add(mnu);

			mnu = new MenuItem("Draw Quadrant info", new EventHandler(event_DrawQuadrantInfo_click));
			mnu.Checked = QuadrantInfo_IsDrawn;
			cMnu.MenuItems.Add(mnu);

			mnu = new MenuItem("Metric", new EventHandler(event_DrawMetricInfo_click));
			mnu.Checked = Metric;
			cMnu.MenuItems.Add(mnu);

			mnu = new MenuItem("ToolTip", new EventHandler(mnuToolTip_click));
			mnu.Checked = ToolTip_Enable;
			cMnu.MenuItems.Add(mnu);

			mnu = new MenuItem("Controls", new EventHandler(mnuControls_click));
			cMnu.MenuItems.Add(mnu);

			this.ContextMenu = cMnu;
		}
		/// <summary>
		/// Redraws because the ruler is painted into the displayed bitmap, then rebuilds the menu
		/// so the caption shows the new state.
		/// </summary>
		private void mnuToggleDrawRuler_click(System.Object sender, System.EventArgs e)
		{
			DrawRuler = !DrawRuler;
			drawGrid();
			cMnu_Build();
		}
		/// <summary>
		/// No redraw here; RulerText picks up the new unit on the next mouse move, and drawRuler
		/// uses it on the next drawGrid.
		/// </summary>
		private void event_DrawMetricInfo_click(System.Object sender, System.EventArgs e)
		{
			Metric = !Metric;
			cMnu_Build();
		}
		/// <summary>
		/// Redraws only when the value actually changes, so Load assigning the current value costs
		/// no extra draw.
		/// </summary>
		private bool QuadrantInfo_IsDrawn
		{
			get { return bolQuadrantInfo_IsDrawn; }
			set
			{
				if (bolQuadrantInfo_IsDrawn != value)
				{
					bolQuadrantInfo_IsDrawn = value;
					drawGrid();
				}
			}
		}
		private void event_DrawQuadrantInfo_click(System.Object sender, System.EventArgs e)
		{
			QuadrantInfo_IsDrawn = !QuadrantInfo_IsDrawn;
			cMnu_Build();
		}
		/// <summary>
		/// True gives absolute coordinates from the image edge in RulerText; false gives
		/// coordinates within the cell under the cursor.
		/// </summary>
		private bool RulerMeasureFromEdge { get { return bolRulerMeasureFromEdge; } set { bolRulerMeasureFromEdge = value; } }
		private void event_Ruler_click(System.Object sender, System.EventArgs e)
		{
			RulerMeasureFromEdge = !RulerMeasureFromEdge;
			cMnu_Build();
		}
		/// <summary>
		/// Tag holds the enuGridStyle set in cMnu_Build. The eGridStyle setter redraws only when
		/// the style differs.
		/// </summary>
		private void event_GridStyle_click(System.Object sender, System.EventArgs e)
		{
			MenuItem mnu = (MenuItem)sender;
			eGridStyle = (enuGridStyle)mnu.Tag;
		}
		/// <summary>
		/// Hides or shows the whole group box, unlike GrbControls_Click, which only collapses it.
		/// </summary>
		private void mnuControls_click(System.Object sender, System.EventArgs e)
		{
			grbControls.Visible = !grbControls.Visible;
		}
		private void mnuFileLoad_click(object sender, EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "Grid Method Projects|*.grd";
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				GridMethodProject_Load(dlg.FileName);
			}
		}
		private void mnuFileSave_click(object sender, EventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = "Grid Method Projects|*.grd";
			dlg.DefaultExt = conExtension;
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				GridMethodProject_Save(dlg.FileName);
			}
		}
		/// <summary>
		/// Values are read in exactly the order GridMethodProject_Save writes them, so any field
		/// added, removed or retyped must change in both. A missing file returns without redrawing.
		/// Any exception, including a type the binder rejects or an unboxing mismatch, swaps in the
		/// error picture, and every value assigned before the failure stays applied.
		/// </summary>
		private void GridMethodProject_Load(string strFilename)
		{
			if (!File.Exists(strFilename)) return;
			FileStream file = new FileStream(strFilename, FileMode.Open);
			try
			{
				_bmpSource = (Bitmap)formatter.Deserialize(file);
				// chkAutoSize has not been restored yet, so this copy reflects the Auto Size state
				// from before the load; the final drawGrid replaces it.
				picViewer.lstRegions[0].bmpSource = new Bitmap(bmpSource);
				byte R = (byte)formatter.Deserialize(file);
				byte G = (byte)formatter.Deserialize(file);
				byte B = (byte)formatter.Deserialize(file);
				lbtnBackColor.BackColor = clrBackcolor = Color.FromArgb(R, G, B);
				// A boxed value unboxes only to its exact type, so the int Save wrote is unboxed
				// as int before the decimal conversion. Setting Value fires
				// nud_Width_ValueChanged, and a value outside 1..100 throws into the catch.
				nudGridWidth.Value = (Decimal)(int)formatter.Deserialize(file);
				nudGridHeight.Value = (Decimal)(int)formatter.Deserialize(file);
				// Stored as a byte, so it is unboxed as byte and then cast to the enum; the setter
				// redraws if the style changed.
				eGridStyle = (formGridMethod.enuGridStyle)(byte)formatter.Deserialize(file);
				R = (byte)formatter.Deserialize(file);
				G = (byte)formatter.Deserialize(file);
				B = (byte)formatter.Deserialize(file);
				lbtnGridColor.BackColor = clrGridColor = Color.FromArgb(R, G, B);
				txtRatio_X.Value = (double)formatter.Deserialize(file);
				txtRatio_Y.Value = (double)formatter.Deserialize(file);
				RulerMeasureFromEdge = (bool)formatter.Deserialize(file);
				QuadrantInfo_IsDrawn = (bool)formatter.Deserialize(file);
				chkAutoSize.Checked = (bool)formatter.Deserialize(file);
				txtCanvas_Width.Value = (int)formatter.Deserialize(file);
				txtCanvas_Height.Value = (int)formatter.Deserialize(file);
				Metric = (bool)formatter.Deserialize(file);
				DrawRuler = (bool)formatter.Deserialize(file);
				ToolTip_Enable = (bool)formatter.Deserialize(file);
				// The chained assignment sets both the viewer's zoom and the dblZoom field that
				// Save writes back.
				picViewer.lstRegions[0].Zoom = dblZoom = (double)formatter.Deserialize(file);
				int intX = (int)formatter.Deserialize(file);
				int intY = (int)formatter.Deserialize(file);
				picViewer.lstRegions[0].ptFocus = ptFocus = new Point(intX, intY);
				// Byte codes 0, 1 and 2 map to Normal, Minimized and Maximized; any other value
				// falls back to Normal.
				byte frmState = (byte)formatter.Deserialize(file);
				switch (frmState)
				{
					case 0:
						this.WindowState = System.Windows.Forms.FormWindowState.Normal;
						break;
					case 1:
						this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
						break;
					case 2:
						this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
						break;
					default:
						this.WindowState = System.Windows.Forms.FormWindowState.Normal;
						break;
				}
				// Bounds are applied after WindowState. Each assignment raises the move or resize
				// handlers, which record the values again.
				this.Left = (int)formatter.Deserialize(file);
				this.Top = (int)formatter.Deserialize(file);
				this.Width = (int)formatter.Deserialize(file);
				this.Height = (int)formatter.Deserialize(file);
				file.Close();
			}
			catch (System.Exception)
			{
				// An error picture from the resources replaces the image, so the user sees the
				// failure instead of an empty view.
				_bmpSource = Resources.Error_Loading_Grid_Method;
				file.Close();
			}
			// Drops any padded copy so the next bmpSource read rebuilds it from the loaded picture
			// and canvas.
			_bmpAutoSized = null;
			drawGrid();
		}
		/// <summary>
		/// Without a picture nothing is written and any existing file is left untouched. Otherwise
		/// FileMode.Create truncates the file and each value is serialized as its own object in
		/// fixed order. Colors go out as three bytes, so alpha is not kept.
		/// </summary>
		private void GridMethodProject_Save(string strFilename)
		{
			if (_bmpSource == null) return;
			FileStream file = new FileStream(strFilename, FileMode.Create);
			formatter.Serialize(file, _bmpSource);
			formatter.Serialize(file, clrBackcolor.R);
			formatter.Serialize(file, clrBackcolor.G);
			formatter.Serialize(file, clrBackcolor.B);
			formatter.Serialize(file, (int)nudGridWidth.Value);
			formatter.Serialize(file, (int)nudGridHeight.Value);
			formatter.Serialize(file, (byte)eGridStyle);
			formatter.Serialize(file, clrGridColor.R);
			formatter.Serialize(file, clrGridColor.G);
			formatter.Serialize(file, clrGridColor.B);
			formatter.Serialize(file, txtRatio_X.Value);
			formatter.Serialize(file, txtRatio_Y.Value);
			formatter.Serialize(file, this.RulerMeasureFromEdge);
			formatter.Serialize(file, this.QuadrantInfo_IsDrawn);
			formatter.Serialize(file, chkAutoSize.Checked);
			// Canvas size comes from the static szCanvas; Load restores it into the canvas text
			// boxes.
			formatter.Serialize(file, Canvas_Width);
			formatter.Serialize(file, Canvas_Height);
			formatter.Serialize(file, Metric);
			formatter.Serialize(file, DrawRuler);
			formatter.Serialize(file, ToolTip_Enable);
			formatter.Serialize(file, dblZoom);
			formatter.Serialize(file, ptFocus.X);
			formatter.Serialize(file, ptFocus.Y);
			// Uses the state FormGridMethod_LocationChanged last recorded while the window was not
			// minimized.
			switch (frmWindowState)
			{
				case System.Windows.Forms.FormWindowState.Normal:
					formatter.Serialize(file, (byte)0);
					break;
				case System.Windows.Forms.FormWindowState.Minimized:
					formatter.Serialize(file, (byte)1);
					break;
				case System.Windows.Forms.FormWindowState.Maximized:
					formatter.Serialize(file, (byte)2);
					break;
			}
			formatter.Serialize(file, ptLocation.X);
			formatter.Serialize(file, ptLocation.Y);
			formatter.Serialize(file, szForm.Width);
			formatter.Serialize(file, szForm.Height);
			file.Close();
		}
		/// <summary>
		/// Disposing the form raises FormGridMethod_Disposed, so Quit also writes the auto-save
		/// project.
		/// </summary>
		private void mnuFileQuit_click(object sender, EventArgs e)
		{
			this.Dispose();
		}
		private string OFD_GUI_Filename { get { return Directory + "\\FileDialog_EaselfdGUI.fdGUI"; } }
		/// <summary>
		/// The image is opened in a using block and copied into a new Bitmap, which releases the
		/// file. A failed load shows the error picture. The padded copy is cleared first so
		/// bmpSource rebuilds from the new picture.
		/// </summary>
		private void LbtnImage_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "Images | *.jpg; *.gif; *.bmp; *.png; *.jpeg";
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				_bmpAutoSized = null;
				if (_bmpSource != null) _bmpSource.Dispose();
				try { using (Image img = Image.FromFile(dlg.FileName)) _bmpSource = new Bitmap(img); }
				catch (System.Exception) { _bmpSource = Resources.Error_Loading_Grid_Method; }
				picViewer.lstRegions[0].bmpSource = new Bitmap(bmpSource);
				drawGrid();
			}
		}
		private void LbtnGridColor_Click(object sender, System.EventArgs e)
		{
			ColorDialog dlg = new ColorDialog();
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				lbtnGridColor.BackColor = clrGridColor = dlg.Color;
				// Each channel is shifted by half its range for a contrasting text color. Example:
				// (10, 200, 128) becomes (138, 72, 0), since 128 + 128 = 256 wraps to 0.
				int R = (lbtnGridColor.BackColor.R + 128) % 256;
				int G = (lbtnGridColor.BackColor.G + 128) % 256;
				int B = (lbtnGridColor.BackColor.B + 128) % 256;
				lbtnGridColor.ForeColor = Color.FromArgb(R, G, B);
				drawGrid();
			}
		}
		private void LbtnBackColor_Click(object sender, System.EventArgs e)
		{
			ColorDialog dlg = new ColorDialog();
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				lbtnBackColor.BackColor = clrBackcolor = dlg.Color;
				int R = (lbtnBackColor.BackColor.R + 128) % 256;
				int G = (lbtnBackColor.BackColor.G + 128) % 256;
				int B = (lbtnBackColor.BackColor.B + 128) % 256;
				lbtnBackColor.ForeColor = Color.FromArgb(R, G, B);
				// The back color fills the padding, so the padded bitmap is rebuilt before the
				// redraw.
				bmpAutoSized_Set();
				drawGrid();
			}
		}

		/// <summary>
		/// Centres the label near the bottom, records the size unless minimized, and re-runs
		/// placeObjects, which moves picAbout to the new right edge.
		/// </summary>
		private void FormGridMethod_SizeChanged(object sender, System.EventArgs e)
		{
			lblOutput.BringToFront();
			lblOutput.Location = new Point((this.Width - lblOutput.Width) / 2, this.Height - lblOutput.Height - 45);
			if (this.WindowState != FormWindowState.Minimized) szForm = new Size(this.Width, this.Height);
			placeObjects();
		}

		private void FormGridMethod_LocationChanged(object sender, System.EventArgs e)
		{
			if (this.WindowState == FormWindowState.Minimized) return;
			ptLocation = new Point(this.Left, this.Top);
			frmWindowState = this.WindowState;
		}

		/// <summary>
		/// Empty text when there is no picture. From-edge mode multiplies the mouse pixel by the
		/// ratio. Within-cell mode first subtracts the cell size until the position fits one cell.
		/// Example: X = 250 with cell width 101 leaves 48. Non-metric within-cell scales 48/101 by
		/// canvas width 20 over 4 columns, giving about 2.38, then divides by 12 before
		/// classMath3.FeetDecimalToFraction.
		/// </summary>
		private string RulerText
		{
			get
			{
				if (bmpSource == null) return "";
				if (RulerMeasureFromEdge)
				{
					if (Metric)
					{
						double dblX = (double)picViewer.lstRegions[0].ptMousePosition.X * Ratio_X;
						double dblY = (double)picViewer.lstRegions[0].ptMousePosition.Y * Ratio_Y;
						// The ".0" format keeps one decimal and drops the leading zero below one,
						// so 0.5 prints as ".5".
						return "(" + dblX.ToString(".0") + ", " + dblY.ToString(".0") + ")";
					}
					else//use fractions of inches
					{
						float fltX = (float)(picViewer.lstRegions[0].ptMousePosition.X * Ratio_X);
						float fltY = (float)(picViewer.lstRegions[0].ptMousePosition.Y * Ratio_Y);
						string strX = classMath3.FeetDecimalToFraction(fltX / 12.0f);
						string strY = classMath3.FeetDecimalToFraction(fltY / 12.0f);
						return "(" + strX + ", " + strY + ")";
					}
				}
				else
				{
					double dblX = (double)picViewer.lstRegions[0].ptMousePosition.X;
					double dblGridWidth = GridWidth;
					while (dblX > dblGridWidth) dblX -= dblGridWidth;
					double dblY = (double)picViewer.lstRegions[0].ptMousePosition.Y;
					double dblGridHeight = this.GridHeight;
					while (dblY > dblGridHeight) dblY -= dblGridHeight;
					if (Metric)
					{
						return "(" + (dblX * Ratio_X).ToString(".0") + ", " + (dblY * Ratio_Y).ToString(".0") + ")";
					}
					else
					{
						string strX = classMath3.FeetDecimalToFraction((float)(dblX / dblGridWidth * (double)txtCanvas_Width.Value / (double)nudGridWidth.Value / 12.0f));
						string strY = classMath3.FeetDecimalToFraction((float)(dblY / dblGridHeight * (double)txtCanvas_Height.Value / (double)nudGridHeight.Value / 12.0f));
						return "(" + strX + ", " + strY + ")";
					}
				}
			}
		}
		/// <summary>
		/// Column and row of the cell under the mouse, found by repeated subtraction. The
		/// comparison is strict, so a point exactly on a boundary counts in the lower cell. X = 250
		/// with width 101 gives column 2. Needs a non-null bmpSource because GridWidth reads it.
		/// </summary>
		private Point QuadrantMouseOver()
		{
			Point ptRet = new Point();
			ptRet.X = ptRet.Y = 0;
			double dblX = (double)picViewer.lstRegions[0].ptMousePosition.X;
			double dblGridWidth = GridWidth;
			while (dblX > dblGridWidth)
			{
				dblX -= dblGridWidth;
				ptRet.X++;
			}
			double dblY = (double)picViewer.lstRegions[0].ptMousePosition.Y;
			double dblGridHeight = GridHeight;
			while (dblY > dblGridHeight)
			{
				dblY -= dblGridHeight;
				ptRet.Y++;
			}
			return ptRet;
		}
		private void PicViewer_MouseEnter(object sender, EventArgs e)
		{
			lblOutput.Show();
		}
		/// <summary>
		/// Leaving the viewer hides the label and ends the wheel redirection that a middle-button
		/// press starts.
		/// </summary>
		private void PicViewer_MouseLeave(object sender, EventArgs e)
		{
			picViewer.IgnoreMouseWheel = false;
			lblOutput.Hide();
		}
		private void PicViewer_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.bolGrab = false;
			picViewer.IgnoreMouseWheel = false;
		}
		/// <summary>
		/// A middle press starts panning and sends the wheel to label rotation. A left click
		/// recentres the view on the centre of the clicked cell, unless the menu is open or no
		/// picture is loaded. Column 2 with cell width 101 gives x = 2.5 × 101 = 252.
		/// </summary>
		private void PicViewer_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Middle)
			{
				picViewer.IgnoreMouseWheel = true;
				ptGrab = new Point(ptMouseScreen.X, ptMouseScreen.Y);
				bolGrab = true;
			}

			if (bolMenuVisible || e.Button != MouseButtons.Left) return;
			if (bmpSource == null) return;

			Point ptQuadrant = QuadrantMouseOver();
			Point ptQuadrantCenter = new Point(
				(int)((ptQuadrant.X + 0.5) * GridWidth),
				(int)((ptQuadrant.Y + 0.5) * GridHeight));
			// The ruler follows the cell under the mouse, so it is repainted before the view
			// moves.
			if (DrawRuler) drawGrid();
			picViewer.lstRegions[0].ptFocus = ptQuadrantCenter;
			picViewer.lstRegions[0].Refreshed = false;
			picViewer.Display();
		}
		/// <summary>
		/// While panning, the screen delta is scaled by zoom and added to the focus. ptGrab is then
		/// reset, so each move applies only the new delta. Otherwise the label text and position
		/// are refreshed.
		/// </summary>
		private void PicViewer_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ptMouseScreen = new Point(e.X, e.Y);
			if (bolGrab)
			{
				Point ptDelta = new Point(
					(int)((double)(ptGrab.X - ptMouseScreen.X) * picViewer.lstRegions[0].Zoom),
					(int)((double)(ptGrab.Y - ptMouseScreen.Y) * picViewer.lstRegions[0].Zoom)
				);
				picViewer.lstRegions[0].ptFocus = classMath3.AddTwoPoints(picViewer.lstRegions[0].ptFocus, ptDelta);
				picViewer.lstRegions[0].Refreshed = false;
				picViewer.Display();
				ptGrab = new Point(e.X, e.Y);
			}
			else
			{
				lblOutput.Text = RulerText;
				placeLabel();
			}
		}
		/// <summary>
		/// Copies the viewer's zoom and focus so Save writes current values. While the middle
		/// button is held, the wheel cycles the label quadrant instead.
		/// </summary>
		private void PicViewer_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ptFocus = picViewer.lstRegions[0].ptFocus;
			dblZoom = picViewer.lstRegions[0].Zoom;
			if (picViewer.IgnoreMouseWheel)
			{
				if (e.Delta > 0) lblShift_RotateLeft();
				else lblShift_RotateRight();
				placeLabel();
			}
		}

		/// <summary>
		/// Case 0 is below-left, 1 above-left, 2 above-right, and anything else below-right of the
		/// cursor; screen Y grows downward.
		/// </summary>
		private Point ptLblShifted
		{
			get
			{
				switch (_intLblShift)
				{
					case 0: return new Point(ptMouseScreen.X - intGap - lblOutput.Width, ptMouseScreen.Y + intGap);
					case 1: return new Point(ptMouseScreen.X - intGap - lblOutput.Width, ptMouseScreen.Y - intGap - lblOutput.Height);
					case 2: return new Point(ptMouseScreen.X + intGap, ptMouseScreen.Y - intGap - lblOutput.Height);
					default: return new Point(ptMouseScreen.X + intGap, ptMouseScreen.Y + intGap);
				}
			}
		}
		private void lblShift_RotateRight()
		{
			_intLblShift = (_intLblShift + 1) % 4;
		}
		/// <summary>
		/// Adding 3 modulo 4 steps back by one without a negative result: 0 becomes 3.
		/// </summary>
		private void lblShift_RotateLeft()
		{
			_intLblShift = (_intLblShift + 3) % 4;
		}
		/// <summary>
		/// Tries at most four quadrants, rotating until the label lies inside the viewer. Four
		/// rotations return to the starting quadrant, so if none fits the label stays where it
		/// began. The chosen quadrant persists and becomes the first try next time.
		/// </summary>
		private void placeLabel()
		{
			Rectangle rc = new Rectangle(ptLblShifted, lblOutput.Size);
			int i = 0;
			while (i < 4 && (rc.Right > picViewer.Width || rc.Bottom > picViewer.Height || rc.Top < 0 || rc.Left < 0))
			{
				lblShift_RotateRight();
				rc = new Rectangle(ptLblShifted, lblOutput.Size);
				i++;
			}
			lblOutput.Location = rc.Location;
		}
		public double Ratio_X { get { return dblRatio_X; } set { dblRatio_X = value; } }
		public double Ratio_Y { get { return dblRatio_Y; } set { dblRatio_Y = value; } }
		private void event_Ratio_X_changed(object sender, EventArgs e)
		{
			this.placeObjects();
		}
		private void event_Ratio_Y_changed(object sender, EventArgs e)
		{
			this.placeObjects();
		}
		private void event_Grid_Changed(Object sender, EventArgs e)
		{
			drawGrid();
		}
		private bool DrawRuler { get { return _bolDrawRuler; } set { _bolDrawRuler = value; } }
		public enuGridStyle eGridStyle
		{
			get { return _eGridStyle; }
			set
			{
				if (_eGridStyle != value)
				{
					_eGridStyle = value;
					drawGrid();
				}
			}
		}
		/// <summary>
		/// Cell size in pixels of bmpSource plus one. Example: width 400 with 4 columns gives 101.
		/// Both properties throw when no picture is loaded, so callers check bmpSource first.
		/// </summary>
		private double GridHeight { get { return (double)this.bmpSource.Height / (double)nudGridHeight.Value + 1.0; } }
		private double GridWidth { get { return (double)this.bmpSource.Width / (double)nudGridWidth.Value + 1.0; } }
		private Point GridCorner(Point ptGrid)
		{
			return GridCorner(ptGrid.X, ptGrid.Y);
		}
		/// <summary>
		/// Top-left pixel of a cell, truncated to int. With cells of 101 by 51, cell (2, 1) starts
		/// at (202, 51).
		/// </summary>
		private Point GridCorner(int intX, int intY)
		{
			return new Point((int)(GridWidth * intX), (int)(GridHeight * intY));
		}
		/// <summary>
		/// Writes "(col, row)" five pixels inside the top-left corner of every cell, in the grid
		/// color. At the 100 by 100 maximum that is 10,000 strings.
		/// </summary>
		private void drawQuadrantInfo(ref Graphics g)
		{
			if (this.bmpSource == null || !QuadrantInfo_IsDrawn) return;
			SolidBrush brGrid = new SolidBrush(lbtnGridColor.BackColor);
			Font ft = new Font("ms sans-serif", 10.0f);
			int intShift = 5;
			for (int intX = 0; intX < nudGridWidth.Value; intX++)
			{
				for (int intY = 0; intY < nudGridHeight.Value; intY++)
				{
					Point ptGrid = GridCorner(intX, intY);
					Point ptText = new Point(ptGrid.X + intShift, ptGrid.Y + intShift);
					string colRow = "(" + intX.ToString() + ", " + intY.ToString() + ")";
					g.DrawString(colRow, ft, brGrid, new PointF(ptText.X, ptText.Y));
				}
			}
			brGrid.Dispose();
			ft.Dispose();
		}
		/// <summary>
		/// Ticks along the edges of the cell under the mouse; ptBox is its opposite corner. Only
		/// metric mode draws ticks. Tick count is (canvas width / columns + 1) / 10: a canvas of
		/// 100 with 4 columns gives 2.6, so i runs 0 to 2, with ticks GridWidth/2.6 apart.
		/// </summary>
		private void drawRuler(ref Graphics g)
		{
			if (this.bmpSource == null || !DrawRuler) return;
			Pen pen = new Pen(lbtnGridColor.BackColor, 1.0f);
			int intTick_Width = 5;
			int intTic_Height = 15;
			Point ptQuadrant = this.QuadrantMouseOver();
			Point ptGrid = GridCorner(ptQuadrant.X, ptQuadrant.Y);
			Point ptBox = new Point(ptGrid.X + (int)GridWidth, ptGrid.Y + (int)GridHeight);
			// When the far corner passes the bitmap edge, it is pulled two pixels inside so the
			// bottom or right ticks stay visible.
			if (ptBox.X > bmpSource.Width) ptBox.X = bmpSource.Width - 2;
			if (ptBox.Y > bmpSource.Height) ptBox.Y = bmpSource.Height - 2;
			if (this.bolMetric)
			{
				Font ft = new Font("ms sans-serif", 10.0f);
				SolidBrush brush = new SolidBrush(lbtnGridColor.BackColor);
				double dblCanvas_Width_Chunk = ((double)szCanvas.Width / (double)nudGridWidth.Value + 1.0) / 10.0;
				int intTick_Width_2 = intTick_Width / 2;
				int intTic_Height_2 = intTic_Height / 2;
				for (int i = 0; i < dblCanvas_Width_Chunk; i++)
				{
					int intTemp = ptGrid.X + (int)((double)i * GridWidth / dblCanvas_Width_Chunk);
					// Every fifth tick, starting at 0, uses the longer 15 pixel length (±7 after
					// integer halving, against ±2 for short ticks) and carries its index as a
					// label.
					bool bolDraw = (i % 5) == 0;
					Point pt1 = new Point(intTemp, bolDraw ? ptGrid.Y - intTic_Height_2 : ptGrid.Y - intTick_Width_2);
					Point pt2 = new Point(intTemp, bolDraw ? ptGrid.Y + intTic_Height_2 : ptGrid.Y + intTick_Width_2);
					g.DrawLine(pen, pt1, pt2);
					Point pt3 = new Point(intTemp, bolDraw ? ptBox.Y - intTic_Height_2 : ptBox.Y - intTick_Width_2);
					Point pt4 = new Point(intTemp, bolDraw ? ptBox.Y + intTic_Height_2 : ptBox.Y + intTick_Width_2);
					g.DrawLine(pen, pt3, pt4);
					if (bolDraw)
					{
						string str = i.ToString();
						Size sz = TextRenderer.MeasureText(str, ft);
						// The label is centred on the tick, 1.1 text heights above the cell's top
						// edge, and repeated the same distance below the bottom edge.
						Point pt5 = new Point((int)(intTemp - sz.Width / 2.0), (int)(ptGrid.Y - sz.Height * 1.1));
						g.DrawString(str, ft, brush, pt5);
						Point pt6 = new Point(pt5.X, (int)(ptGrid.Y + GridHeight + sz.Height * 1.1));
						g.DrawString(str, ft, brush, pt6);
					}
				}
				double dblCanvas_Height_Chunk = ((double)szCanvas.Height / (double)nudGridHeight.Value + 1.0) / 10.0;
				for (int i = 0; i < dblCanvas_Height_Chunk; i++)
				{
					int intTemp = ptGrid.Y + (int)((double)i * GridHeight / dblCanvas_Height_Chunk);
					bool bolDraw = (i % 5) == 0;
					Point pt1 = new Point(bolDraw ? ptGrid.X - intTic_Height_2 : ptGrid.X - intTick_Width_2, intTemp);
					Point pt2 = new Point(bolDraw ? ptGrid.X + intTic_Height_2 : ptGrid.X + intTick_Width_2, intTemp);
					g.DrawLine(pen, pt1, pt2);
					Point pt3 = new Point(bolDraw ? ptBox.X - intTic_Height_2 : ptBox.X - intTick_Width_2, intTemp);
					Point pt4 = new Point(bolDraw ? ptBox.X + intTic_Height_2 : ptBox.X + intTick_Width_2, intTemp);
					g.DrawLine(pen, pt3, pt4);
					if (bolDraw)
					{
						string str = i.ToString();
						Size sz = TextRenderer.MeasureText(str, ft);
						// Row labels sit 1.1 text widths left of the left edge and right of the
						// right edge, centred on the tick.
						Point pt5 = new Point((int)(ptGrid.X - sz.Width * 1.1), (int)(intTemp - sz.Height / 2.0));
						g.DrawString(str, ft, brush, pt5);
						Point pt6 = new Point((int)(ptBox.X + sz.Width * 1.1), (int)(intTemp - sz.Height / 2.0));
						g.DrawString(str, ft, brush, pt6);
					}
				}
				ft.Dispose();
				brush.Dispose();
			}
			pen.Dispose();
		}
		/// <summary>
		/// Every setting change ends here. A fresh copy of bmpSource replaces the viewer bitmap, so
		/// earlier overlays disappear. Grid, ruler and cell labels are painted in that order,
		/// leaving labels on top. The region is then marked stale and displayed.
		/// </summary>
		private void drawGrid()
		{
			if (bmpSource == null) return;
			// CanvasSize_Test runs only while bolCanvasSize_Changed is set, and clears it.
			if (bolCanvasSize_Changed) CanvasSize_Test();
			picViewer.lstRegions[0].bmpSource = new Bitmap(bmpSource);
			Pen pn = new Pen(lbtnGridColor.BackColor);
			int intTick = 10;
			Graphics g = Graphics.FromImage(picViewer.lstRegions[0].bmpSource);
			switch (eGridStyle)
			{
				// Crosses with 10 pixel arms only at interior intersections, indexes 1 to n-1, so
				// the outer frame gets no marks.
				case enuGridStyle.corners:
					for (int intX = 1; intX < nudGridWidth.Value; intX++)
					{
						for (int intY = 1; intY < nudGridHeight.Value; intY++)
						{
							Point pt = GridCorner(intX, intY);
							g.DrawLine(pn, new Point(pt.X - intTick, pt.Y), new Point(pt.X + intTick, pt.Y));
							g.DrawLine(pn, new Point(pt.X, pt.Y - intTick), new Point(pt.X, pt.Y + intTick));
						}
					}
					break;
				case enuGridStyle.dash:
				case enuGridStyle.dot:
				case enuGridStyle.dashDot:
				case enuGridStyle.dashDotDot:
				case enuGridStyle.full:
					// The table is built on first use; none, corners and full all map to Solid.
					if (dashStyle == null)
					{
						dashStyle = new System.Drawing.Drawing2D.DashStyle[(int)enuGridStyle._num];
						dashStyle[(int)enuGridStyle.none] = dashStyle[(int)enuGridStyle.full] = dashStyle[(int)enuGridStyle.corners] = System.Drawing.Drawing2D.DashStyle.Solid;
						dashStyle[(int)enuGridStyle.dash] = System.Drawing.Drawing2D.DashStyle.Dash;
						dashStyle[(int)enuGridStyle.dashDot] = System.Drawing.Drawing2D.DashStyle.DashDot;
						dashStyle[(int)enuGridStyle.dashDotDot] = System.Drawing.Drawing2D.DashStyle.DashDotDot;
						dashStyle[(int)enuGridStyle.dot] = System.Drawing.Drawing2D.DashStyle.Dot;
					}
					pn.DashStyle = dashStyle[(int)eGridStyle];

					// Lines are drawn only at interior boundaries and run the full height or width
					// of the picture.
					for (int intX = 1; intX < nudGridWidth.Value; intX++)
					{
						int intTemp = (int)(intX * GridWidth);
						g.DrawLine(pn, new Point(intTemp, 0), new Point(intTemp, bmpSource.Height));
					}
					for (int intY = 1; intY < nudGridHeight.Value; intY++)
					{
						int intTemp = (int)(intY * GridHeight);
						g.DrawLine(pn, new Point(0, intTemp), new Point(bmpSource.Width, intTemp));
					}
					break;
				case enuGridStyle.none:
					break;
			}
			if (DrawRuler)
			{
				drawRuler(ref g);
			}
			drawQuadrantInfo(ref g);
			g.Dispose();
			pn.Dispose();
			picViewer.lstRegions[0].Refreshed = false;
			picViewer.Display();
		}
		#endregion
		#region load/save
		/// <summary>
		/// Resolves a type by its full name alone, ignoring the assembly name, and only for Bitmap,
		/// byte, int, double and bool. Any other type throws, which sends GridMethodProject_Load
		/// into its catch, so a new saved field of another type must be added here.
		/// </summary>
		private sealed class ProjectFileBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName == typeof(Bitmap).FullName) return typeof(Bitmap);
				if (typeName == typeof(byte).FullName) return typeof(byte);
				if (typeName == typeof(int).FullName) return typeof(int);
				if (typeName == typeof(double).FullName) return typeof(double);
				if (typeName == typeof(bool).FullName) return typeof(bool);
				throw new SerializationException("Unexpected type in project file: " + typeName);
			}
		}
		/// <summary>
		/// Auto-save path: Directory followed by the separator and file name; it is written on
		/// dispose and read on first activation.
		/// </summary>
		private string Filename { get { return Directory + strFilename; } }
		/// <summary>
		/// Returns the current directory, unless it ends in \BIN\DEBUG; the comparison uses an
		/// upper-case copy, so letter case does not matter. In that case it returns the folder two
		/// levels up, keeping the original case: C:\proj\bin\Debug becomes C:\proj. With too few
		/// separators it falls back to the current directory.
		/// </summary>
		private string Directory
		{
			get
			{
				string dir = System.IO.Directory.GetCurrentDirectory().ToUpper();
				string bin_debug = "\\BIN\\DEBUG";
				if (dir.Length < bin_debug.Length || String.Compare(dir.Substring(dir.Length - bin_debug.Length), bin_debug) != 0) return System.IO.Directory.GetCurrentDirectory();
				dir = System.IO.Directory.GetCurrentDirectory();
				int i = dir.LastIndexOf('\\');
				if (i > 0)
				{
					dir = dir.Substring(0, i);
					i = dir.LastIndexOf('\\');
					if (i > 0)
					{
						dir = dir.Substring(0, i);
						return dir;
					}
				}
				return System.IO.Directory.GetCurrentDirectory();
			}
		}
		private void FormGridMethod_Disposed(object sender, EventArgs e)
		{
			GridMethodProject_Save(this.Filename);
		}
		/// <summary>
		/// Activated fires every time the form gains focus, so bolActivated limits this to the
		/// first time. While a centred splash form shows, controls are laid out, the auto-save is
		/// loaded and the menu built, so its check marks match the loaded flags. The splash is then
		/// disposed and the form shown.
		/// </summary>
		private void FormGridMethod_Activated(object sender, EventArgs e)
		{
			if (bolActivated) return;
			bolActivated = true;
			this.Hide();
			frmFlash = new formFlash();
			frmFlash.Show();
			frmFlash.Left = (Screen.PrimaryScreen.WorkingArea.Width - frmFlash.Width) / 2;
			frmFlash.Top = (Screen.PrimaryScreen.WorkingArea.Height - frmFlash.Height) / 2;
			placeObjects();
			GridMethodProject_Load(this.Filename);
			cMnu_Build();
			frmFlash.Hide();
			frmFlash.Dispose();
			frmFlash = null;
			this.Show();
		}

		#endregion
		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		/// <summary>
		/// Stacks controls down from a 15 pixel margin with 3 pixel gaps, each placed from the
		/// previous control's Right or Bottom, so the AutoSize labels must be sized first. The
		/// group box is then sized to enclose the last text box, and picAbout is pinned to the
		/// top-right.
		/// </summary>
		private void placeObjects()
		{
			int intMargin = 15;
			int intSpacing = 3;

			lbtnImage.Location = new Point(intMargin, intMargin);
			lbtnGridColor.Location = new Point(lbtnImage.Left, lbtnImage.Bottom + intSpacing);
			lbtnBackColor.Location = new Point(intMargin, lbtnGridColor.Bottom + intSpacing);
			lblGridSize.Location = new Point(lbtnImage.Left, lbtnBackColor.Bottom + intSpacing);
			nudGridWidth.Location = new Point(lblGridSize.Right + intSpacing, lblGridSize.Top);
			nudGridHeight.Location = new Point(nudGridWidth.Right + intSpacing, lblGridSize.Top);

			lblRatio_X.Location = new Point(lblGridSize.Left, nudGridHeight.Bottom + intSpacing);
			txtRatio_X.Location = new Point(lblRatio_X.Right + intSpacing, lblRatio_X.Top);
			lblRatio_Y.Location = new Point(lblGridSize.Left, txtRatio_X.Bottom + intSpacing);
			txtRatio_Y.Location = new Point(lblRatio_Y.Right + intSpacing, lblRatio_Y.Top);

			chkAutoSize.Location = new Point(lblGridSize.Left, txtRatio_Y.Bottom + intSpacing);
			lblCanvas_Width.Location = new Point(lblGridSize.Left, chkAutoSize.Bottom + intSpacing);
			txtCanvas_Width.Location = new Point(lblCanvas_Width.Right + intSpacing, lblCanvas_Width.Top);
			lblCanvas_Height.Location = new Point(lblGridSize.Left, txtCanvas_Width.Bottom + intSpacing);
			txtCanvas_Height.Location = new Point(lblCanvas_Height.Right + intSpacing, lblCanvas_Height.Top);

			grbControls.Width = txtCanvas_Height.Right + intMargin;
			grbControls.Height = txtCanvas_Height.Bottom + intSpacing + intMargin;
			picAbout.Location = new Point(this.Width - 15 - picAbout.Width, grbControls.Top);
			picAbout.BringToFront();
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formGridMethod));
			this.SuspendLayout();
			// 
			// formGridMethod
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(800, 450);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "formGridMethod";
			this.Text = "Grid Method";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
