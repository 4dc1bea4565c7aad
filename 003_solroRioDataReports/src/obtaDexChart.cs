namespace solroRio.DataReports
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>Class representing the chart control. </summary>
    [DefaultProperty("Chart")]
    public class obtaDexChart : obtaDexControl
    {
        /// <summary>
        /// Set by UpdateChart; null until it runs and again whenever rendering fails.
        /// </summary>
        private Image image;
        private ImageFormat imageFormat = ImageFormat.Png;
        private ChartEx chart;
        private obtaDexField field;

        public obtaDexChart()
        {
            this.ctype = ControlType.Chart;
        }

        public obtaDexChart(string name): this() 
        {
            this.Name = name;
        }

        /// <summary>Sets the Data field to which this control is binded to. </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public obtaDexField Field
        {
            set { this.field = value; }
        }

        /// <summary>Sets or Gets the Chart Control </summary>
        [Description("Sets or Gets the Chart")]
        [Category("Chart-Design")]
        public ChartEx Chart
        {
            get { return this.chart; }
            set { this.chart = value; }
        }

        /// <summary> 
        /// Sets or Gets the Image format to which this control is stored in the report definition. 
        /// The possible schema values are Bmp, Emf, EmfDual, EmfPlus,
        /// Exif, Gif, Icon, Jpeg, MemoryBmp, Png, Tiff, Wmf 
        /// </summary>
        [PropertyMode(EditMode.Editable)]
        [Description("Sets or Gets the Chart ImageFromat")]
        [Category("Chart-Design")]
        public ImageFormat ImageFormat
        {
            get { return this.imageFormat; }
            set { this.imageFormat = value; }
        }

        /// <summary>
        /// Designer serialization writes ImageFormat only when it differs from the Png default set
        /// above.
        /// </summary>
        public bool ShouldSerializeImageFormat()
        {
            return (this.ImageFormat != ImageFormat.Png);  
        }

        /// <summary> Returns the image created from the previous pass </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image ChartImage
        {
            get { return this.image; }
        }

        public override void OnPaint(object sender, PaintEventArgs e)
        {            
            // Without a chart, nothing is drawn, and the base paint and border are
            // skipped too.
            if (this.chart == null)
                return;

            Graphics  Canvas = e.Graphics;
            // The original clip is kept so the finally block can restore it, even if saving the
            // image throws.
            Region Current = Canvas.Clip;
            MemoryStream ms = null;
            Image img = null;

            try
            {
                // The chart is placed at its origin and sized to this control, so the saved image
                // lines up with the control's bounds.
                this.chart.Top = 0;
                this.chart.Left = 0;

                this.chart.Width  =  (int) this.Width;
                this.chart.Height = (int) this.Height;

                ms = new MemoryStream();

                this.chart.SaveImage(ms, this.imageFormat);

                img = Image.FromStream(ms);
                // Clipping to the control's rectangle keeps the image from drawing outside the
                // control.
                Canvas.Clip = new Region(new Rectangle((int)this.Left, (int) this.Top, (int)this.Width, (int)this.Height));
                Canvas.DrawImage(img, (int)this.Left, (int)this.Top);
            }
            finally
            {
                Canvas.Clip = Current;
                if (img != null)
                    img.Dispose();

                if (ms != null)
                {
                    ms.Close();
                    ms.Dispose();
                }
            }

            // These run after the clip is restored, so they are not limited to the chart's
            // rectangle.
            base.OnPaint(sender, e);
            this.Border.Render(Canvas, this.Bounds);
                     
        }

        public void UpdateChart()
        {
            MemoryStream ms = null;
            
            try
            {
                Graphics Canvas = Helper.CreateGraphics();

                this.chart.Top = 0;
                this.chart.Left = 0;

                // When Rendering is set, the size is scaled before truncation, so a Width of 2.5
                // gives 240 pixels; otherwise 2.5 is truncated to 2.
                this.chart.Width  = (int) (this.Width  * (this.Rendering? 96f : 1f));
                this.chart.Height = (int) (this.Height * (this.Rendering? 96f : 1f));

                ms = new MemoryStream();
                this.chart.SaveImage(ms, this.imageFormat);

                // The stream is left open on success, because an image from Image.FromStream needs
                // its stream for the image's lifetime.
                this.image = Image.FromStream(ms);
            }
            catch
            {
                // Any failure, including a null chart, leaves ChartImage null rather than holding
                // an older image.
                this.image = null;
                if (ms != null)
                    ms.Dispose();
            }
        }
    } //obtaDexChart Class
} //namespace solroRio.DataReports
