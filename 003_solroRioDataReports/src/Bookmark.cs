namespace solroRio.DataReports
{
    /// <summary>Entry of jaldeRel.BookmarkTemplates.</summary>
    public class Bookmark
    {
    }
}
