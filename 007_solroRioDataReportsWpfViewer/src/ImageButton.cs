/*
 * A templated control that shows an image and picks a visual state from flags it tracks itself.
 * The focus and mouse overrides set IsFocused, IsMouseOver and IsPressed, then call
 * ChangeVisualState, which maps those flags plus IsEnabled to one CommonStates state through the
 * VisualStateManager. The command type is fixed at construction and exposed read-only.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace solroRio.DataReports.WpfViewer
{
	/// <summary>
	/// Image button
	/// </summary>
	[TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]
	[TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
	[TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
	[TemplateVisualState(Name = "Pressed", GroupName = "CommonStates")]
	[TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
	[TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]
	public class ImageButton : Control
	{
		public static readonly DependencyProperty ImageSourceProperty;
		public static readonly DependencyProperty ImageWidthProperty;
		public static readonly DependencyProperty ImageHeightProperty;
		public static readonly DependencyProperty CommandTypeProperty;
		public static readonly DependencyProperty IsMouseOverProperty;
		public static readonly DependencyProperty IsPressedProperty;
		public static readonly DependencyProperty IsFocusedProperty;

		static ImageButton()
		{
			// With null metadata each property starts at its type default: a null image, 0 for
			// width and height, false for the flags, and the default CommandType value.
			ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(ImageButton), null);
			ImageWidthProperty = DependencyProperty.Register("ImageWidth", typeof(double), typeof(ImageButton), null);
			ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(double), typeof(ImageButton), null);
			CommandTypeProperty = DependencyProperty.Register("CommandType", typeof(CommandType), typeof(ImageButton), null);
			IsFocusedProperty = DependencyProperty.Register("IsFocused", typeof(bool), typeof(ImageButton), null);
			IsMouseOverProperty = DependencyProperty.Register("IsMouseOver", typeof(bool), typeof(ImageButton), null);
			IsPressedProperty = DependencyProperty.Register("IsPressed", typeof(bool), typeof(ImageButton), null);
		}

		public ImageButton(CommandType commandType)
		{
			DefaultStyleKey = typeof(ImageButton);
			SetValue(CommandTypeProperty, commandType);
			// Enabling or disabling the button reruns the state choice, so it can move into or out
			// of Disabled with transitions.
			IsEnabledChanged += (s, e) => ChangeVisualState(true);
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

		public double ImageWidth
		{
			get
			{
				return (double)GetValue(ImageWidthProperty);
			}
			set
			{
				SetValue(ImageWidthProperty, value);
			}
		}

		public double ImageHeight
		{
			get
			{
				return (double)GetValue(ImageHeightProperty);
			}
			set
			{
				SetValue(ImageHeightProperty, value);
			}
		}

		public CommandType CommandType
		{
			get
			{
				return (CommandType)GetValue(CommandTypeProperty);
			}
		}

		/// <summary>
		/// Hides the inherited ToolTip member and reads and writes the ToolTipService attached
		/// value on this control directly.
		/// </summary>
		public new object ToolTip
		{
			get { return ToolTipService.GetToolTip(this); }
			set { ToolTipService.SetToolTip(this, value); }
		}

		/// <summary>
		/// This and IsMouseOver hide the inherited members of the same name; they hold values set
		/// only by this class's overrides, and those are what ChangeVisualState reads.
		/// </summary>
		public bool IsFocused
		{
			get
			{
				return (bool)GetValue(IsFocusedProperty);
			}
			internal set
			{
				SetValue(IsFocusedProperty, value);
			}
		}

		public bool IsMouseOver
		{
			get
			{
				return (bool)GetValue(IsMouseOverProperty);
			}
			internal set
			{
				SetValue(IsMouseOverProperty, value);
			}
		}

		public bool IsPressed
		{
			get
			{
				return (bool)GetValue(IsPressedProperty);
			}
			protected internal set
			{
				SetValue(IsPressedProperty, value);
			}
		}

		protected override void OnGotFocus(RoutedEventArgs e)
		{
			base.OnGotFocus(e);
			IsFocused = true;
			ChangeVisualState(true);
		}

		protected override void OnLostFocus(RoutedEventArgs e)
		{
			base.OnLostFocus(e);
			// Losing focus clears all three flags, so an enabled button falls back to Normal even
			// while the pointer is still over it.
			IsMouseOver = false;
			IsFocused = false;
			IsPressed = false;
			ChangeVisualState(true);
		}

		protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
		{
			base.OnMouseEnter(e);
			IsMouseOver = true;
			ChangeVisualState(true);
		}

		protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
		{
			base.OnMouseLeave(e);
			// Leaving clears the pressed flag too, so dragging off with the button held returns to
			// Normal rather than staying Pressed.
			IsMouseOver = false;
			IsFocused = false;
			IsPressed = false;
			ChangeVisualState(true);
		}

		protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			IsPressed = true;
			ChangeVisualState(true);
		}

		protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			IsPressed = false;
			ChangeVisualState(true);
		}


		/// <summary>
		/// States are checked in the priority order Disabled, Pressed, MouseOver, Normal; for
		/// example, an enabled button that is both hovered and pressed goes to Pressed. Only
		/// CommonStates states are chosen here.
		/// </summary>
		internal void ChangeVisualState(bool useTransitions)
		{
			if (!IsEnabled)
			{
				GoToState(useTransitions, "Disabled");
			}
			else if (IsPressed)
			{
				GoToState(useTransitions, "Pressed");
			}
			else if (IsMouseOver)
			{
				GoToState(useTransitions, "MouseOver");
			}
			else
			{
				GoToState(useTransitions, "Normal");
			}
		}

		private bool GoToState(bool useTransitions, string stateName)
		{
			// The VisualStateManager result, false when the state is not found, is returned but
			// ChangeVisualState ignores it.
			return VisualStateManager.GoToState(this, stateName, useTransitions);
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// Passing false sets the initial state at once, without playing transitions, as soon
			// as the template's states are available.
			ChangeVisualState(false);
		}
	}
}
