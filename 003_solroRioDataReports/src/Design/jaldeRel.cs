/*
 * Exposes a report's printing settings as designer properties, each read and written through the
 * inherited pageSettings object. The margin properties are hidden from the property grid, from
 * editor completion and from designer code generation. Collate, Duplex, DefaultPaperSize,
 * DefaultPaperSource and PaperSource stay serializable. Their persistence is gated either by
 * DefaultValue attributes or by ShouldSerialize methods, which the component-model serializer
 * finds by name.
 */
using solroRio.DataReports;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Data.OracleClient;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;

namespace solroRio.DataReports.Design
{
    /// <summary>
    /// Designer-side report type; all printing settings read and write through pageSettings.
    /// </summary>
    [ToolboxItemFilter("solroRio.DataReports", ToolboxItemFilterType.Prevent)]
    [Designer("solroRio.DataReports.Design.a253, solroRio.DataReports.Design, Version=7.7.0.0, Culture=neutral, PublicKeyToken=40b2134825d59165", typeof (IRootDesigner))]
    [ToolboxItem(false)]
    [RootDesignerSerializer("solroRio.DataReports.Design.a254,  solroRio.DataReports.Design, Version=7.7.0.0, Culture=neutral, PublicKeyToken=40b2134825d59165", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", true)]
    public class jaldeRel : solroRio.DataReports.jaldeRel
    {
        /// <summary>
        /// Adds no setup of its own; pageSettings comes from the base report type.
        /// </summary>
        public jaldeRel()
        {
        }

        /// <summary>
        /// Hidden from browsing, completion and code generation, so the designer never writes this
        /// margin out as its own assignment; reads and writes go straight to pageSettings.Margins.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public float MarginBottom
        {
            get
            {
                return pageSettings.Margins.Bottom;
            }
            set
            {
                pageSettings.Margins.Bottom = value;
            }
        }

        /// <summary>
        /// Same hiding as MarginBottom; forwards to the left margin of pageSettings.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float MarginLeft
        {
            get
            {
                return pageSettings.Margins.Left;
            }
            set
            {
                pageSettings.Margins.Left = value;
            }
        }

        /// <summary>
        /// Same hiding as MarginBottom; forwards to the right margin of pageSettings.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float MarginRight
        {
            get
            {
                return pageSettings.Margins.Right;
            }
            set
            {
                pageSettings.Margins.Right = value;
            }
        }

        /// <summary>
        /// Same hiding as MarginBottom; forwards to the top margin of pageSettings.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float MarginTop
        {
            get
            {
                return pageSettings.Margins.Top;
            }
            set
            {
                pageSettings.Margins.Top = value;
            }
        }

        /// <summary>
        /// Not shown in the property grid but still serialized, subject to ShouldSerializeCollate.
        /// </summary>
        [Browsable(false)]
        public PrinterCollate Collate
        {
            get
            {
                return pageSettings.Collate;
            }
            set
            {
                pageSettings.Collate = value;
            }
        }

        /// <summary>
        /// Found by naming convention; the value is written only when it differs from
        /// PrinterCollate.Default, so a report left at Default emits no Collate assignment.
        /// </summary>
        public bool ShouldSerializeCollate()
        {
            return Collate != PrinterCollate.Default;
        }

        /// <summary>
        /// With DefaultValue(true) the serializer omits this property while it is true and writes
        /// it only once it is set to false.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(true)]
        public bool DefaultPaperSize
        {
            get
            {
                return pageSettings.DefaultPaperSize;
            }
            set
            {
                pageSettings.DefaultPaperSize = value;
            }
        }

        /// <summary>
        /// Same rule as DefaultPaperSize: persisted only when false. ShouldSerializePaperSource
        /// also reads this flag.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(true)]
        public bool DefaultPaperSource
        {
            get
            {
                return pageSettings.DefaultPaperSource;
            }
            set
            {
                pageSettings.DefaultPaperSource = value;
            }
        }

        [Browsable(false)]
        public PrinterDuplex Duplex
        {
            get
            {
                return pageSettings.Duplex;
            }
            set
            {
                pageSettings.Duplex = value;
            }
        }

        /// <summary>
        /// Duplex is written only when it is not PrinterDuplex.Default.
        /// </summary>
        public bool ShouldSerializeDuplex()
        {
            return Duplex != PrinterDuplex.Default;
        }

        [Browsable(false)]
        public PaperSourceKind PaperSource
        {
            get
            {
                return pageSettings.PaperSource;
            }
            set
            {
                pageSettings.PaperSource = value;
            }
        }

        /// <summary>
        /// Decided by the DefaultPaperSource flag, not by PaperSource's own value: a PaperSource
        /// set while DefaultPaperSource is true is not written out.
        /// </summary>
        public bool ShouldSerializePaperSource()
        {
            return !pageSettings.DefaultPaperSource;
        }
    }
}
