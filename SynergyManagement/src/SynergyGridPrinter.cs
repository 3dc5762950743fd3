/*
 * Wraps a GridViewPrinter set up to print a DataGridView with a title, subtitle, fixed footer,
 * proportional columns and page numbers in the footer that include the total page count. Page
 * setup and page printing are passed straight through to the wrapped printer, using the
 * PrintDocument supplied at construction.
 */
using Synergy.Management;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Forms;


namespace Synergy.Management
{
    internal class SynergyGridPrinter
    {


        private GridViewPrinter GridPrinter { get; set; }


        public SynergyGridPrinter(string title, string subTitle, DataGridView grid, PrintDocument doc)
        {
            GridPrinter = new GridViewPrinter();
            GridPrinter.GridView = grid;
            GridPrinter.Title = title;
            GridPrinter.SubTitle = subTitle;
            // LineLimit lays out only whole subtitle lines, and NoClip lets text overhang the
            // layout rectangle instead of being cut off.
            GridPrinter.SubTitleFormatFlags = StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
            GridPrinter.PageNumbers = true;
            GridPrinter.PageNumberInHeader = false;
            GridPrinter.PorportionalColumns = true;
            GridPrinter.ShowTotalPageNumber = true;
            GridPrinter.HeaderCellAlignment = StringAlignment.Near;
            GridPrinter.Footer = "Fabrikam - EMS Management Tool";
            GridPrinter.FooterSpacing = 15;
            GridPrinter.GridPrintDocument = doc;

        }
        public void SetupPage()
        {
            GridPrinter.SetupPage();
        }

        public bool PrintPage(Graphics g)
        {
            return GridPrinter.PrintPage(g);
        }


    }
}
