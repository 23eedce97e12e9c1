/*
 * Converts paper sizes and margins between printer units through PrinterUnitConvert.
 */
using System;
using System.Drawing.Printing;

namespace GridPrintPreviewLib
{
    /// <summary>
    /// Converts paper sizes and margins between printer units.
    /// </summary>
    public static class TransformHelper
    {
        public static PaperSize Convert(PaperSize paperSize, PrinterUnit fromUnit, PrinterUnit toUnit)
        {
            // PrinterUnitConvert has no PaperSize overload, so a new PaperSize keeps the name and
            // has its width and height converted separately; the argument is left unchanged.
            return new PaperSize(paperSize.PaperName,
                PrinterUnitConvert.Convert(paperSize.Width, fromUnit, toUnit),
                PrinterUnitConvert.Convert(paperSize.Height, fromUnit, toUnit));
        }

        public static Margins Convert(Margins margins, PrinterUnit fromUnit, PrinterUnit toUnit)
        {
            return PrinterUnitConvert.Convert(margins, fromUnit, toUnit);
        }
    }
}
