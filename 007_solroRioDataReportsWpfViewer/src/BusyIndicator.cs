/*
 * A templated control for a busy state: it exposes an ImageSource dependency property for its
 * style, and when its template is applied it fetches the TextBlock template part named LoadingText
 * into a private field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace solroRio.DataReports.WpfViewer
{
	/// <summary>
	/// Busy indicator
	/// </summary>
	[TemplatePart(Name = BusyIndicator.LoadingText, Type = typeof(TextBlock))]
	public class BusyIndicator : Control
	{
		public static readonly DependencyProperty ImageSourceProperty;
		public const string LoadingText = "LoadingText";
		private bool templateApplied;
		private TextBlock loadingTextBlock;

		static BusyIndicator()
		{
			ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(BusyIndicator), null);
		}

		public BusyIndicator()
		{
			DefaultStyleKey = typeof(BusyIndicator);
			Name = "BusyIndicator";
		}

		public ImageSource ImageSource
		{
			get
			{
				return (ImageSource)GetValue(ImageSourceProperty);
			}
			set
			{
				SetValue(ImageSourceProperty, value);
			}
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// The flag keeps the part lookup to the first template application; the cast throws if
			// the part exists but is not a TextBlock.
			if (!templateApplied)
			{
				templateApplied = true;
				loadingTextBlock = (TextBlock)GetTemplateChild("LoadingText");
			}
		}
	}
}
