using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace GridPrintPreviewLib
{
    /// <summary>
    /// Prints a DataGridView: the column headers on every page, then the rows, each cell's
    /// formatted value in a box. Columns that don't fit within the margins go on to further pages
    /// across, rows on to further pages down. Pages run across, then down.
    /// </summary>
    public class GridPrintDocument : PrintDocument
    {
        private DataGridView m_Grid = null;
        private PreviewPrintController m_PreviewController = null;
        // 0 until FitToPages is called: the grid prints at full size.
        private int m_FitToHorizontalPages = 0;
        private int m_FitToVerticalPages = 0;
        // The layout of the print in progress, set at its start.
        private float m_Scale = 1;
        private List<DataGridViewRow> m_Rows = null;
        private List<int> m_ColumnStarts = null;
        private List<int> m_RowStarts = null;
        private int m_PageIndex = 0;

        public GridPrintDocument(DataGridView grid)
        {
            m_Grid = grid;
        }

        /// <summary>
        /// Pages across that the grid takes at full size with the current page settings.
        /// </summary>
        public int XPageCount
        {
            get { return ColumnStarts(1).Count; }
        }

        /// <summary>
        /// Pages down that the grid takes at full size with the current page settings.
        /// </summary>
        public int YPageCount
        {
            get { return RowStarts(Rows(), 1).Count; }
        }

        public int FitToHorizontalPages
        {
            get { return m_FitToHorizontalPages > 0 ? m_FitToHorizontalPages : XPageCount; }
        }

        public int FitToVerticalPages
        {
            get { return m_FitToVerticalPages > 0 ? m_FitToVerticalPages : YPageCount; }
        }

        /// <summary>
        /// Shrinks the print, never beyond full size, so that the grid takes at most the given
        /// pages across and down. The scale is worked out at each print, for the page settings then.
        /// </summary>
        public void FitToPages(int horizontalPages, int verticalPages)
        {
            m_FitToHorizontalPages = horizontalPages;
            m_FitToVerticalPages = verticalPages;
        }

        /// <summary>
        /// Renders every page into a preview controller, whose pages GetPreviewPageInfo returns.
        /// The base Print, called through a PrintDocument reference, uses PrintController.
        /// </summary>
        public new void Print()
        {
            m_PreviewController = new PreviewPrintController();
            base.PrintController = m_PreviewController;
            base.Print();
        }

        public PreviewPageInfo[] GetPreviewPageInfo()
        {
            return m_PreviewController.GetPreviewPageInfo();
        }

        /// <summary>
        /// Null means the standard controller, which sends the pages to the printer.
        /// </summary>
        public new PrintController PrintController
        {
            get { return base.PrintController; }
            set { base.PrintController = value ?? new StandardPrintController(); }
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            m_Rows = Rows();
            m_Scale = 1;
            if (m_FitToHorizontalPages > 0 && !Fits(m_Scale))
            {
                // Page counts only fall as the scale falls, so halving the interval converges on
                // the largest scale that fits.
                float low = 0, high = 1;
                for (int i = 0; i < 20; i++)
                {
                    float middle = (low + high) / 2;
                    if (Fits(middle))
                    {
                        low = middle;
                    }
                    else
                    {
                        high = middle;
                    }
                }
                m_Scale = low;
            }
            m_ColumnStarts = ColumnStarts(m_Scale);
            m_RowStarts = RowStarts(m_Rows, m_Scale);
            m_PageIndex = 0;
        }

        protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
        {
            base.OnQueryPageSettings(e);
            // Mono sizes each page from PaperSize alone and leaves Landscape out, so a landscape
            // page is handed on as the turned paper in portrait.
            if (e.PageSettings.Landscape)
            {
                PaperSize paper = e.PageSettings.PaperSize;
                e.PageSettings.PaperSize = new PaperSize(paper.PaperName, paper.Height, paper.Width);
                e.PageSettings.Landscape = false;
            }
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            int across = m_PageIndex % m_ColumnStarts.Count;
            int down = m_PageIndex / m_ColumnStarts.Count;
            int lastColumn = across + 1 < m_ColumnStarts.Count ? m_ColumnStarts[across + 1] : m_Grid.Columns.Count;
            int lastRow = down + 1 < m_RowStarts.Count ? m_RowStarts[down + 1] : m_Rows.Count;
            Rectangle bounds = PrintBounds();
            Graphics g = e.Graphics;
            g.TranslateTransform(bounds.Left, bounds.Top);
            g.ScaleTransform(m_Scale, m_Scale);
            using (StringFormat format = new StringFormat())
            {
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                int x = 0;
                for (int column = m_ColumnStarts[across]; column < lastColumn; column++)
                {
                    int width = m_Grid.Columns[column].Width;
                    int y = m_Grid.ColumnHeadersHeight;
                    DrawCell(g, m_Grid.Columns[column].HeaderText, new Rectangle(x, 0, width, y), format);
                    for (int row = m_RowStarts[down]; row < lastRow; row++)
                    {
                        int height = m_Rows[row].Height;
                        DrawCell(g, Convert.ToString(m_Rows[row].Cells[column].FormattedValue), new Rectangle(x, y, width, height), format);
                        y += height;
                    }
                    x += width;
                }
            }
            m_PageIndex++;
            e.HasMorePages = m_PageIndex < m_ColumnStarts.Count * m_RowStarts.Count;
        }

        private void DrawCell(Graphics g, string text, Rectangle cell, StringFormat format)
        {
            g.DrawRectangle(Pens.Black, cell);
            g.DrawString(text, m_Grid.Font, Brushes.Black, cell, format);
        }

        private bool Fits(float scale)
        {
            return ColumnStarts(scale).Count <= m_FitToHorizontalPages && RowStarts(m_Rows, scale).Count <= m_FitToVerticalPages;
        }

        /// <summary>
        /// The margin bounds of the current page settings, with width and height swapped in
        /// landscape, in hundredths of an inch.
        /// </summary>
        private Rectangle PrintBounds()
        {
            PageSettings settings = DefaultPageSettings;
            Margins margins = settings.Margins;
            PaperSize paper = settings.PaperSize;
            int width = settings.Landscape ? paper.Height : paper.Width;
            int height = settings.Landscape ? paper.Width : paper.Height;
            return new Rectangle(margins.Left, margins.Top, width - margins.Left - margins.Right, height - margins.Top - margins.Bottom);
        }

        private List<DataGridViewRow> Rows()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in m_Grid.Rows)
            {
                if (!row.IsNewRow)
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        private List<int> ColumnStarts(float scale)
        {
            List<int> widths = new List<int>();
            foreach (DataGridViewColumn column in m_Grid.Columns)
            {
                widths.Add(column.Width);
            }
            return PageStarts(widths, scale, PrintBounds().Width);
        }

        /// <summary>
        /// The headers repeat on every page, so the rows have the bounds' height less theirs.
        /// </summary>
        private List<int> RowStarts(List<DataGridViewRow> rows, float scale)
        {
            return PageStarts(rows.ConvertAll(row => row.Height), scale, PrintBounds().Height - m_Grid.ColumnHeadersHeight * scale);
        }

        /// <summary>
        /// The index that starts each page when sizes are laid one after another, as many as fit
        /// in room, and at least one a page. There is always one page, even for no sizes.
        /// </summary>
        private static List<int> PageStarts(List<int> sizes, float scale, float room)
        {
            List<int> starts = new List<int>();
            starts.Add(0);
            float used = 0;
            for (int i = 0; i < sizes.Count; i++)
            {
                if (used > 0 && used + sizes[i] * scale > room)
                {
                    starts.Add(i);
                    used = 0;
                }
                used += sizes[i] * scale;
            }
            return starts;
        }
    }
}
