/*
 * Lets a user edit the four page margins in a chosen printer unit while the stored values stay in
 * Display units. The PageMargins, PageSize, Landscape and ShowUnit setters each store their value
 * and call ShowMargins. ShowMargins does nothing until both a page size and margins are set, so
 * the four may be set in any order. It converts both into ShowUnit and writes each margin into its
 * spin box, capped at the page width or height. Reading PageMargins converts the spin boxes back
 * to Display, so it returns the edited, capped margins and not the stored ones.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace GridPrintPreviewLib
{
    /// <summary>
    /// Edits the four page margins in ShowUnit. PageMargins and PageSize are in Display units, and
    /// each margin is held within the page in its orientation.
    /// </summary>
    public class GLMarginSettings : System.Windows.Forms.UserControl
    {
        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblTop;
        private System.Windows.Forms.NumericUpDown nudTop;
        private System.Windows.Forms.Label lblBottom;
        private System.Windows.Forms.NumericUpDown nudBottom;
        private System.Windows.Forms.Label lblLeft;
        private System.Windows.Forms.NumericUpDown nudLeft;
        private System.Windows.Forms.Label lblRight;
        private System.Windows.Forms.NumericUpDown nudRight;
        private System.Windows.Forms.Label lblUnit;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTop = new System.Windows.Forms.Label();
            this.nudTop = new System.Windows.Forms.NumericUpDown();
            this.lblBottom = new System.Windows.Forms.Label();
            this.nudBottom = new System.Windows.Forms.NumericUpDown();
            this.lblLeft = new System.Windows.Forms.Label();
            this.nudLeft = new System.Windows.Forms.NumericUpDown();
            this.lblRight = new System.Windows.Forms.Label();
            this.nudRight = new System.Windows.Forms.NumericUpDown();
            this.lblUnit = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRight)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTop
            // 
            this.lblTop.Location = new System.Drawing.Point(12, 12);
            this.lblTop.Name = "lblTop";
            this.lblTop.Size = new System.Drawing.Size(60, 20);
            this.lblTop.TabIndex = 0;
            this.lblTop.Text = "Top";
            this.lblTop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nudTop
            // 
            this.nudTop.Location = new System.Drawing.Point(80, 12);
            this.nudTop.Name = "nudTop";
            this.nudTop.Size = new System.Drawing.Size(80, 20);
            this.nudTop.TabIndex = 1;
            // 
            // lblBottom
            // 
            this.lblBottom.Location = new System.Drawing.Point(12, 42);
            this.lblBottom.Name = "lblBottom";
            this.lblBottom.Size = new System.Drawing.Size(60, 20);
            this.lblBottom.TabIndex = 2;
            this.lblBottom.Text = "Bottom";
            this.lblBottom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nudBottom
            // 
            this.nudBottom.Location = new System.Drawing.Point(80, 42);
            this.nudBottom.Name = "nudBottom";
            this.nudBottom.Size = new System.Drawing.Size(80, 20);
            this.nudBottom.TabIndex = 3;
            // 
            // lblLeft
            // 
            this.lblLeft.Location = new System.Drawing.Point(12, 72);
            this.lblLeft.Name = "lblLeft";
            this.lblLeft.Size = new System.Drawing.Size(60, 20);
            this.lblLeft.TabIndex = 4;
            this.lblLeft.Text = "Left";
            this.lblLeft.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nudLeft
            // 
            this.nudLeft.Location = new System.Drawing.Point(80, 72);
            this.nudLeft.Name = "nudLeft";
            this.nudLeft.Size = new System.Drawing.Size(80, 20);
            this.nudLeft.TabIndex = 5;
            // 
            // lblRight
            // 
            this.lblRight.Location = new System.Drawing.Point(12, 102);
            this.lblRight.Name = "lblRight";
            this.lblRight.Size = new System.Drawing.Size(60, 20);
            this.lblRight.TabIndex = 6;
            this.lblRight.Text = "Right";
            this.lblRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nudRight
            // 
            this.nudRight.Location = new System.Drawing.Point(80, 102);
            this.nudRight.Name = "nudRight";
            this.nudRight.Size = new System.Drawing.Size(80, 20);
            this.nudRight.TabIndex = 7;
            // 
            // lblUnit
            // 
            this.lblUnit.Location = new System.Drawing.Point(12, 132);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(240, 20);
            this.lblUnit.TabIndex = 8;
            this.lblUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // GLMarginSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTop);
            this.Controls.Add(this.nudTop);
            this.Controls.Add(this.lblBottom);
            this.Controls.Add(this.nudBottom);
            this.Controls.Add(this.lblLeft);
            this.Controls.Add(this.nudLeft);
            this.Controls.Add(this.lblRight);
            this.Controls.Add(this.nudRight);
            this.Controls.Add(this.lblUnit);
            this.Name = "GLMarginSettings";
            this.Size = new System.Drawing.Size(266, 164);
            ((System.ComponentModel.ISupportInitialize)(this.nudTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRight)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        // Indexed by PrinterUnit: Display, ThousandthsOfAnInch, HundredthsOfAMillimeter,
        // TenthsOfAMillimeter.
        private static readonly string[] m_UnitNames = { "1/100 inch", "1/1000 inch", "1/100 mm", "1/10 mm" };
        /// <summary>
        /// Null until PageMargins is set, and kept in Display units; only ShowMargins reads it.
        /// </summary>
        private Margins m_PageMargins = null;
        private PaperSize m_PageSize = null;
        private bool m_Landscape = false;
        private PrinterUnit m_ShowUnit = PrinterUnit.Display;

        public GLMarginSettings()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// The margins as edited, converted from ShowUnit to Display.
        /// </summary>
        public Margins PageMargins
        {
            get
            {
                // Margins takes left, right, top, bottom in that order. On A4 in landscape, in
                // hundredths of a millimetre, a bottom of 5000 shows capped as 21006 and reads
                // back here as 827, the turned page's height.
                Margins margins = new Margins((int)nudLeft.Value, (int)nudRight.Value, (int)nudTop.Value, (int)nudBottom.Value);
                return TransformHelper.Convert(margins, m_ShowUnit, PrinterUnit.Display);
            }
            set { m_PageMargins = value; ShowMargins(); }
        }

        public PaperSize PageSize
        {
            get { return m_PageSize; }
            set { m_PageSize = value; ShowMargins(); }
        }

        public bool Landscape
        {
            get { return m_Landscape; }
            set { m_Landscape = value; ShowMargins(); }
        }

        public PrinterUnit ShowUnit
        {
            get { return m_ShowUnit; }
            set { m_ShowUnit = value; ShowMargins(); }
        }

        /// <summary>
        /// Shows the margins in ShowUnit, each bounded by the page width or height, which landscape
        /// swaps.
        /// </summary>
        private void ShowMargins()
        {
            if (m_PageSize == null || m_PageMargins == null)
            {
                return;
            }
            PaperSize size = TransformHelper.Convert(m_PageSize, PrinterUnit.Display, m_ShowUnit);
            Margins margins = TransformHelper.Convert(m_PageMargins, PrinterUnit.Display, m_ShowUnit);
            int width = m_Landscape ? size.Height : size.Width;
            int height = m_Landscape ? size.Width : size.Height;
            ShowMargin(nudLeft, margins.Left, width);
            ShowMargin(nudRight, margins.Right, width);
            ShowMargin(nudTop, margins.Top, height);
            ShowMargin(nudBottom, margins.Bottom, height);
            // The names table is indexed by the enum's value, so ShowUnit has to be one of the
            // four PrinterUnit members.
            lblUnit.Text = "Unit: " + m_UnitNames[(int)m_ShowUnit];
        }

        private static void ShowMargin(NumericUpDown nud, int margin, int maximum)
        {
            // The maximum goes first because NumericUpDown throws when Value exceeds Maximum.
            // Math.Min then caps the margin: against a landscape height of 21006, a bottom of
            // 12700 stays 12700 and one of 30000 becomes 21006.
            nud.Maximum = maximum;
            nud.Value = Math.Min(margin, maximum);
        }
    }
}
