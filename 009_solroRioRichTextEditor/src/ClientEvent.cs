namespace solroRio.RichTextEditor
{
	/// <summary>
	/// Client side events
	/// </summary>
	internal enum ClientEvent
	{
		/// <summary>
		/// Values are explicit so each member keeps its number if the list is reordered.
		/// </summary>
		OnClick=0,
		OnChange=1
	}
}
