/*
 * Shows a scrollable, zoomable preview of a GridPrintDocument one page at a time, and lets the
 * user change margins, orientation, fit-to-pages and printer before printing. Every setting change
 * goes through GeneratePreview. GeneratePreview prints the document, reads back its preview pages
 * and assigns them to previewPages. That setter resets to page one, and ShowCurrentPage then draws
 * the page onto a white bitmap sized to fit the panel. nudPage and nudZoom drive the picture box,
 * and m_FlagLoad and a null Image keep their change handlers from acting while values are set in
 * code.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace GridPrintPreviewLib
{
	/// <summary>
	/// The printDocument property must be set before GeneratePreview or any toolbar action runs,
	/// since each of them uses m_PrintDocument directly.
	/// </summary>
	public class GLPrintPreviewControl : System.Windows.Forms.UserControl
	{
        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Document being previewed and printed; it is set only through printDocument, which
        /// ignores null.
        /// </summary>
        private GridPrintDocument m_PrintDocument = null;
        private System.Windows.Forms.NumericUpDown nudPage;
        /// <summary>
        /// Pages from the last preview run; m_Currentpage indexes into it zero-based, while nudPage
        /// shows the same page one-based.
        /// </summary>
        private System.Drawing.Printing.PreviewPageInfo[] m_PreviewPages = null;
        private int m_Currentpage = 0;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelRight;
        private System.Windows.Forms.NumericUpDown nudZoom;
        private System.Windows.Forms.Label lblZoom;
        private System.Windows.Forms.Label lblPage;
        private System.Windows.Forms.Panel pPreview;
        private System.Windows.Forms.PictureBox pbPreviewImage;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelLeft;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripDropDownButton pageSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem marginToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem orientationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem portraitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem landscapeToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton printToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton printSettingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fitSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectedPrinterToolStripMenuItem;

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GLPrintPreviewControl));
            this.nudPage = new System.Windows.Forms.NumericUpDown();
            this.flowLayoutPanelRight = new System.Windows.Forms.FlowLayoutPanel();
            this.lblPage = new System.Windows.Forms.Label();
            this.nudZoom = new System.Windows.Forms.NumericUpDown();
            this.lblZoom = new System.Windows.Forms.Label();
            this.pPreview = new System.Windows.Forms.Panel();
            this.pbPreviewImage = new System.Windows.Forms.PictureBox();
            this.flowLayoutPanelLeft = new System.Windows.Forms.FlowLayoutPanel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripButton();
            this.pageSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripDropDownButton();
            this.marginToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.orientationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.portraitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.landscapeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripButton();
            this.printSettingToolStripMenuItem = new System.Windows.Forms.ToolStripDropDownButton();
            this.fitSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectedPrinterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.nudPage)).BeginInit();
            this.flowLayoutPanelRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudZoom)).BeginInit();
            this.pPreview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbPreviewImage)).BeginInit();
            this.flowLayoutPanelLeft.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // nudPage
            // 
            this.nudPage.Location = new System.Drawing.Point(377, 3);
            this.nudPage.Name = "nudPage";
            this.nudPage.Size = new System.Drawing.Size(49, 20);
            this.nudPage.TabIndex = 0;
            this.nudPage.ValueChanged += new System.EventHandler(this.nudPage_ValueChanged);
            // 
            // flowLayoutPanelRight
            // 
            this.flowLayoutPanelRight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanelRight.Controls.Add(this.nudPage);
            this.flowLayoutPanelRight.Controls.Add(this.lblPage);
            this.flowLayoutPanelRight.Controls.Add(this.nudZoom);
            this.flowLayoutPanelRight.Controls.Add(this.lblZoom);
            this.flowLayoutPanelRight.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanelRight.Location = new System.Drawing.Point(101, 0);
            this.flowLayoutPanelRight.Name = "flowLayoutPanelRight";
            this.flowLayoutPanelRight.Size = new System.Drawing.Size(429, 25);
            this.flowLayoutPanelRight.TabIndex = 2;
            // 
            // lblPage
            // 
            this.lblPage.Location = new System.Drawing.Point(335, 0);
            this.lblPage.Name = "lblPage";
            this.lblPage.Size = new System.Drawing.Size(36, 23);
            this.lblPage.TabIndex = 3;
            this.lblPage.Text = "Page";
            this.lblPage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nudZoom
            // 
            this.nudZoom.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudZoom.Location = new System.Drawing.Point(280, 3);
            this.nudZoom.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.nudZoom.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudZoom.Name = "nudZoom";
            this.nudZoom.Size = new System.Drawing.Size(49, 20);
            this.nudZoom.TabIndex = 1;
            this.nudZoom.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudZoom.ValueChanged += new System.EventHandler(this.nudZoom_ValueChanged);
            // 
            // lblZoom
            // 
            this.lblZoom.Location = new System.Drawing.Point(238, 0);
            this.lblZoom.Name = "lblZoom";
            this.lblZoom.Size = new System.Drawing.Size(36, 23);
            this.lblZoom.TabIndex = 2;
            this.lblZoom.Text = "Zoom";
            this.lblZoom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pPreview
            // 
            this.pPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pPreview.AutoScroll = true;
            this.pPreview.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.pPreview.Controls.Add(this.pbPreviewImage);
            this.pPreview.Location = new System.Drawing.Point(0, 26);
            this.pPreview.Name = "pPreview";
            this.pPreview.Size = new System.Drawing.Size(533, 365);
            this.pPreview.TabIndex = 3;
            // 
            // pbPreviewImage
            // 
            this.pbPreviewImage.Location = new System.Drawing.Point(52, 6);
            this.pbPreviewImage.Name = "pbPreviewImage";
            this.pbPreviewImage.Size = new System.Drawing.Size(250, 339);
            this.pbPreviewImage.TabIndex = 2;
            this.pbPreviewImage.TabStop = false;
            // 
            // flowLayoutPanelLeft
            // 
            this.flowLayoutPanelLeft.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanelLeft.Controls.Add(this.toolStrip1);
            this.flowLayoutPanelLeft.Location = new System.Drawing.Point(4, 0);
            this.flowLayoutPanelLeft.Name = "flowLayoutPanelLeft";
            this.flowLayoutPanelLeft.Size = new System.Drawing.Size(266, 25);
            this.flowLayoutPanelLeft.TabIndex = 4;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printToolStripMenuItem,
            this.printSettingToolStripMenuItem,
            this.pageSettingsToolStripMenuItem,
            this.closeToolStripMenuItem});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(266, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.printToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("printToolStripMenuItem.Image")));
            this.printToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.Size = new System.Drawing.Size(33, 22);
            this.printToolStripMenuItem.Text = "Print";
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // pageSettingsToolStripMenuItem
            // 
            this.pageSettingsToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.pageSettingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.marginToolStripMenuItem,
            this.orientationToolStripMenuItem});
            this.pageSettingsToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("pageSettingsToolStripMenuItem.Image")));
            this.pageSettingsToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.pageSettingsToolStripMenuItem.Name = "pageSettingsToolStripMenuItem";
            this.pageSettingsToolStripMenuItem.Size = new System.Drawing.Size(86, 22);
            this.pageSettingsToolStripMenuItem.Text = "Page Settings";
            // 
            // marginToolStripMenuItem
            // 
            this.marginToolStripMenuItem.Name = "marginToolStripMenuItem";
            this.marginToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.marginToolStripMenuItem.Text = "Margin";
            this.marginToolStripMenuItem.Click += new System.EventHandler(this.marginToolStripMenuItem_Click);
            // 
            // orientationToolStripMenuItem
            // 
            this.orientationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.portraitToolStripMenuItem,
            this.landscapeToolStripMenuItem});
            this.orientationToolStripMenuItem.Name = "orientationToolStripMenuItem";
            this.orientationToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.orientationToolStripMenuItem.Text = "Orientation";
            // 
            // portraitToolStripMenuItem
            // 
            this.portraitToolStripMenuItem.Name = "portraitToolStripMenuItem";
            this.portraitToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.portraitToolStripMenuItem.Text = "Portrait";
            this.portraitToolStripMenuItem.Click += new System.EventHandler(this.portraitToolStripMenuItem_Click);
            // 
            // landscapeToolStripMenuItem
            // 
            this.landscapeToolStripMenuItem.Name = "landscapeToolStripMenuItem";
            this.landscapeToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.landscapeToolStripMenuItem.Text = "Landscape";
            this.landscapeToolStripMenuItem.Click += new System.EventHandler(this.landscapeToolStripMenuItem_Click);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.closeToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("closeToolStripMenuItem.Image")));
            this.closeToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(37, 22);
            this.closeToolStripMenuItem.Text = "Close";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // printSettingToolStripMenuItem
            // 
            this.printSettingToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.printSettingToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fitSettingsToolStripMenuItem,
            this.selectedPrinterToolStripMenuItem});
            this.printSettingToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("printSettingToolStripMenuItem.Image")));
            this.printSettingToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printSettingToolStripMenuItem.Name = "printSettingToolStripMenuItem";
            this.printSettingToolStripMenuItem.Size = new System.Drawing.Size(79, 22);
            this.printSettingToolStripMenuItem.Text = "Print Setting";
            // 
            // fitSettingsToolStripMenuItem
            // 
            this.fitSettingsToolStripMenuItem.Name = "fitSettingsToolStripMenuItem";
            this.fitSettingsToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.fitSettingsToolStripMenuItem.Text = "Fit Settings";
            this.fitSettingsToolStripMenuItem.Click += new System.EventHandler(this.fitSettingsToolStripMenuItem_Click);
            // 
            // selectedPrinterToolStripMenuItem
            // 
            this.selectedPrinterToolStripMenuItem.Name = "selectedPrinterToolStripMenuItem";
            this.selectedPrinterToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.selectedPrinterToolStripMenuItem.Text = "Selected Printer";
            // 
            // GLPrintPreviewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.flowLayoutPanelLeft);
            this.Controls.Add(this.pPreview);
            this.Controls.Add(this.flowLayoutPanelRight);
            this.Name = "GLPrintPreviewControl";
            this.Size = new System.Drawing.Size(533, 391);
            ((System.ComponentModel.ISupportInitialize)(this.nudPage)).EndInit();
            this.flowLayoutPanelRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudZoom)).EndInit();
            this.pPreview.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbPreviewImage)).EndInit();
            this.flowLayoutPanelLeft.ResumeLayout(false);
            this.flowLayoutPanelLeft.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// True while previewPages sets nudPage's range and value, so nudPage_ValueChanged does not
        /// redraw on each of those intermediate changes.
        /// </summary>
        private bool m_FlagLoad = false;
        /// <summary>
        /// Unit handed to the margin dialog for showing values; nothing else in this control reads
        /// it.
        /// </summary>
        private System.Drawing.Printing.PrinterUnit m_ShowUnit = System.Drawing.Printing.PrinterUnit.Display;

		/// <summary>
		/// Starts zoom at 100 while no image is shown, so nudZoom_ValueChanged returns early. It
		/// then lists every installed printer in the menu and checks the one that a fresh
		/// PrinterSettings names as the default.
		/// </summary>
		public GLPrintPreviewControl()
		{
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            nudZoom.Value = 100;
            string defaultPrinterName = new System.Drawing.Printing.PrinterSettings().PrinterName;
            foreach (string printName in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                System.Windows.Forms.ToolStripItem toolitem;
                // Items.Add on this drop-down creates a ToolStripMenuItem, which the cast below
                // and the other printer-menu loops rely on.
                toolitem=selectedPrinterToolStripMenuItem.DropDown.Items.Add(printName);
                toolitem.Click += new EventHandler(printerMenuItemClick);
                if (printName.Equals(defaultPrinterName))
                {
                    ((System.Windows.Forms.ToolStripMenuItem)toolitem).Checked=true;
                }

            }           
		}

        /// <summary>
        /// Keeps exactly one printer checked: every item is cleared, then the clicked one is
        /// checked, and printToolStripMenuItem_Click later reads that check.
        /// </summary>
        private void printerMenuItemClick(object sender, EventArgs e)
        {
            foreach (System.Windows.Forms.ToolStripItem item in selectedPrinterToolStripMenuItem.DropDown.Items)
            {
                ((System.Windows.Forms.ToolStripMenuItem)item).Checked = false;
            }
            ((System.Windows.Forms.ToolStripMenuItem)sender).Checked = true;
        }

        public System.Drawing.Printing.PrinterUnit ShowUnit
        {
            get { return m_ShowUnit; }
            set { m_ShowUnit = value; }
        }

		public GridPrintDocument printDocument
		{
			get { return m_PrintDocument; }
			// Null is ignored and the previous document is kept. Only the orientation menu checks
			// are synced to the document's landscape setting, and nothing is rendered until
			// GeneratePreview is called.
			set 
			{
                if (value == null)
                {
                    return;
                }
				m_PrintDocument = value;
                if (m_PrintDocument.DefaultPageSettings.Landscape)
                {
                    portraitToolStripMenuItem.Checked = false;
                    landscapeToolStripMenuItem.Checked = true;
                }
                else
                {
                    portraitToolStripMenuItem.Checked = true;
                    landscapeToolStripMenuItem.Checked = false;
                }
            }
		}

        /// <summary>
        /// Refits the current page to the new panel size, which also resets nudZoom to the fitted
        /// value; with no pages loaded it does nothing.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.ShowCurrentPage();

        }
        public PreviewPageInfo[] previewPages
        {
            get { return m_PreviewPages; }
            // Always returns to the first page. For a null or empty array, nudPage's range
            // collapses to 0..0 and the image already shown is left as it is.
            set
            {
                m_Currentpage = 0;
                m_PreviewPages = value;
                if (m_PreviewPages == null || m_PreviewPages.Length == 0)
                {
                    this.nudPage.Minimum = 0;
                    this.nudPage.Maximum = 0;
                }
                else
                {
                    // Setting Minimum and Value can raise ValueChanged; the flag stops the
                    // handler, so the page is drawn once, by the call below.
                    m_FlagLoad = true;
                    this.nudPage.Minimum = 1;
                    this.nudPage.Maximum = m_PreviewPages.Length;
                    this.nudPage.Value = 1;
                    m_FlagLoad = false;
                    this.ShowCurrentPage();

                    //修正Zoom
                    double rate1=(double)this.pbPreviewImage.Width/(double)m_PreviewPages[m_Currentpage].PhysicalSize.Width*100;
                    // Zoom is recomputed from the box ShowCurrentPage just sized: the smaller of
                    // its width and height ratios to the page, floored to nudZoom's minimum of 10.
                    // With a 533x365 panel and an 850x1100 page the box is 266x345, giving 31.29
                    // and 31.36, so 31. If this differs from the value already in nudZoom,
                    // nudZoom_ValueChanged resizes the box from it.
                    double rate2=(double)this.pbPreviewImage.Height/(double)m_PreviewPages[m_Currentpage].PhysicalSize.Height*100;
                    int  iRate=(int)Math.Min(rate1,rate2);
                    if (iRate < 10)
                    {
                        iRate = 10;
                    }
                    this.nudZoom.Value =  iRate;
                }
                
            }
        }
        /// <summary>
        /// Percent of the page bitmap's pixel size. A value outside nudZoom's 10 to 500 range
        /// throws, and setting it while a page is shown resizes the preview box.
        /// </summary>
        public int ZoomFactor
        {
            get
            {
                return (int)nudZoom.Value;
            }
            set
            { 
                 nudZoom.Value =  value;
            }
        }
        /// <summary>
        /// Renders every page by printing the document, then assigns the collected page infos to
        /// previewPages, which redraws page one. The wait cursor covers the whole run.
        /// </summary>
        public void GeneratePreview()
        {
            Cursor lastCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            m_PrintDocument.Print();
            this.previewPages = this.m_PrintDocument.GetPreviewPageInfo();
            this.Cursor = lastCursor;
        }
        
        /// <summary>
        /// Ignored while previewPages loads; otherwise it turns the one-based page number into the
        /// zero-based index that ShowCurrentPage reads.
        /// </summary>
        private void nudPage_ValueChanged(object sender, System.EventArgs e)
        {
            if (m_FlagLoad)
            {
                return;
            }
            m_Currentpage = (int)( this.nudPage.Value - 1);
            this.ShowCurrentPage();
        }

        /// <summary>
        /// Builds a new page-sized bitmap on each call and sizes and centres the box to fit, so any
        /// zoom the user chose is replaced by the fit value.
        /// </summary>
        private void ShowCurrentPage()
        {
            if (m_PreviewPages == null || m_PreviewPages.Length == 0)
            {
                return;
            }
            // The previous bitmap is disposed before a new one is made, since every redraw
            // allocates a fresh page-sized bitmap.
            if (this.pbPreviewImage.Image != null)
            {
                this.pbPreviewImage.Image.Dispose();
                this.pbPreviewImage.Image = null;
            }

            Bitmap bitmap = new Bitmap(m_PreviewPages[m_Currentpage].PhysicalSize.Width, m_PreviewPages[m_Currentpage].PhysicalSize.Height, m_PreviewPages[m_Currentpage].Image.PixelFormat);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // White is painted first so that areas the page image leaves undrawn show as
                // paper.
                g.FillRectangle(Brushes.White, 0, 0, bitmap.Width, bitmap.Height);
                g.DrawImage(m_PreviewPages[m_Currentpage].Image, 0, 0 , bitmap.Width, bitmap.Height);
            }

            double zoomFactorForFit = CalcZoomFactorForFit(bitmap);

            double width = bitmap.Width;
            double height = bitmap.Height;
            width *= zoomFactorForFit;
            height *= zoomFactorForFit;

            this.pbPreviewImage.Width = (int)(width);
            this.pbPreviewImage.Height = (int)(height);
            // Centres the box in the panel; a 266x345 box in a 533x365 panel gets Left 133 and Top
            // 10.
            this.pbPreviewImage.Left = (this.pPreview.Width - this.pbPreviewImage.Width) / 2;
            this.pbPreviewImage.Top = (this.pPreview.Height - this.pbPreviewImage.Height) / 2;
            this.pbPreviewImage.SizeMode = PictureBoxSizeMode.StretchImage;
            // The zoom box shows the fit, held to its minimum, so the next zoom step starts from
            // it. It is set while no image is shown, so the zoom handler leaves the box as sized.
            this.nudZoom.Value = Math.Max(10, (int)(zoomFactorForFit * 100));
            this.pbPreviewImage.Image = bitmap;
        }

        /// <summary>
        /// Returns the scale that fits the whole page inside the panel less 20 pixels each way,
        /// taking the smaller of the width and height ratios. For 513x345 available and an 850x1100
        /// page, 0.604 against 0.314 gives 0.314.
        /// </summary>
        private double CalcZoomFactorForFit(Bitmap bitmap)
        {
            double paperPreviewWidth = this.pPreview.Width - 20;
            double paperPreviewHeight = this.pPreview.Height - 20;

            double zoomFactorFitWidth = paperPreviewWidth / bitmap.Width;
            double zoomFactorFitHeight = paperPreviewHeight / bitmap.Height;
            return Math.Min(zoomFactorFitWidth, zoomFactorFitHeight);
        }

        /// <summary>
        /// Scales the box from the bitmap's pixel size by nudZoom's percent and keeps its top-left
        /// corner in place; the panel's AutoScroll lets larger pages scroll. At 150, an
        /// 850-pixel-wide page becomes 1275 wide.
        /// </summary>
        private void nudZoom_ValueChanged(object sender, System.EventArgs e)
        {
            if (this.pbPreviewImage.Image == null)
            {
                return;
            }
            double zoomFactor = (double)this.nudZoom.Value;
            
            this.pbPreviewImage.Width=(int)( this.pbPreviewImage.Image.Width * zoomFactor / 100);
            this.pbPreviewImage.Height = (int)(this.pbPreviewImage.Image.Height * zoomFactor / 100);
        }

        /// <summary>
        /// Hands the current margins, paper size, orientation and display unit to the dialog.
        /// Cancel leaves the document unchanged; any other result stores the edited margins and
        /// regenerates the preview.
        /// </summary>
        private void marginToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frmSettingMarginDialog frmDlg = new frmSettingMarginDialog())
            {
                frmDlg.Margins = m_PrintDocument.DefaultPageSettings.Margins;
                frmDlg.PageSettings = m_PrintDocument.DefaultPageSettings;
                frmDlg.ShowUnit = this.m_ShowUnit;
                DialogResult rtn = frmDlg.ShowDialog(this);
                if (rtn == DialogResult.Cancel)
                {
                    return;
                }
                m_PrintDocument.DefaultPageSettings.Margins = frmDlg.Margins;
                GeneratePreview();
            }
        }

        /// <summary>
        /// Both orientation handlers keep exactly one menu item checked and regenerate, so the
        /// preview matches the new paper orientation.
        /// </summary>
        private void portraitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            portraitToolStripMenuItem.Checked = true;
            landscapeToolStripMenuItem.Checked = false;
            m_PrintDocument.DefaultPageSettings.Landscape = false;
            GeneratePreview();
        }

        private void landscapeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            portraitToolStripMenuItem.Checked = false;
            landscapeToolStripMenuItem.Checked = true;
            m_PrintDocument.DefaultPageSettings.Landscape = true;
            GeneratePreview();
        }

        /// <summary>
        /// Setting PrintController to null lets PrintDocument fall back to its default controller.
        /// The name of the first checked printer becomes PrinterName, and with none checked the
        /// current printer setting is kept. The cast calls PrintDocument's own Print rather than
        /// any Print declared on GridPrintDocument.
        /// </summary>
        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_PrintDocument.PrintController = null;
            foreach (System.Windows.Forms.ToolStripItem item in selectedPrinterToolStripMenuItem.DropDown.Items)
            {
                if (((System.Windows.Forms.ToolStripMenuItem)item).Checked)
                {
                    m_PrintDocument.PrinterSettings.PrinterName = item.Text;
                    break;
                }
            }
            ((PrintDocument)m_PrintDocument).Print();
        }

        /// <summary>
        /// Closes the hosting form, so the control must sit on a form; ParentForm is null
        /// otherwise.
        /// </summary>
        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ParentForm.Close();
        }

        /// <summary>
        /// Seeds the dialog with the current fit counts, and with XPageCount and YPageCount as
        /// upper limits. On OK, FitToPages applies the chosen counts and the preview is
        /// regenerated.
        /// </summary>
        private void fitSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frmSettingFitDialog frmDlg=new frmSettingFitDialog())
            {
                frmDlg.SetPages(m_PrintDocument.FitToHorizontalPages,m_PrintDocument.FitToVerticalPages);
                frmDlg.SetMaxPages(m_PrintDocument.XPageCount,m_PrintDocument.YPageCount);
                DialogResult rtn = frmDlg.ShowDialog(this);                        
                if (rtn == DialogResult.Cancel)
                {
                    return;
                }
                m_PrintDocument.FitToPages(frmDlg.HorizontalPage,frmDlg.VerticalPage);

                GeneratePreview();
            }
        }



    }
}
