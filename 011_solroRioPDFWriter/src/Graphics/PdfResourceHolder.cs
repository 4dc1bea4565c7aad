/*
 * Ties a resource to its owning PageResources; Payload and Label return null unless a subclass
 * overrides them.
 */
namespace solroRio.PDFWriter.Graphics
{
	internal class PdfResourceHolder
	{
		private PageResources settings;

		internal PdfResourceHolder(PageResources  settings)
		{
			this.settings = settings;
		}

		internal PageResources  Owner
		{
			get{ return settings; }
		}

		internal virtual object Payload
		{
			get
			{
				return null;
			}
		}

		internal virtual string Label
		{
			get
			{
				return null;
			}
		}

	}
}
