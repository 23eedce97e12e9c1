/*
 * Builds a 12-column, 120-row grid of text cells, wraps it in a GridPrintDocument and shows it in
 * a preview control that fills the window. The document is assigned before GeneratePreview is
 * called, which previews from it.
 */
using System;
using System.Windows.Forms;
using GridPrintPreviewLib;

namespace GridPrintPreviewExample
{
    /// <summary>
    /// The library's example: a form that previews a grid of 12 columns and 120 rows.
    /// </summary>
    public class frmExample : Form
    {
        public frmExample()
        {
            DataGridView grid = new DataGridView();
            for (int column = 1; column <= 12; column++)
            {
                grid.Columns.Add("Column" + column, "Column " + column);
            }
            for (int row = 1; row <= 120; row++)
            {
                object[] values = new object[12];
                for (int column = 1; column <= 12; column++)
                {
                    // Columns count from 1 but the array from 0, so row 3, column 5 stores "R3 C5"
                    // at index 4.
                    values[column - 1] = "R" + row + " C" + column;
                }
                grid.Rows.Add(values);
            }
            GLPrintPreviewControl preview = new GLPrintPreviewControl();
            preview.Dock = DockStyle.Fill;
            Text = "Grid Print Preview";
            ClientSize = new System.Drawing.Size(800, 600);
            Controls.Add(preview);
            preview.printDocument = new GridPrintDocument(grid);
            preview.GeneratePreview();
        }

        [STAThread]
        static void Main()
        {
            Application.Run(new frmExample());
        }
    }
}
