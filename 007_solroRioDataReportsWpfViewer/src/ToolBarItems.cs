/*
 * A templated toolbar whose Items collection, the XAML content property, holds FrameworkElements;
 * on the first template application each item is added in order to the StackPanel template part
 * named ToolPanel.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace solroRio.DataReports.WpfViewer
{
	/// <summary>
	/// Tool Bar container
	/// </summary>
	[TemplatePart(Name = ToolBar.ToolPanel, Type = typeof(StackPanel))]
	[ContentProperty("Items")]
	public class ToolBar : Control
	{
		public const string ToolPanel = "ToolPanel";
		public static readonly DependencyProperty ItemsProperty;
		private bool templateApplied;
		private StackPanel toolPanelElement;

		static ToolBar()
		{
			ItemsProperty = DependencyProperty.Register("Items", typeof(ToolBarItems), typeof(ToolBar), null);
		}

		public ToolBar(string name)
		{
			DefaultStyleKey = typeof(ToolBar);
			// Each instance gets its own collection here; with null metadata the property default
			// would otherwise be null.
			Items = new ToolBarItems();
			Name = name;
		}

		public ToolBarItems Items
		{
			get
			{
				return (ToolBarItems)GetValue(ItemsProperty);
			}
			set
			{
				SetValue(ItemsProperty, value);
			}
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			if (!templateApplied)
			{
				templateApplied = true;
				toolPanelElement = (StackPanel)GetTemplateChild("ToolPanel");
				// The loop copies the items once, in collection order; later changes to the
				// collection are not mirrored in the panel.
				for (int index = 0; index < Items.Count; index++)
				{
					toolPanelElement.Children.Add(Items[index]);
				}
			}
		}
	}

	/// <summary>
	/// Tool Bar items
	/// </summary>
	public class ToolBarItems : ObservableCollection<FrameworkElement>
	{
		public ToolBarItems()
		{
		}
	}
}
