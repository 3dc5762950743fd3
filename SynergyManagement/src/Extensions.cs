/*
 * Draws each GridViewPrinter.ImbeddedImage in a sequence onto a Graphics surface and ignores
 * elements of any other type.
 */
using Synergy.Management;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace Synergy.Management
{
    public static class Extensions
    {
        public static void DrawImbeddedImage<T>(this IEnumerable<T> list, Graphics g, int pagewidth, int pageheight, Margins margins)
        {
            foreach (T element in list)
            {
                if (element is GridViewPrinter.ImbeddedImage)
                {
                    GridViewPrinter.ImbeddedImage i = element as GridViewPrinter.ImbeddedImage;
                    // The position comes from Upperleft using the page size and margins, and the
                    // drawn size is the image's own, unscaled.
                    g.DrawImage(i.Image, new Rectangle(i.Upperleft(pagewidth, pageheight, margins), new System.Drawing.Size(i.Image.Width, i.Image.Height)));
                }
            }
        }
    }
}
