using System;

using System.Web;




namespace solroRio.RichTextEditor.SpellCheck
{
	internal delegate void CorrectionHandler(object sender,SuggestionEventArgs args);
	internal delegate void SpellCheckEventHandler(object sender,EventArgs args);
	internal delegate void SuggestionSelectedHandler(object sender, SuggestionEventArgs args);

	
	/// <summary>
	/// enum for the suggestion modes used by aspell
	/// </summary>
	internal enum SuggestionEnum
	{
		/// <summary>
		/// PhoneticNearMiss is zero, so it is this enum's default value.
		/// </summary>
		NearMiss=2,
		Phonetic=1,
		PhoneticNearMiss=0
	}

}
