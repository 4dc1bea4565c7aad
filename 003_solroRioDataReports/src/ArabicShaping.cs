namespace solroRio.DataReports
{
    /// <summary>
    /// Arabic contextual shaping for right-to-left text measuring. No shaping engine is available
    /// to this assembly (the framework has none, and the ICU4N package lacks ArabicShaping), so
    /// shape reports Error and the text is measured unshaped.
    /// </summary>
    internal class ArabicShaping
    {
        internal bool Error;

        internal ArabicShaping(int options)
        {
        }

        internal string shape(string text)
        {
            Error = true;
            return text;
        }
    }
}
