/*
 * Provides design-time support for the WebViewer control. It sizes a new control, draws a static
 * placeholder box on the design surface, and redraws the box when the width or height changes. It
 * also replaces the control's Report property in the property grid with an object-typed property
 * backed by this designer. That property uses ReportTypeConverter and is hidden from standard
 * serialization.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Text;

namespace solroRio.DataReports.Web.Design
{
    public class WebViewerDesigner : ControlDesigner
    {
        // Fields
        private WebViewer _webViewer;

        private static string reportDesc;
        private static string handlerDesc;
        private object _report;


        static WebViewerDesigner()
        {
            reportDesc = "Uses Report property to specify report for viewer.";
            handlerDesc = "Please Add the Data-Reports.NET HttpHandler in your web.config file.";
        }

        public WebViewerDesigner()
        {
            this._report = string.Empty;
        }

        public override bool AllowResize
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The setter compares by reference, so any different instance counts as a change. On a
        /// change it notifies change listeners with the old and new values through
        /// RaiseComponentChanged.
        /// </summary>
        public object Report
        {
            get
            {
                return _report;
            }
            set
            {
                if (_report != value)
                {
                    object oldValue = _report;
                    _report = value;
                    if (Component != null)
                    {
                        PropertyDescriptorCollection properties
                            = TypeDescriptor.GetProperties(Component);
                        if ((properties != null) && (properties.Count >= 1))
                        {
                            PropertyDescriptor prop = properties.Find("Report", true);
                            RaiseComponentChanged(prop, oldValue, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Throws for any component that is not a WebViewer. Afterwards an empty width or height
        /// defaults to 345px by 46px, and explicit sizes are left as they are.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            if (!(component is WebViewer))
            {
                throw new ArgumentException("WebViewerDesigner_InvalidControl", "component");
            }
            this._webViewer = component as WebViewer;


            if (_webViewer.Width.IsEmpty)
            {
                _webViewer.Width = Unit.Parse("345px");
            }

            if (_webViewer.Height.IsEmpty)
            {
                _webViewer.Height = Unit.Parse("46px");
            }
        }

        /// <summary>
        /// Renders a div sized from the control's current width and height. The div holds a table
        /// with the type name, the site name and the two static messages. Any exception, such as
        /// one from a missing Site, renders the exception text instead.
        /// </summary>
        public override string GetDesignTimeHtml()
        {
            string str = null;
            try
            {
                StringBuilder builder = new StringBuilder();
                builder.Append("<div style=\"width: ").Append(_webViewer.Width.ToString()).Append(";");
                builder.Append(" height: ").Append(_webViewer.Height.ToString()).Append(";");
                builder.Append("font:messagebox;color:buttontext;background-color:buttonface;border: solid 1px;border-left-color:buttonhighlight;border-right-color:buttonshadow;border-top-color:buttonhighlight;border-bottom-color:buttonshadow");
                builder.Append("\">");
                builder.AppendFormat
                    (
                     "<table cellpadding=5 cellspacing=0 style=\"font:messagebox;color:buttontext;background-color:buttonface;\">\r\n" +
                     "<tr><td><span style=\"font-weight:bold\">{0}</span> - {1}</td></tr>\r\n" +
                     "<tr><td>{2}</td></tr>\r\n" +
                     "<tr><td>{3}</td></tr>\r\n" +
                     "</table>",
                     _webViewer.GetType().Name,
                     _webViewer.Site.Name,
                     reportDesc, handlerDesc

                    );
                str = builder.ToString();

            }
            catch (Exception ex)
            {
                str = GetErrorDesignTimeHtml(ex);
            }

            return str;

        }

        protected override string GetErrorDesignTimeHtml(Exception e)
        {
            return CreatePlaceHolderDesignTimeHtml("<b>" + e.ToString() + "</b>");
        }

        /// <summary>
        /// Every change marks the designer dirty, but only Height or Width changes rebuild the
        /// design-time HTML.
        /// </summary>
        public override void OnComponentChanged(object sender, ComponentChangedEventArgs ce)
        {
            base.IsDirty = true;
            switch (ce.Member != null ? ce.Member.Name : null)
            {
                case "Height":
                case "Width":
                    {
                        base.UpdateDesignTimeHtml();
                        break;
                    }
            }
            base.OnComponentChanged(sender, ce);
        }

        /// <summary>
        /// The base properties must contain Report, because its attributes are read without a null
        /// check. Two attributes are appended to copies of the existing ones. The new descriptor is
        /// created on the designer type, so the property grid reads and writes this designer's
        /// Report rather than the control's own.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            PropertyDescriptor descriptor = (PropertyDescriptor)properties["Report"];
            System.ComponentModel.AttributeCollection attributes = descriptor.Attributes;
            int length = attributes.Count;
            Attribute[] attrs = new Attribute[length + 2];
            attributes.CopyTo(attrs, 0);
            attrs[length] = new TypeConverterAttribute(typeof(ReportTypeConverter));
            attrs[length + 1] = new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden);
            descriptor = TypeDescriptor.CreateProperty(this.GetType(), "Report", typeof(object), attrs);
            if (descriptor != null)
            {
                properties["Report"] = descriptor;
            }
        }

    }
}
