/*
 * Public static string codes, one for each trigger event a field action can be bound to. The
 * fields are mutable static fields, not constants, so assigning to one changes it for all users.
 */
namespace solroRio.PDFWriter.Form
{
    public class TriggerEvents
    {
        public TriggerEvents() {}
        public static string MouseOver = "E";
        public static string MouseLeave = "X";
        public static string MouseDown = "D";
        public static string MouseUp = "U";
        public static string GotFocus = "Fo";
        public static string LostFocus = "Bl";
        public static string PageOpen = "PO";
        public static string PageClose = "PC";
        public static string PageVisible = "PV";
        public static string PageInVisible = "PI";
        public static string FieldKeystroke = "K";
        public static string FieldFormat = "F";
        public static string FieldValidate = "V";
        public static string FieldCalculate = "C";
    };
}
