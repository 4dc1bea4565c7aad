/*
 * Represents an embedded sub-report: it holds the report instance, the path it comes from, grow
 * and shrink flags and a list of parameter bindings, and paints a border over the base painting.
 * Both constructors go through InitialSubReport, so they start with the same defaults. OnPaint and
 * DrawBorder share DoWork, which renders Border over a rectangle.
 */
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace solroRio.DataReports
{
    [ToolboxItemFilter("solroRio.DataReports", ToolboxItemFilterType.Require)]
    public class obtaDexSubReport : obtaDexControl
    {
        private bool m_BCanGrow;
        private bool _CanShrink;
        private jaldeRel _Report;
        private string _ReportUrl;
        private List<ParameterBinding> _ParameterBinding;
        public obtaDexSubReport()
        {
            InitialSubReport();
        }

        public obtaDexSubReport(string name)
        {
            base.Name = name;
            InitialSubReport();
        }

        /// <summary>
        /// Sets the control type and the shared defaults; true and false here match the
        /// DefaultValue attributes on CanGrow and CanShrink, and the empty URL and new list mean
        /// neither getter returns null right after construction.
        /// </summary>
        private void InitialSubReport()
        {
            this.ctype = ControlType.SubReport;
            m_BCanGrow = true;
            _CanShrink = false;
            _ReportUrl = string.Empty;
            _ParameterBinding = new List<ParameterBinding>();
        }

        //this is our actual report instance
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public jaldeRel Report
        {
            // Hidden from designer serialization and the property grid, so the report instance is
            // not stored with the layout.
            get { return _Report; }
            set { _Report = value; }
        }

        [PropertyMode(EditMode.Editable)]
        [DefaultValue(true)]
        [Category("Appearance")]
        [Description("Indicates whether or not the control can grow to accomodate text")]
        public bool CanGrow
        {
            get
            {
                return m_BCanGrow;
            }
            set
            {
                m_BCanGrow = value;
            }
        }

        [Category("Appearance")]
        [PropertyMode(EditMode.Editable)]
        [Description("Indicates whether or not the control can shrink to accomodate text")]
        [DefaultValue(false)]
        public bool CanShrink
        {
            get
            {
                return _CanShrink;
            }
            set
            {
                _CanShrink = value;
            }
        }

        [Category("Data")]
        [Description("Indicates whether or not the control can shrink to accomodate text")]
        [PropertyMode(EditMode.Editable)]
        public string ReportUrl
        {
            get
            {
                return _ReportUrl;
            }
            set
            {
                _ReportUrl = value;
            }
        }

        [Category("Data")]
        [Description("Indicates whether or not the control can shrink to accomodate text")]
        public List<ParameterBinding> ParameterBinding
        {
            get
            {
                return _ParameterBinding;
            }

            set
            {
                _ParameterBinding = value;
            }
        }

        public override void OnPaint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Base painting runs first, so the border drawn by DoWork ends up on top; it uses the
            // control's own Bounds.
            base.OnPaint(sender, e);
            DoWork(g,this.Bounds);
        }

        /// <summary>
        /// Draws the same border as OnPaint, but into a rectangle the caller chooses.
        /// </summary>
        public void DrawBorder(Graphics g, RectangleF r)
        {
            DoWork(g, r);
        }

        private void DoWork(System.Drawing.Graphics g, System.Drawing.RectangleF rect)
        {
            this.Border.Render(g, rect);
        }

        protected override void Dispose(bool disposing)
        {
            // On managed disposal this only drops the reference to the report; it does not dispose
            // the report itself.
            if (disposing)
            {
                // make sure we get rid of our reoprt
                _Report = null;
            }

            base.Dispose(disposing);
        }
    }
}
