namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// Line pattern support class
	/// </summary>
	public class LineDashStyle
	{
		/// <summary>
		/// dash array
		/// </summary>
		public int[] DashArray;


		/// <summary>
		/// dash phase
		/// </summary>
		public int Phase;

		/// <param name="dashArray">Dash Array</param>
		/// <param name="phase">Dash Phase</param>
		public LineDashStyle(int[] dashArray, int phase)
		{
			// The caller's array is stored as is, so later edits to it change this style.
			DashArray = dashArray;
			// Phase is the offset into the dash pattern where stroking starts.
			Phase = phase;
		}

	}
}
