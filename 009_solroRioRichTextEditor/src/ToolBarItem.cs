/*
 * Abstract base for toolbar entries. It holds an ID fixed at construction, a button type that only
 * assembly-internal code can assign, and settable visibility, enabled state and menu image.
 */
namespace solroRio.RichTextEditor
{
	public abstract class ToolBarItem
	{
		private string _id;
		private bool _visible;
		private bool _enabled;

		internal MenuImage _menuImage;
		/// <summary>
		/// No constructor sets this, so ButtonType keeps the enum default until internal code
		/// assigns it.
		/// </summary>
		internal ButtonType _buttonType;

		/// <summary>
		/// New items start visible and enabled with their own fresh MenuImage.
		/// </summary>
		public ToolBarItem(string id)
		{
			this._id = id;
			this._menuImage = new MenuImage();
			this._visible = true;
			this._enabled = true;
		}

		public virtual string ID
		{
			get
			{
				return this._id;
			}
		}

		public ButtonType ButtonType
		{
			get
			{
				return this._buttonType;
			}
		}

		public virtual bool Visible
		{
			get
			{
				return this._visible;
			}
			set
			{
				this._visible = value;
			}
		}

		public virtual bool Enabled
		{
			get
			{
				return this._enabled;
			}
			set
			{
				this._enabled = value;
			}
		}

		public virtual MenuImage MenuImage
		{
			get
			{
				return this._menuImage;
			}
			set
			{
				this._menuImage = value;
			}
		}
	}
}
