/*
 * Wraps a GLMarginSettings control in a dialog, so callers can pass in a page's paper size,
 * orientation and margins and read the edited margins back. Values crossing the dialog in either
 * direction go through TransformHelper.Convert. The caller sets Margins, PageSettings and ShowUnit
 * before ShowDialog, then reads Margins afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace GridPrintPreviewLib
{
    /// <summary>
    /// Dialog for editing page margins. Its inner control works in Display units, and so do the
    /// public properties, as PageSettings holds them.
    /// </summary>
    public class frmSettingMarginDialog : frmDialog
    {
        private GLMarginSettings glPageSettings1;
        private System.ComponentModel.IContainer components = null;

        public frmSettingMarginDialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Write-only: copies the paper size and orientation into the control so it can draw the
        /// page; margins must be set through Margins.
        /// </summary>
        public PageSettings PageSettings
        {
            set
            {
                glPageSettings1.PageSize = TransformHelper.Convert(value.PaperSize, PrinterUnit.Display, PrinterUnit.Display);
                glPageSettings1.Landscape = value.Landscape;
            }
        }

        /// <summary>
        /// Held only by the inner control; this dialog keeps no copy.
        /// </summary>
        public PrinterUnit ShowUnit
        {
            get { return glPageSettings1.ShowUnit; }
            set { glPageSettings1.ShowUnit = value; }
        }

        /// <summary>
        /// The getter converts the control's current margins, and the preview control reads it only
        /// when the dialog is not cancelled.
        /// </summary>
        public Margins Margins
        {
            get
            {
                return TransformHelper.Convert(glPageSettings1.PageMargins, PrinterUnit.Display, PrinterUnit.Display);
            }
            set 
            {
                glPageSettings1.PageMargins = TransformHelper.Convert(value, PrinterUnit.Display, PrinterUnit.Display);
            }
        }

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

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSettingMarginDialog));
            this.glPageSettings1 = new GridPrintPreviewLib.GLMarginSettings();
            this.SuspendLayout();

            this.glPageSettings1.Landscape = false;
            this.glPageSettings1.Location = new System.Drawing.Point(0, 0);
            this.glPageSettings1.Name = "glPageSettings1";
            this.glPageSettings1.PageMargins = new System.Drawing.Printing.Margins(0, 0, 0, 0);
            this.glPageSettings1.PageSize = ((System.Drawing.Printing.PaperSize)(resources.GetObject("glPageSettings1.PageSize")));
            this.glPageSettings1.ShowUnit = System.Drawing.Printing.PrinterUnit.Display;
            this.glPageSettings1.Size = new System.Drawing.Size(266, 164);
            this.glPageSettings1.TabIndex = 1;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            ClientSize = new System.Drawing.Size(270, 198);
            this.Controls.Add(this.glPageSettings1);
            this.Name = "frmSettingMarginDialog";
            this.Text = "Margin Settings";
            this.Controls.SetChildIndex(this.glPageSettings1, 0);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
