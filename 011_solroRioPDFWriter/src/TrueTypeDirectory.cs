/*
 * Adds nothing to TableDirectory; chosen when the word at byte 4 equals 0x10000.
 */
namespace solroRio.PDFWriter
{
    internal class TrueTypeDirectory : TableDirectory
    {
    }
}
