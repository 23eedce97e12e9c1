/*
 * Asks for the number of pages across and down to fit the grid into. SetPages shows the current
 * fit, and SetMaxPages, called after it, caps both counts. HorizontalPage and VerticalPage read
 * the spin boxes back, each held at 1 or more by its minimum.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GridPrintPreviewLib
{
    /// <summary>
    /// Dialog for the number of pages across and down that the grid is fitted into. Each count is
    /// held between 1 and the document's full-size page count.
    /// </summary>
    public class frmSettingFitDialog : frmDialog
    {
        private System.Windows.Forms.Label lblHorizontal;
        private System.Windows.Forms.NumericUpDown nudHorizontal;
        private System.Windows.Forms.Label lblVertical;
        private System.Windows.Forms.NumericUpDown nudVertical;
        private System.ComponentModel.IContainer components = null;

        public frmSettingFitDialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Shows the fit in force. SetMaxPages follows, so a maximum is only raised here.
        /// </summary>
        public void SetPages(int horizontalPage, int verticalPage)
        {
            // A NumericUpDown throws when Value exceeds Maximum, so the maximum is raised first:
            // from the default 100 to 150 if 150 pages are set, and left at 100 for 2.
            nudHorizontal.Maximum = Math.Max(nudHorizontal.Maximum, horizontalPage);
            nudVertical.Maximum = Math.Max(nudVertical.Maximum, verticalPage);
            nudHorizontal.Value = horizontalPage;
            nudVertical.Value = verticalPage;
        }

        public void SetMaxPages(int maxHorizontalPage, int maxVerticalPage)
        {
            // Lowering Maximum below the current Value makes NumericUpDown pull the value down to
            // it, so a fit of 5 with a maximum of 2 becomes 2.
            nudHorizontal.Maximum = maxHorizontalPage;
            nudVertical.Maximum = maxVerticalPage;
        }

        public int HorizontalPage
        {
            get { return (int)nudHorizontal.Value; }
        }

        public int VerticalPage
        {
            get { return (int)nudVertical.Value; }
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
            this.lblHorizontal = new System.Windows.Forms.Label();
            this.nudHorizontal = new System.Windows.Forms.NumericUpDown();
            this.lblVertical = new System.Windows.Forms.Label();
            this.nudVertical = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.nudHorizontal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudVertical)).BeginInit();
            // Set before the layout is suspended, so that Mono moves the anchored buttons with it.
            ClientSize = new System.Drawing.Size(270, 108);
            this.SuspendLayout();

            this.lblHorizontal.Location = new System.Drawing.Point(12, 12);
            this.lblHorizontal.Name = "lblHorizontal";
            this.lblHorizontal.Size = new System.Drawing.Size(100, 20);
            this.lblHorizontal.TabIndex = 0;
            this.lblHorizontal.Text = "Pages across";
            this.lblHorizontal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.nudHorizontal.Location = new System.Drawing.Point(120, 12);
            this.nudHorizontal.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudHorizontal.Name = "nudHorizontal";
            this.nudHorizontal.Size = new System.Drawing.Size(80, 20);
            this.nudHorizontal.TabIndex = 1;

            this.lblVertical.Location = new System.Drawing.Point(12, 42);
            this.lblVertical.Name = "lblVertical";
            this.lblVertical.Size = new System.Drawing.Size(100, 20);
            this.lblVertical.TabIndex = 2;
            this.lblVertical.Text = "Pages down";
            this.lblVertical.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.nudVertical.Location = new System.Drawing.Point(120, 42);
            this.nudVertical.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudVertical.Name = "nudVertical";
            this.nudVertical.Size = new System.Drawing.Size(80, 20);
            this.nudVertical.TabIndex = 3;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.lblHorizontal);
            this.Controls.Add(this.nudHorizontal);
            this.Controls.Add(this.lblVertical);
            this.Controls.Add(this.nudVertical);
            this.Name = "frmSettingFitDialog";
            this.Text = "Fit Settings";
            ((System.ComponentModel.ISupportInitialize)(this.nudHorizontal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudVertical)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
