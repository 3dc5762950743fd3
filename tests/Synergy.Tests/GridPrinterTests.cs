using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Synergy.Management;
using Xunit;

namespace Synergy.Tests
{
    public class GridPrinterTests
    {
        [Theory]
        [InlineData(10, 1)]
        [InlineData(80, 2)]
        public void PrintPageAsksForAnotherPageWhileRowsRemain(int rowCount, int pageCount)
        {
            var grid = new DataGridView { AllowUserToAddRows = false };
            grid.Columns.Add("NameColumn", "Name");
            grid.Columns.Add("TypeColumn", "Type");
            for (int i = 0; i < rowCount; i++)
            {
                grid.Rows.Add("Sensor " + i, "Temperature");
            }
            var printer = new SynergyGridPrinter("Sensors", "Grid: Ground Floor", grid, new PrintDocument());

            using (var page = new Bitmap(850, 1100))
            using (var g = Graphics.FromImage(page))
            {
                g.PageUnit = GraphicsUnit.Display;
                printer.SetupPage();
                int pages = 1;
                while (printer.PrintPage(g))
                {
                    pages++;
                }
                Assert.Equal(pageCount, pages);

                // SetupPage starts again at the first row.
                printer.SetupPage();
                Assert.Equal(pageCount > 1, printer.PrintPage(g));
            }
        }
    }
}
