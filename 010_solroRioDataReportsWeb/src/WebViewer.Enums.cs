/*
 * Defines enumerations for the viewer's toolbar commands, export formats, print modes, button
 * kinds and an internal set of script event types.
 */
namespace solroRio.DataReports.Web
{
    public enum CommandType
    {
        FirstPage,
        PreviousPage,
        NextPage,
        LastPage,
        Print,
        PrintCurrent,
        Save,
        Find,
        PageOfPages,
        Separator,
        LeftSpacer,
        External,
    }

    public enum ExportType
    {
        PDF,
        HTML,
        MHT,
        XPS,
        XLS,
        RTF
    }

    public enum Printer
    {
        Auto,
        PDF,
        HTML
    }

    public enum ButtonType
    {
        Button,
        Seperator,
        WebControl
    }

    enum ScriptType
    {
        onclick,
        onchange,
        onkeypress,
    }
}
