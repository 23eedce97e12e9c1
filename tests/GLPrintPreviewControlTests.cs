/*
 * Drives the preview control through its toolbar items and dialogs on a shown form, as a host
 * program would. It checks page counts, the images shown, the margins and fit that reach the
 * document, and a real print job. Private toolbar items are reached by field name through
 * reflection and controls by name, and a timer that fires while a modal dialog is open acts on it.
 * xUnit makes a new instance for each test, so each test gets a fresh form and control, which
 * Dispose closes afterwards.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using GridPrintPreviewLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GridPrintPreviewLib.Tests
{
    /// <summary>
    /// The control's jobs, each through its toolbar as a program hosts it. The setup's CUPS-PDF
    /// queues stand in for printers: PDF is the default, with A4 paper (827 x 1169) and margins of
    /// 100, so a page holds 6 columns of 100 and 43 rows of 22 under a header of 23.
    /// </summary>
    public class GLPrintPreviewControlTests : IDisposable
    {
        private Form m_Form = new Form();
        private GLPrintPreviewControl m_Control = new GLPrintPreviewControl();
        private GridPrintDocument m_Document;

        // 8 columns and 50 rows take 2 pages across and 2 down.
        private void Host(int columns = 8, int rows = 50)
        {
            // Columns keep their default width of 100 and rows their default height of 22. Over a
            // 627-wide print area, 8 columns split 6 and 2, and over the 946 left under the
            // header, 50 rows split 43 and 7.
            DataGridView grid = new DataGridView();
            for (int column = 0; column < columns; column++)
            {
                grid.Columns.Add("Column" + column, "Column " + column);
            }
            for (int row = 0; row < rows; row++)
            {
                grid.Rows.Add("Row " + row);
            }
            m_Control.Dock = DockStyle.Fill;
            m_Form.Controls.Add(m_Control);
            m_Form.Show();
            m_Document = new GridPrintDocument(grid);
            // The document is assigned before GeneratePreview and kept, so tests can read its page
            // settings and counts directly.
            m_Control.printDocument = m_Document;
            m_Control.GeneratePreview();
        }

        public void Dispose()
        {
            m_Form.Dispose();
        }

        private T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants; a missing name throws on the empty result rather than
            // returning null.
            return (T)parent.Controls.Find(name, true)[0];
        }

        private ToolStripItem Item(string name)
        {
            // Reads a private field of the control by its name, so renaming a toolbar field breaks
            // these tests.
            return (ToolStripItem)typeof(GLPrintPreviewControl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_Control);
        }

        private ToolStripItemCollection Printers
        {
            get { return ((ToolStripMenuItem)Item("selectedPrinterToolStripMenuItem")).DropDownItems; }
        }

        private int PageCount
        {
            // The tests take the page box's maximum as the number of preview pages.
            get { return (int)Find<NumericUpDown>(m_Control, "nudPage").Maximum; }
        }

        private Bitmap Shown
        {
            get { return (Bitmap)Find<PictureBox>(m_Control, "pbPreviewImage").Image; }
        }

        /// <summary>
        /// Once the modal dialog is up, hands it to the action, which closes it.
        /// </summary>
        private void WhenShown<T>(Action<T> action) where T : Form
        {
            // A Windows Forms timer ticks on the UI thread even while ShowDialog runs its modal
            // loop. It is therefore started before the click that opens the dialog, because that
            // click blocks until the dialog closes.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(form => form.Visible);
                if (dialog != null)
                {
                    timer.Stop();
                    action(dialog);
                }
            };
            timer.Start();
        }

        private static bool SameImage(Bitmap a, Bitmap b)
        {
            // Compares every fifth pixel in each direction, so b must be at least the size of a.
            for (int x = 0; x < a.Width; x += 5)
            {
                for (int y = 0; y < a.Height; y += 5)
                {
                    if (a.GetPixel(x, y).ToArgb() != b.GetPixel(x, y).ToArgb())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        [Fact]
        public void SelectedPrinterListsTheQueuesAndChecksOnlyTheClickedOne()
        {
            Host();
            ToolStripItemCollection printers = Printers;
            // Names are sorted so the check does not depend on the order the queues are listed in;
            // PDF starts as the only checked item.
            Assert.Equal(new[] { "PDF", "PDF2" }, printers.Cast<ToolStripItem>().Select(item => item.Text).OrderBy(text => text));
            Assert.Equal(new[] { "PDF" }, printers.Cast<ToolStripMenuItem>().Where(item => item.Checked).Select(item => item.Text));
            printers.Cast<ToolStripItem>().First(item => item.Text == "PDF2").PerformClick();
            Assert.Equal(new[] { "PDF2" }, printers.Cast<ToolStripMenuItem>().Where(item => item.Checked).Select(item => item.Text));
        }

        [Fact]
        public void CloseClosesTheHostForm()
        {
            Host();
            Item("closeToolStripMenuItem").PerformClick();
            Assert.True(m_Form.IsDisposed);
        }

        [Fact]
        public void PreviewShowsPageOneFittedAndPagesThroughThePageBox()
        {
            Host();
            // 2 pages across times 2 down gives 4.
            Assert.Equal(4, PageCount);
            Assert.Equal(1, Find<NumericUpDown>(m_Control, "nudPage").Value);
            PictureBox box = Find<PictureBox>(m_Control, "pbPreviewImage");
            // The zoom is expected to fit the page height into the box: a 600-high box gives 600 *
            // 100 / 1169 = 51 percent, within 1.
            Assert.Equal(box.Height * 100 / 1169, m_Control.ZoomFactor, 1.0);
            Assert.True(SameImage(Shown, (Bitmap)m_Control.previewPages[0].Image));

            Find<NumericUpDown>(m_Control, "nudPage").Value = 3;
            Assert.True(SameImage(Shown, (Bitmap)m_Control.previewPages[2].Image));
            Assert.False(SameImage(Shown, (Bitmap)m_Control.previewPages[0].Image));

            m_Control.ZoomFactor = 50;
            // At 50 percent the 827 x 1169 page is 413.5 x 584.5, expected as 413 x 584.
            Assert.Equal(new Size(413, 584), box.Size);
        }

        [Fact]
        public void OrientationTurnsThePagesAndRepaginates()
        {
            Host();
            Item("landscapeToolStripMenuItem").PerformClick();
            Assert.True(m_Document.DefaultPageSettings.Landscape);
            // 9 columns across and 27 rows down a landscape page.
            Assert.Equal(2, PageCount);
            // The landscape page comes out 1169 wide because OnQueryPageSettings hands it on as
            // the turned paper in portrait.
            Assert.Equal(new Size(1169, 827), Shown.Size);
            Item("portraitToolStripMenuItem").PerformClick();
            Assert.Equal(4, PageCount);
            Assert.Equal(new Size(827, 1169), Shown.Size);
        }

        [Fact]
        public void PrintSendsEveryPageToTheCheckedQueue()
        {
            Host();
            Printers.Cast<ToolStripItem>().First(item => item.Text == "PDF2").PerformClick();
            // Completed PDF2 jobs are listed before printing, so the new job can be told apart by
            // its id.
            int[] before = Jobs();
            Item("printToolStripMenuItem").PerformClick();
            string pdf = null;
            // Waits up to 120 x 500 ms, 60 seconds, for the job to complete and its PDF to appear
            // in the PDF folder of the home directory.
            for (int i = 0; i < 120 && pdf == null; i++)
            {
                Thread.Sleep(500);
                int job = Jobs().Except(before).FirstOrDefault();
                pdf = Directory.GetFiles(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF"), "*job_" + job + ".pdf").FirstOrDefault();
            }
            Assert.NotNull(pdf);
            // The \b stops /Pages, the page tree, from being counted, so only page objects are
            // counted.
            Assert.Equal(4, Regex.Matches(File.ReadAllText(pdf), @"/Type\s*/Page\b").Count);
        }

        private static int[] Jobs()
        {
            // Each completed PDF2 job is listed on a line starting with "PDF2-" and its id, which
            // the multiline pattern captures.
            ProcessStartInfo info = new ProcessStartInfo("lpstat", "-W completed -o PDF2");
            info.RedirectStandardOutput = true;
            info.UseShellExecute = false;
            using (Process lpstat = Process.Start(info))
            {
                return Regex.Matches(lpstat.StandardOutput.ReadToEnd(), @"^PDF2-(\d+)", RegexOptions.Multiline).Cast<Match>().Select(match => int.Parse(match.Groups[1].Value)).ToArray();
            }
        }

        [Fact]
        public void AGridWithNoRowsPreviewsOnePageOfHeaders()
        {
            Host(3, 0);
            // With no rows the row starts are just 0, so one page of headers is still printed.
            Assert.Equal(1, PageCount);
            // The header row lies inside the margins, 100 from the top.
            Assert.Contains(Enumerable.Range(100, 23), y => Shown.GetPixel(150, y).ToArgb() == Color.Black.ToArgb());
        }

        [Fact]
        public void PagesBreakWhereColumnsAndRowsUnderTheHeadersNoLongerFit()
        {
            // 6 columns fill 600 of 627, and 43 rows of 22 fill exactly the 946 left under the
            // header; one more of each starts a second page.
            Host(6, 43);
            Assert.Equal(1, m_Document.XPageCount);
            Assert.Equal(1, m_Document.YPageCount);
            Host(7, 44);
            Assert.Equal(2, m_Document.XPageCount);
            Assert.Equal(2, m_Document.YPageCount);
        }

        [Fact]
        public void FitToPagesShrinksToTheCountsButNeverEnlarges()
        {
            Host();
            Assert.Equal(2, m_Document.FitToHorizontalPages);
            m_Document.FitToPages(2, 1);
            // Print renders into a preview controller, so no printer is involved. One page down
            // forces a scale below 1, which also leaves the columns within 2 pages across.
            m_Document.Print();
            Assert.Equal(2, m_Document.GetPreviewPageInfo().Length);
            // Counts above the full-size ones already fit at scale 1, which is kept, so the 4
            // pages stay.
            m_Document.FitToPages(5, 5);
            m_Document.Print();
            Assert.Equal(4, m_Document.GetPreviewPageInfo().Length);
        }

        [Fact]
        public void MarginAppliesTheEditedMarginsOnOkOnly()
        {
            Host();
            WhenShown<frmSettingMarginDialog>(dialog =>
            {
                Assert.Equal(100, Find<NumericUpDown>(dialog, "nudLeft").Value);
                Find<NumericUpDown>(dialog, "nudLeft").Value = 400;
                Find<Button>(dialog, "btnCancel").PerformClick();
            });
            // The click blocks in the modal dialog until the timer's action closes it.
            Item("marginToolStripMenuItem").PerformClick();
            Assert.Equal(100, m_Document.DefaultPageSettings.Margins.Left);

            WhenShown<frmSettingMarginDialog>(dialog =>
            {
                Find<NumericUpDown>(dialog, "nudLeft").Value = 400;
                Find<Button>(dialog, "btnOK").PerformClick();
            });
            Item("marginToolStripMenuItem").PerformClick();
            Assert.Equal(400, m_Document.DefaultPageSettings.Margins.Left);
            // 3 columns across a page 327 wide.
            Assert.Equal(6, PageCount);
        }

        [Fact]
        public void MarginsAreShownInTheUnitAndHeldWithinThePage()
        {
            GLMarginSettings settings = new GLMarginSettings();
            settings.PageSize = new PaperSize("A4", 827, 1169);
            settings.PageMargins = new Margins(100, 100, 100, 5000);
            settings.Landscape = true;
            settings.ShowUnit = PrinterUnit.HundredthsOfAMillimeter;
            // 100 hundredths of an inch is 2540 hundredths of a millimetre. In landscape the
            // bottom is capped at the turned height, 827 becoming 21006.
            Assert.Equal(2540, Find<NumericUpDown>(settings, "nudLeft").Value);
            Assert.Equal(21006, Find<NumericUpDown>(settings, "nudBottom").Value);
            Assert.Equal(new Margins(100, 100, 100, 827), settings.PageMargins);
            // Each value is divided by 25.4: 254 becomes 10 and 1016 becomes 40.
            Assert.Equal(new Margins(10, 20, 30, 40), TransformHelper.Convert(new Margins(254, 508, 762, 1016), PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display));
        }

        [Fact]
        public void FitSettingsFitsIntoTheCountsHeldToTheRange()
        {
            Host();
            WhenShown<frmSettingFitDialog>(dialog =>
            {
                Assert.Equal(2, dialog.HorizontalPage);
                // Typed text is checked against the range when the value is read, so 9 is expected
                // to drop to the maximum of 2 and 0 to rise to the minimum of 1.
                Find<NumericUpDown>(dialog, "nudHorizontal").Text = "9";
                Find<NumericUpDown>(dialog, "nudVertical").Text = "0";
                Find<Button>(dialog, "btnOK").PerformClick();
            });
            Item("fitSettingsToolStripMenuItem").PerformClick();
            Assert.Equal(2, m_Document.FitToHorizontalPages);
            Assert.Equal(1, m_Document.FitToVerticalPages);
            Assert.Equal(2, PageCount);
        }
    }
}
