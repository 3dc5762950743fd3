/*
 * Signature for handlers that owner-draw a cell in printed grid output.
 */
namespace Synergy.Management
{
    public delegate void CellOwnerDrawEventHandler(object sender, GridViewPrinterCellDrawingEventArgs e);
}
