/*
 * Lays a DataGridView out on printed pages. SetupPage takes a snapshot of the printable rectangle,
 * the visible columns and the visible rows, and resets the row and page counters. Each later
 * PrintPage call then draws one page and advances those counters. The first call after SetupPage
 * fixes rows per page and the page total for every later page. All text goes through DrawText,
 * which fills a glyph path clipped to its rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace Synergy.Management
{
    /// <summary>
    /// Prints the visible rows and columns of a DataGridView over as many pages as they need:
    /// title, subtitle and header row at the top of each page, page number and footer at the bottom.
    /// </summary>
    public class GridViewPrinter
    {
        /// <summary>
        /// An image drawn on the page at its own size.
        /// </summary>
        public class ImbeddedImage
        {
            public Image Image { get; set; }

            /// <summary>
            /// The image's upper left corner: the upper left corner of the printable area.
            /// </summary>
            public Point Upperleft(int pagewidth, int pageheight, Margins margins)
            {
                return new Point(margins.Left, margins.Top);
            }
        }

        public DataGridView GridView { private get; set; }
        public string Title { private get; set; }
        public string SubTitle { private get; set; }
        public StringFormatFlags SubTitleFormatFlags { private get; set; }
        public bool PageNumbers { private get; set; }
        public bool PageNumberInHeader { private get; set; }
        public bool PorportionalColumns { private get; set; }
        public bool ShowTotalPageNumber { private get; set; }
        public StringAlignment HeaderCellAlignment { private get; set; }
        public string Footer { private get; set; }
        public float FooterSpacing { private get; set; }
        public PrintDocument GridPrintDocument { private get; set; }

        /// <summary>
        /// The page inside the margins, in the page settings' units, set by SetupPage.
        /// </summary>
        private Rectangle printArea;
        private List<DataGridViewColumn> columns;
        /// <summary>
        /// This is a snapshot, so rows added or hidden after SetupPage are not printed.
        /// </summary>
        private List<DataGridViewRow> rows;
        /// <summary>
        /// Index of the next row to print; it carries over from one PrintPage call to the next.
        /// </summary>
        private int currentRow;
        /// <summary>
        /// Zero until the first page after SetupPage has been drawn, and PrintPage uses it to size
        /// the pages once.
        /// </summary>
        private int pageNumber;
        private int totalPages;
        private int rowsPerPage;

        /// <summary>
        /// Reads the page size and margins from the document's page settings and starts again at
        /// the first row. Call it before each print or preview.
        /// </summary>
        public void SetupPage()
        {
            PageSettings settings = GridPrintDocument.DefaultPageSettings;
            Margins margins = settings.Margins;
            // PaperSize is given upright, so landscape swaps width and height: A4 at 827 by 1169
            // gives a width of 1169.
            int width = settings.Landscape ? settings.PaperSize.Height : settings.PaperSize.Width;
            int height = settings.Landscape ? settings.PaperSize.Width : settings.PaperSize.Height;
            // With A4 upright and margins of 100, the width is 827 - 200 = 627.
            printArea = new Rectangle(margins.Left, margins.Top,
                width - margins.Left - margins.Right, height - margins.Top - margins.Bottom);
            // DisplayIndex keeps any column order the user has dragged into place.
            columns = GridView.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
            // IsNewRow drops the blank entry row at the bottom of an editable grid.
            rows = GridView.Rows.Cast<DataGridViewRow>().Where(r => r.Visible && !r.IsNewRow).ToList();
            currentRow = 0;
            pageNumber = 0;
        }

        /// <summary>
        /// Draws the next page and returns true while rows remain for another page.
        /// </summary>
        public bool PrintPage(Graphics g)
        {
            Font cellFont = GridView.Font;
            using (Font titleFont = new Font(cellFont.FontFamily, 14, FontStyle.Bold))
            using (Font subTitleFont = new Font(cellFont.FontFamily, 10))
            using (Font headerFont = new Font(cellFont, FontStyle.Bold))
            using (StringFormat subTitleFormat = new StringFormat(SubTitleFormatFlags))
            using (StringFormat cellFormat = new StringFormat(StringFormatFlags.NoWrap))
            {
                float y = printArea.Top;
                // An empty title or subtitle takes no height, so the header row moves up.
                float titleHeight = string.IsNullOrEmpty(Title) ? 0 : titleFont.GetHeight(g);
                // The subtitle is measured wrapped to the print width because it may span several
                // lines.
                float subTitleHeight = string.IsNullOrEmpty(SubTitle) ? 0 :
                    g.MeasureString(SubTitle, subTitleFont, printArea.Width, subTitleFormat).Height;
                // The extra 6 units are padding around the text in each row and header cell.
                float rowHeight = cellFont.GetHeight(g) + 6;
                float headerHeight = headerFont.GetHeight(g) + 6;
                float footerLineHeight = cellFont.GetHeight(g);
                // The footer reserves a page-number line if page numbers are on, plus the spacing
                // and a second line if there is footer text.
                float footerHeight = (PageNumbers ? footerLineHeight : 0)
                    + (string.IsNullOrEmpty(Footer) ? 0 : FooterSpacing + footerLineHeight);
                float rowsTop = y + titleHeight + subTitleHeight + headerHeight;
                float rowsBottom = printArea.Bottom - footerHeight;

                if (pageNumber == 0)
                {
                    // Every page has the same title, subtitle and header heights, so one count
                    // serves all pages: 900 units of room at 20 per row gives 45 rows. Math.Max
                    // keeps at least one row per page when the header leaves no room.
                    rowsPerPage = Math.Max(1, (int)((rowsBottom - rowsTop) / rowHeight));
                    // This is a ceiling division, so 100 rows at 45 per page give (100 + 44) / 45
                    // = 3 pages. An empty grid still counts as one page.
                    totalPages = Math.Max(1, (rows.Count + rowsPerPage - 1) / rowsPerPage);
                }
                pageNumber++;

                string pageText = ShowTotalPageNumber ? string.Format("Page {0} of {1}", pageNumber, totalPages) : string.Format("Page {0}", pageNumber);
                if (!string.IsNullOrEmpty(Title))
                {
                    // cellFormat still has its default near alignment here and does not wrap, so
                    // the title is one left-aligned line.
                    DrawText(g, Title, titleFont, new RectangleF(printArea.Left, y, printArea.Width, titleHeight), cellFormat);
                }
                y += titleHeight;
                if (!string.IsNullOrEmpty(SubTitle))
                {
                    // The subtitle gets the rest of the page as its rectangle, and y advances by
                    // the measured height, not by that rectangle.
                    DrawText(g, SubTitle, subTitleFont, new RectangleF(printArea.Left, y, printArea.Width, printArea.Bottom - y), subTitleFormat);
                    y += subTitleHeight;
                }

                // Column widths follow the grid's, scaled to fill the page width when PorportionalColumns is set.
                float totalWidth = columns.Sum(c => c.Width);
                // Grid widths of 200 and 300 on a 627-wide page give a scale of 1.254. A total of
                // zero keeps the scale at 1.
                float scale = PorportionalColumns && totalWidth > 0 ? printArea.Width / totalWidth : 1;

                float x = printArea.Left;
                // cellFormat is reused: header alignment here, near for body cells, centred for
                // the footer. Each stage sets its own value before drawing.
                cellFormat.Alignment = HeaderCellAlignment;
                cellFormat.LineAlignment = StringAlignment.Center;
                cellFormat.Trimming = StringTrimming.EllipsisCharacter;
                foreach (DataGridViewColumn column in columns)
                {
                    RectangleF cell = new RectangleF(x, y, column.Width * scale, headerHeight);
                    g.FillRectangle(Brushes.LightGray, cell);
                    g.DrawRectangle(Pens.Black, cell.X, cell.Y, cell.Width, cell.Height);
                    DrawText(g, column.HeaderText, headerFont, cell, cellFormat);
                    x += cell.Width;
                }
                y += headerHeight;

                cellFormat.Alignment = StringAlignment.Near;
                // lastRow stops at the row count, so the last page may be short.
                int lastRow = Math.Min(rows.Count, currentRow + rowsPerPage);
                for (; currentRow < lastRow; currentRow++)
                {
                    x = printArea.Left;
                    foreach (DataGridViewColumn column in columns)
                    {
                        RectangleF cell = new RectangleF(x, y, column.Width * scale, rowHeight);
                        // Cells are looked up by column.Index rather than print position, so
                        // reordered columns still read the right cell. FormattedValue gives the
                        // text the grid shows.
                        object value = rows[currentRow].Cells[column.Index].FormattedValue;
                        Image image = value as Image;
                        if (image != null)
                        {
                            // The image is square, sized by the smaller of row height and cell
                            // width, with a 1-unit gap inside the border.
                            float side = Math.Min(rowHeight - 2, cell.Width - 2);
                            g.DrawImage(image, cell.X + 1, cell.Y + 1, side, side);
                        }
                        else if (value != null)
                        {
                            DrawText(g, value.ToString(), cellFont, cell, cellFormat);
                        }
                        // The border is drawn after the content, so it stays on top.
                        g.DrawRectangle(Pens.Black, cell.X, cell.Y, cell.Width, cell.Height);
                        x += cell.Width;
                    }
                    y += rowHeight;
                }

                // The footer starts at rowsBottom even on a short last page, so it stays at the
                // same height on every page.
                y = rowsBottom;
                cellFormat.Alignment = StringAlignment.Center;
                if (PageNumbers)
                {
                    DrawText(g, pageText, cellFont, new RectangleF(printArea.Left, y, printArea.Width, footerLineHeight), cellFormat);
                    y += footerLineHeight;
                }
                if (!string.IsNullOrEmpty(Footer))
                {
                    DrawText(g, Footer, cellFont, new RectangleF(printArea.Left, y + FooterSpacing, printArea.Width, footerLineHeight), cellFormat);
                }

                // True while rows remain after those just drawn. currentRow has already advanced
                // to the first of them.
                return currentRow < rows.Count;
            }
        }

        /// <summary>
        /// Draws the text as a path, clipped to its rectangle, in page units of 1/100 inch: Mono places
        /// DrawString text on a printer page in the device's own units whatever the page unit.
        /// </summary>
        private static void DrawText(Graphics g, string text, Font font, RectangleF rect, StringFormat format)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                // Points are 1/72 inch, so 9 pt becomes 9 * 100 / 72 = 12.5 units.
                path.AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints * 100 / 72, rect, format);
                // Clipping keeps overlong text inside its cell. ResetClip then lifts the clip so
                // borders drawn later are not cut.
                g.SetClip(rect);
                g.FillPath(Brushes.Black, path);
                g.ResetClip();
            }
        }
    }

    /// <summary>
    /// Arguments for handlers that draw grid printer cells themselves.
    /// </summary>
    public class GridViewPrinterCellDrawingEventArgs : EventArgs
    {
    }
}
