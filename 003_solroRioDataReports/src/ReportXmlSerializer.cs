/*
 * Converts a report to and from XML. Saving writes the report's sections, controls, page settings,
 * data source, scripting, watermark, cross-section controls and parameter items as elements whose
 * attributes come from component-model property descriptors, buffering the output in memory and
 * passing it on only after the whole document is written. Loading parses the XML into an
 * XmlDocument, dispatches each root child by name, and creates sections and controls from their
 * Type and Name attributes, optionally through a designer host. A root Version whose major part is
 * below 7 switches on decimal-comma conversion, and connection strings are Base64-encoded or
 * encrypted with a caller-supplied key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using System.Drawing.Design;
using System.Xml;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.Data.Odbc;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms.DataVisualization.Charting;

namespace solroRio.DataReports
{
    /// <summary>
    /// 报表序列化
    /// </summary>
    internal class ReportXmlSerializer
    {
        /// <summary>
        /// 数字逗号转换的正则表达式
        /// </summary>
        private static Regex DecimalCommaRegex = new Regex(@"([0-9])(,)([0-9])", RegexOptions.IgnoreCase);
        /// <summary>
        /// 保存了需要进行逗点转换的属性名称
        /// </summary>
        private static Dictionary<string, bool> CommaConvertedProperties = null;

        /// <summary>
        /// 写报表
        /// </summary>
        /// <param name="stream">数据流</param>
        /// <param name="report">报表</param>
        /// <param name="key">ConnectionString的加密密钥</param>
        internal static void SaveToStream(ref Stream stream, jaldeRel report, String key)
        {
            // The report is serialised into a private MemoryStream first, and the target stream
            // receives bytes only when WriteReport returns true. WriteReport flushes the writer
            // before returning, so the buffer holds the complete document when it is copied. The
            // caller's stream is written to but not closed here.
            using (MemoryStream buffer = new MemoryStream())
            {
                // The writer wraps the buffer, so closing it in the finally block also closes the
                // buffer; by then the bytes have already been copied out.
                XmlTextWriter writer = new XmlTextWriter(buffer, Encoding.UTF8);
                try
                {
                    //2007.03.20
                    //带unicode编码的XmlTextWriter的输出好象有问题，解决的方式就是先输出到MemoryStream中，然后保存到文件中去。
                    bool saved = ReportXmlSerializer.WriteReport(ref writer, ref report, key);
                    if (saved)
                    {
                        buffer.Seek(0,SeekOrigin.Begin);
                        // MemoryStream.WriteTo copies the buffer's whole contents whatever its
                        // current position.
                        buffer.WriteTo(stream);
                    }
                }
                catch (Exception ex)
                {
                    throw;
                }
                finally
                {
                    if (writer != null)
                        writer.Close();
                }
            }
        }

        /// <summary>
        /// 写报表
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="report">报表</param>
        /// <param name="key">ConnectionString的加密密钥</param>
        internal static void SaveToFile(String fileName, jaldeRel report, String key)
        {
            // The reader and the writer share one buffer. The writer fills it, then the reader
            // decodes it as UTF-8 text for File.WriteAllText, which encodes the string as UTF-8
            // again.
            using (MemoryStream buffer = new MemoryStream())
            {
                StreamReader reader = new StreamReader(buffer, Encoding.UTF8);

                XmlTextWriter writer = new XmlTextWriter(buffer, Encoding.UTF8);

                try
                {
                    //2007.03.20
                    //带unicode编码的XmlTextWriter的输出好象有问题，解决的方式就是先输出到MemoryStream中，然后保存到文件中去。
                    bool saved = ReportXmlSerializer.WriteReport(ref writer, ref report, key);
                    if (saved)
                    {
                        // The buffer must be rewound so that ReadToEnd returns the whole
                        // document. The file is opened (and an earlier one replaced) only now.
                        buffer.Seek(0,SeekOrigin.Begin);
                        File.WriteAllText(fileName, reader.ReadToEnd(), Encoding.UTF8);
                    }
                }
                catch (Exception ex)
                {
                    throw;
                }
                finally
                {
                    if (writer != null)
                    {
                        writer.Close();
                    }

                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 保存报表
        /// </summary>
        /// <param name="writer">输出流</param>
        /// <param name="report">报表</param>
        /// <param name="key">ConnectionString的加密密钥</param>
        /// <returns>bool</returns>
        private static bool WriteReport(ref XmlTextWriter writer, ref jaldeRel report, String key)
        {
            // The document is written in a fixed order: the root element with the report version,
            // every section with its controls, page settings, data source, scripting, watermark,
            // cross-section controls, then parameter items. The method returns true after a
            // successful flush, and any exception reaches the caller.
            SectionCollection sections = report.Sections;
            try
            {
                //Set Formating and indenting
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 2;
                writer.WriteStartDocument();
                writer.WriteComment("solroRio Ltd Data-Reports.NET");
                writer.WriteStartElement("DataReports", "www.solroRio.com");
                // LoadReport parses this Version attribute to decide whether a file is pre-7 and
                // needs decimal-comma conversion. A major version below 7 triggers it.
                writer.WriteAttributeString("Version", report.Version);
                for (int i = 0; i < sections.Count; i++)
                {
                    Section section = sections[i];
                    // Sections are written in collection order and LoadReport appends them in the
                    // same order, so band order survives a round trip.
                    ReportXmlSerializer.WriteSection(ref writer, ref section);
                }
                {
                    PageSettings pageSettings = report.PageSetting;
                    ReportXmlSerializer.WritePageSettings(ref writer, ref pageSettings);
                }
                //DataSource
                writer.WriteStartElement("DataSource");
                // With no data adapter the DataSource element is still written, but empty.
                // LoadDataSource then leaves the report's adapter unset, because it needs both
                // CommandText and ConnectionString.
                if (report.DataAdapter != null)
                {
                    String adaptorType = String.Empty;
                    String commandText = String.Empty;
                    String connectionString = String.Empty;
                    // hasCommand becomes true only when the adapter is one of the four recognised
                    // types and has a SelectCommand. Otherwise no attributes are written, even for
                    // a non-null adapter of some other type.
                    bool hasCommand = false;
                    if ((report.DataAdapter as OleDbDataAdapter) != null)
                    {
                        // The codes 1 to 4 stand for OleDb, SqlClient, OracleClient and Odbc in
                        // the order of these branches. LoadDataSource passes the stored code to
                        // DataBinder.CreateDataAdapter and assumes "1" when the attribute is
                        // absent.
                        adaptorType = "1";
                        //OleDb
                        OleDbDataAdapter oleDbAdapter = ((OleDbDataAdapter)(report.DataAdapter));
                        if (oleDbAdapter.SelectCommand != null)
                        {
                            hasCommand = true;
                            // A null or empty CommandText leaves commandText as String.Empty. That
                            // value is still encoded and written, so the attribute is present
                            // whenever hasCommand is set.
                            if (oleDbAdapter.SelectCommand.CommandText != null
                                && oleDbAdapter.SelectCommand.CommandText.Length > 0)
                            {
                                commandText = oleDbAdapter.SelectCommand.CommandText;
                            }
                            if ((oleDbAdapter.SelectCommand.Connection != null)
                                && (oleDbAdapter.SelectCommand.Connection.ConnectionString != null)
                                && (oleDbAdapter.SelectCommand.Connection.ConnectionString.Length > 0))
                            {
                                connectionString = oleDbAdapter.SelectCommand.Connection.ConnectionString;
                            }
                        }
                    }
                    else if ((report.DataAdapter as SqlDataAdapter) != null)
                    {
                        adaptorType = "2";
                        //SqlClient
                        SqlDataAdapter sqlAdapter = ((SqlDataAdapter)(report.DataAdapter));
                        if (sqlAdapter.SelectCommand != null)
                        {
                            hasCommand = true;
                            if (sqlAdapter.SelectCommand.CommandText != null
                                && sqlAdapter.SelectCommand.CommandText.Length > 0)
                            {
                                commandText = sqlAdapter.SelectCommand.CommandText;
                            }
                            if ((sqlAdapter.SelectCommand.Connection != null)
                                && (sqlAdapter.SelectCommand.Connection.ConnectionString != null)
                                && (sqlAdapter.SelectCommand.Connection.ConnectionString.Length > 0))
                            {
                                connectionString = sqlAdapter.SelectCommand.Connection.ConnectionString;
                            }
                        }
                    }
                    else if ((report.DataAdapter as OracleDataAdapter) != null)
                    {
                        adaptorType = "3";
                        //OracleClient
                        OracleDataAdapter oracleAdapter = ((OracleDataAdapter)(report.DataAdapter));
                        if (oracleAdapter.SelectCommand != null)
                        {
                            hasCommand = true;
                            if (oracleAdapter.SelectCommand.CommandText != null
                                && oracleAdapter.SelectCommand.CommandText.Length > 0)
                            {
                                commandText = oracleAdapter.SelectCommand.CommandText;
                            }
                            if ((oracleAdapter.SelectCommand.Connection != null)
                                && (oracleAdapter.SelectCommand.Connection.ConnectionString != null)
                                && (oracleAdapter.SelectCommand.Connection.ConnectionString.Length > 0))
                            {
                                connectionString = oracleAdapter.SelectCommand.Connection.ConnectionString;
                            }
                        }
                    }
                    else if ((report.DataAdapter as OdbcDataAdapter) != null)
                    {
                        adaptorType = "4";
                        OdbcDataAdapter odbcAdapter = ((OdbcDataAdapter)(report.DataAdapter));
                        if (odbcAdapter.SelectCommand != null)
                        {
                            hasCommand = true;
                            if (odbcAdapter.SelectCommand.CommandText != null
                                && odbcAdapter.SelectCommand.CommandText.Length > 0)
                            {
                                commandText = odbcAdapter.SelectCommand.CommandText;
                            }
                            if ((odbcAdapter.SelectCommand.Connection != null)
                                && (odbcAdapter.SelectCommand.Connection.ConnectionString != null)
                                && (odbcAdapter.SelectCommand.Connection.ConnectionString.Length > 0))
                            {
                                connectionString = odbcAdapter.SelectCommand.Connection.ConnectionString;
                            }
                        }
                    }
                    if (hasCommand)
                    {
                        // AdaptorType is written only together with CommandText and
                        // ConnectionString, so a DataSource element has either all three
                        // attributes or none.
                        writer.WriteAttributeString("AdaptorType", adaptorType);
                        // CommandText is Base64-encoded through Helper.EncodeBase64Unicode, so
                        // quotes and other characters in the SQL stay within a plain attribute
                        // value. LoadDataSource reverses this with DecodeBase64Unicode.
                        writer.WriteAttributeString("CommandText", Helper.EncodeBase64Unicode(commandText));
                        // With no key the connection string is only Base64-encoded; with a key it
                        // goes through Helper.EncryptString. Loading must use the same key,
                        // because LoadDataSource chooses between DecodeBase64Unicode and
                        // DecryptString by the same test on the key it receives.
                        writer.WriteAttributeString("ConnectionString", Helper.IsNullString(key)?Helper.EncodeBase64Unicode(connectionString):Helper.EncryptString(key,connectionString));
                    }
                }
                writer.WriteEndElement();
                //Scripting
                writer.WriteStartElement("Scripting");
                // The language is written with the enum's ToString. LoadScripting recognises only
                // "VB" and "CSharp", so any other text leaves the report's language unchanged on
                // load.
                writer.WriteAttributeString("Lang", report.ScriptLanguage.ToString());
                if (!Helper.IsNullString(report.Script))
                {
                    // The script body is Base64-encoded, and the attribute is left out when
                    // Helper.IsNullString reports the script as empty.
                    writer.WriteAttributeString("Script", Helper.EncodeBase64Unicode(report.Script));
                }
                if (report.ScriptRefAssemblies != null)
                {
                    // Assembly and namespace lists are stored as one Base64 string of '|'-joined
                    // names (see JoinStrings). A non-null empty array is written as an empty
                    // attribute, not omitted.
                    writer.WriteAttributeString("RefAssemblies", ReportXmlSerializer.JoinStrings(report.ScriptRefAssemblies));
                }
                if (report.ScriptRefNameSpaces != null)
                {
                    writer.WriteAttributeString("RefNameSpaces", ReportXmlSerializer.JoinStrings(report.ScriptRefNameSpaces));
                }
                writer.WriteEndElement();
                {
                    // WriteWaterMark writes nothing when the watermark is null or when none of its
                    // properties needs serialising.
                    WaterMark waterMark = report.WaterMark;
                    ReportXmlSerializer.WriteWaterMark(ref writer, ref waterMark);
                }
                //CrossSectionControls
                writer.WriteStartElement("CrossSectionControls");
                if (report.CrossSectionControls != null && report.CrossSectionControls.Count > 0)
                {
                    for (int i = 0; i < report.CrossSectionControls.Count; i++)
                    {
                        obtaDexControl control = report.CrossSectionControls[i];
                        ReportXmlSerializer.WriteControl(ref writer, ref control);
                    }
                }
                writer.WriteEndElement();
                //ParameterItems
                if (report.ParameterItems.Count > 0)
                {
                    // ParameterItems is left out entirely when the report has no items, unlike
                    // most other elements; loading then adds none.
                    writer.WriteStartElement("ParameterItems");
                    foreach (ParameterItem item in report.ParameterItems)
                    {
                        ReportXmlSerializer.WriteParameterItem(ref writer, item);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndDocument();
                // The flush is required: without it, part of the document can still sit in the
                // writer's buffer when the caller copies or reads the MemoryStream.
                writer.Flush();
                return true;
            }
            catch (Exception ex)
            {
                throw;
            }
            return false;
        }

        /// <summary>
        /// 保存Section
        /// </summary>
        /// <param name="writer">输出流</param>
        /// <param name="section">报表的Section</param>
        private static void WriteSection(ref XmlTextWriter writer, ref Section section)
        {
            // Type and Name are written first and in that order, because CreateSection reads
            // Attributes[0] and [1] by position and LoadSection starts its property loop at index
            // 2. GroupFields for a group header comes next, then the properties. A Detail section
            // adds a MultiColumn child before its Control children.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(section);
            writer.WriteStartElement("Section");
            writer.WriteAttributeString("Type", section.Type.ToString());
            writer.WriteAttributeString("Name", section.Name);
            //针对GroupHeader作特殊处理
            if (section.Type == SectionType.GroupHeader)
            {
                // GroupFields is written through JoinStrings instead of a property converter.
                // LoadSection reverses it with SplitStrings when it meets this attribute name.
                String[] groupFields = ((GroupHeader)section).GroupFields;
                if (groupFields != null && groupFields.Length > 0)
                {
                    writer.WriteAttributeString("GroupFields", ReportXmlSerializer.JoinStrings(groupFields));
                }
            }
            foreach (PropertyDescriptor property in properties)
            {
                // Only properties marked with PropertyModeAttribute.EditableFlag and holding
                // non-default values are stored. A property left at its default is absent from the
                // file, and on load it keeps whatever value the newly created section starts with.
                if (property.Attributes.Contains(PropertyModeAttribute.EditableFlag) && property.ShouldSerializeValue(section))
                {
                    // FormatValue receives section.Rendering, so the scaled values of a rendered
                    // section are multiplied back into design units before conversion.
                    writer.WriteAttributeString(property.Name, ReportXmlSerializer.FormatValue(property, section, section.Rendering));
                }
            }
            //保存Detail栏位的MultiColumn
            if (section.Type == SectionType.Detail)
            {
                // The MultiColumn child has no Type or Name attribute, which is how LoadSection
                // tells it apart from the Control children that follow.
                ReportXmlSerializer.WriteMultiColumn(ref writer, ((Detail)(section)).MultiColumn);
            }
            for (int i = 0; i < section.Controls.Count; i++)
            {
                obtaDexControl control = section.Controls[i];
                ReportXmlSerializer.WriteControl(ref writer, ref control);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// 保存Control
        /// </summary>
        /// <param name="writer">输出流</param>
        /// <param name="control">报表控件</param>
        private static void WriteControl(ref XmlTextWriter writer, ref obtaDexControl control)
        {
            // This method mirrors WriteSection: Type and Name first, then editable non-default
            // properties, then one extra that depends on the kind of control. A cross-section
            // control stores the names of its start and end sections. A chart stores its whole
            // definition as Base64 of the chart serializer output, and a sub-report stores its
            // parameter bindings as a delimited string.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(control);
            writer.WriteStartElement("Control");
            writer.WriteAttributeString("Type", control.Type.ToString());
            writer.WriteAttributeString("Name", control.Name);
            foreach (PropertyDescriptor property in properties)
            {
                if (property.Attributes.Contains(PropertyModeAttribute.EditableFlag) && property.ShouldSerializeValue(control))
                {
                    writer.WriteAttributeString(property.Name, ReportXmlSerializer.FormatValue(property, control, control.Rendering));
                }
            }
            //保存Cross-Section-Control的开始-结束栏位
            if (control.IsCrossSectionControl)
            {
                // This branch is chosen by IsCrossSectionControl alone, so a control flagged that
                // way must be a CrossSectionControl.
                CrossSectionControl crossSectionControl = ((CrossSectionControl)(control as CrossSectionControl));
                if (crossSectionControl.StartSection != null)
                {
                    // Sections are referenced by Name, and LoadCrossSectionControls looks them up
                    // with report.Sections[name]. The stored name therefore has to match a section
                    // of the loaded report.
                    writer.WriteAttributeString("StartSection", crossSectionControl.StartSection.Name);
                }
                if (crossSectionControl.EndSection != null)
                {
                    writer.WriteAttributeString("EndSection", crossSectionControl.EndSection.Name);
                }
            }
            //针对Chart作特殊处理
            else if (control.Type == ControlType.Chart)
            {
                // The chart is copied with CloneChart, and Serializer.Content is set on the copy,
                // so the control's own chart serializer settings are not changed.
                Chart chart = ReportXmlSerializer.CloneChart(((obtaDexChart)(control)).Chart);
                if (chart != null)
                {
                    using (MemoryStream chartStream = new MemoryStream())
                    {
                        chart.Serializer.Content = SerializationContents.Default;
                        chart.Serializer.Save(chartStream);
                        // The serializer output is stored Base64-encoded in a single attribute.
                        // LoadChartProperties decodes it and loads it into the control's chart.
                        writer.WriteAttributeString("Chart", System.Convert.ToBase64String(chartStream.ToArray()));
                        chartStream.Dispose();
                    }
                }
            }
            else if (control.Type == ControlType.SubReport)
            {
                // FormatParameterBindings returns an empty string when no binding has both parts
                // set, and then no attribute is written.
                String parameterBinding = ReportXmlSerializer.FormatParameterBindings(((obtaDexSubReport)control).ParameterBinding);
                if (!String.IsNullOrEmpty(parameterBinding))
                {
                    writer.WriteAttributeString("ParameterBinding", parameterBinding);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// A generated report holds its geometry in inches (Rendering); the layout keeps design units of 1/96 inch.
        /// </summary>
        private static String FormatValue(PropertyDescriptor property, object owner, bool inches)
        {
            // When inches is true and the property uses a ScaledValueConverter, the value is
            // unboxed as a float and multiplied by 96, so such properties must hold a float. For
            // example, 1.5 becomes 144. Every other value goes to the converter unchanged, and
            // ConvertToInvariantString keeps the point as decimal separator whatever the current
            // culture.
            object value = property.GetValue(owner);
            return property.Converter.ConvertToInvariantString(inches && property.Converter is ScaledValueConverter ? (float)value * 96f : value);
        }

        /// <summary>
        /// 将SubReport的参数绑定转化到xml文件中保存的格式
        /// </summary>
        /// <param name="bindings">SubReport的参数绑定</param>
        /// <returns>保存到文件中格式String</returns>
        private static String FormatParameterBindings(List<ParameterBinding> bindings)
        {
            // Each binding with both Binding and ParameterName set becomes
            // "Binding|ParameterName", and the entries are joined with commas: bindings (F1, P1)
            // and (F2, P2) give "F1|P1,F2|P2". A single entry is returned as it is, and none gives
            // String.Empty. Names must not contain ',' or '|' if they are to split back the same
            // way in ParseParameterBindings.
            List<String> entries = new List<String>();
            foreach (ParameterBinding binding in bindings)
            {
                if (!String.IsNullOrEmpty(binding.Binding) && !String.IsNullOrEmpty(binding.ParameterName))
                {
                    entries.Add(String.Format("{0}|{1}", binding.Binding, binding.ParameterName));
                }
            }
            if (entries.Count > 0)
            {
                if (entries.Count > 1)
                {
                    return String.Join(",", entries.ToArray());
                }
                else
                {
                    return entries[0];
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// 克隆一个Chart对象
        /// </summary>
        /// <param name="source">Chart对象</param>
        /// <returns>成功克隆的Chart对象，否则为null</returns>
        private static Chart CloneChart(Chart source)
        {
            // Returns null for a null source. Otherwise every writable, browsable property is
            // copied by name onto a new Chart, and the source's annotations, chart areas, legends,
            // series and titles are added to the new chart. These are the same element objects as
            // in the source, not new ones.
            if (source == null)
                return null;
            Chart clone = new Chart();

            PropertyDescriptorCollection sourceProperties = TypeDescriptor.GetProperties(source);
            PropertyDescriptorCollection cloneProperties = TypeDescriptor.GetProperties(clone);

            foreach (PropertyDescriptor property in sourceProperties)
            {
                if (!property.IsReadOnly && property.IsBrowsable)
                {
                    PropertyDescriptor cloneProperty = cloneProperties[property.Name];
                    cloneProperty.SetValue(clone, property.GetValue(source));
                }
            }

            foreach (Annotation annotation in source.Annotations)
            {
                clone.Annotations.Add(annotation);
            }
            foreach (ChartArea chartArea in source.ChartAreas)
            {
                clone.ChartAreas.Add(chartArea);
            }
            foreach (Legend legend in source.Legends)
            {
                clone.Legends.Add(legend);
            }
            foreach (Series series in source.Series)
            {
                clone.Series.Add(series);
            }
            foreach (Title title in source.Titles)
            {
                clone.Titles.Add(title);
            }

            return clone;
        }

        /// <summary>
        /// 保存ParameterItem
        /// </summary>
        /// <param name="writer">输出流</param>
        /// <param name="item">ParameterItem条目</param>
        private static void WriteParameterItem(ref XmlTextWriter writer, ParameterItem item)
        {
            // A null item is skipped. No EditableFlag filter applies here, unlike for sections and
            // controls: every property whose ShouldSerializeValue is true is written.
            // LoadParameterItems sets back each attribute that matches a property name.
            if (item == null)
            {
                return;
            }
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(item);
            writer.WriteStartElement("Item");
            foreach (PropertyDescriptor property in properties)
            {
                if (property.ShouldSerializeValue(item))
                {
                    writer.WriteAttributeString(property.Name, property.Converter.ConvertToInvariantString(property.GetValue(item)));
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// 保存PageSetting
        /// </summary>
        /// <param name="writer">输出流</param>
        /// <param name="pageSettings">报表的PageSetting</param>
        private static void WritePageSettings(ref XmlTextWriter writer, ref PageSettings pageSettings)
        {
            // Nothing is written for null settings. The Margins property does not become one
            // attribute; WriteMargins flattens it into attributes on this same PageSettings
            // element, each name prefixed with "Margin".
            if (pageSettings != null)
            {
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(pageSettings);
                writer.WriteStartElement("PageSettings");
                foreach (PropertyDescriptor property in properties)
                {
                    if (property.ShouldSerializeValue(pageSettings))
                    {
                        if (property.Name == "Margins")
                        {
                            Margins margins = ((Margins)property.GetValue(pageSettings));
                            ReportXmlSerializer.WriteMargins(ref writer, ref margins);
                        }
                        else
                        {
                            writer.WriteAttributeString(property.Name, property.Converter.ConvertToInvariantString(property.GetValue(pageSettings)));
                        }
                    }
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// 保存Margins
        /// </summary>
        /// <param name="writer">输出流</param>
        /// <param name="margins">页边距</param>
        private static void WriteMargins(ref XmlTextWriter writer, ref Margins margins)
        {
            // This method adds attributes to the element that WritePageSettings has already opened
            // and opens none of its own. It must therefore run before any child content is written
            // into that element.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(margins);
            foreach (PropertyDescriptor property in properties)
            {
                if (property.ShouldSerializeValue(margins))
                {
                    // A Margins property named Top, for instance, would be written as MarginTop.
                    // LoadPageSettings recognises the prefix and strips its six characters to find
                    // the property again.
                    writer.WriteAttributeString("Margin" + property.Name, property.Converter.ConvertToInvariantString(property.GetValue(margins)));
                }
            }
        }

        /// <summary>
        /// MultiColumn
        /// </summary>
        /// <param name="writer">输出流</param>
        /// <param name="multiColumn">MultiColumn</param>
        private static void WriteMultiColumn(ref XmlTextWriter writer, MultiColumn multiColumn)
        {
            // The MultiColumn element is opened at the first property that needs serialising, so a
            // setting left entirely at its defaults produces no element. Values go through
            // FormatValue with multiColumn.Rendering, the same scaling rule as for section and
            // control values.
            if (multiColumn != null)
            {
                bool started = false;
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(multiColumn);
                foreach (PropertyDescriptor property in properties)
                {
                    if (property.ShouldSerializeValue(multiColumn))
                    {
                        if (!started)
                        {
                            writer.WriteStartElement("MultiColumn");
                            started = true;
                        }
                        writer.WriteAttributeString(property.Name, ReportXmlSerializer.FormatValue(property, multiColumn, multiColumn.Rendering));
                    }
                }
                if (started)
                {
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// WaterMark
        /// </summary>
        /// <param name="writer">输出流</param>
        /// <param name="waterMark">WaterMark</param>
        private static void WriteWaterMark(ref XmlTextWriter writer, ref WaterMark waterMark)
        {
            // The element is opened the same lazy way as in WriteMultiColumn, but values are
            // converted directly, with no inch scaling.
            if (waterMark != null)
            {
                bool started = false;
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(waterMark);
                foreach (PropertyDescriptor property in properties)
                {
                    if (property.ShouldSerializeValue(waterMark))
                    {
                        if (!started)
                        {
                            writer.WriteStartElement("WaterMark");
                            started = true;
                        }
                        writer.WriteAttributeString(property.Name, property.Converter.ConvertToInvariantString(property.GetValue(waterMark)));
                    }
                }
                if (started)
                {
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// 报表初始化
        /// </summary>
        /// <param name="stream">数据流</param>
        /// <param name="report">报表</param>
        /// <param name="key">ConnectionString的解密密钥</param>
        internal static void LoadFromStream(Stream stream, jaldeRel report, String key)
        {
            // No designer host is passed, so sections and controls are created with their
            // constructors instead of through IDesignerHost.CreateComponent.
            ReportXmlSerializer.LoadFromStreamWithHost(stream, report, null, key);
        }

        /// <summary>
        /// 报表初始化
        /// </summary>
        /// <param name="stream">数据流</param>
        /// <param name="report">报表</param>
        /// <param name="host">设计时的接口</param>
        /// <param name="key">ConnectionString的解密密钥</param>
        internal static void LoadFromStreamWithHost(Stream stream, jaldeRel report, IDesignerHost host, String key)
        {
            // Disposing the StreamReader also closes the caller's stream, so the stream cannot be
            // reused after loading.
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                XmlDocument document = new XmlDocument();
                // With XmlResolver set to null, DTDs and external entities referenced by the
                // document are not fetched while it loads.
                document.XmlResolver = null;
                try
                {
                    document.Load(reader);
                    // Sections and other parts are added to the report that is passed in, and
                    // nothing is cleared first. Loading into a report that already has sections
                    // therefore appends to them.
                    ReportXmlSerializer.LoadReport(document, report, host, key);
                }
                catch (Exception ex)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// 报表初始化
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="report">报表</param>
        /// <param name="key">ConnectionString的解密密钥</param>
        internal static void LoadFromFile(String fileName, jaldeRel report, String key)
        {
            // Works like LoadFromStream but reads the file by path, and no designer host is used.
            ReportXmlSerializer.LoadFromFileWithHost(fileName, report, null, key);
        }

        /// <summary>
        /// 报表初始化
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="report">报表</param>
        /// <param name="host">设计时的接口</param>
        /// <param name="key">ConnectionString的解密密钥</param>
        internal static void LoadFromFileWithHost(String fileName, jaldeRel report, IDesignerHost host, String key)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            try
            {
                // XmlDocument.Load opens and reads the file itself, and parse errors reach the
                // caller.
                document.Load(fileName);
                ReportXmlSerializer.LoadReport(document, report, host, key);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// 报表初始化
        /// </summary>
        /// <param name="document">XmlDocument对象</param>
        /// <param name="report">报表</param>
        /// <param name="host">设计时的接口</param>
        /// <param name="key">ConnectionString的解密密钥</param>
        private static void LoadReport(XmlDocument document, jaldeRel report, IDesignerHost host, String key)
        {
            //处于兼容性的问题，需将原来的（逗点）转换成(小数点)
            if (CommaConvertedProperties == null)
            {
                // The set of property names whose pre-7 values may hold decimal commas is built on
                // the first load and shared by all later loads.
                CommaConvertedProperties = new Dictionary<string, bool>(0x14);
                CommaConvertedProperties.Add("TextFont", true);
                CommaConvertedProperties.Add("LineWeight", true);
                CommaConvertedProperties.Add("Gutter", true);
            }
            bool isOldVersion = false;
            #region 根据不同的报表文件版本,作相应的替换
            SectionCollection sections = report.Sections;
            // Only the part of Version before the first point counts. "6.5" gives major 6 and
            // marks the file as old, while "7.0" does not. A missing, empty or non-numeric version
            // counts as current, so no comma conversion happens.
            XmlNode versionNode = document.DocumentElement.Attributes.GetNamedItem("Version");
            if (versionNode != null)
            {
                String version = versionNode.Value;
                if (!Helper.IsNullString(version))
                {
                    String[] versionParts = version.Split('.');
                    int majorVersion = 0;
                    if (versionParts != null && versionParts.Length > 0 && int.TryParse(versionParts[0], out majorVersion) && majorVersion < 7)
                    {
                        isOldVersion = true;
                    }
                }
            }
            #endregion
            // Root children are handled by element name in file order, and unknown names are
            // ignored. Sections come first in saved files, so they already exist when
            // CrossSectionControls resolves its section names.
            foreach (XmlElement element in document.DocumentElement.ChildNodes)
            {
                if (element.Name == "Section")
                {
                    // Type and Name are taken from the first two attributes by position, matching
                    // the order WriteSection writes them. The section is filled before it is added
                    // to the report.
                    Section section = (Section)ReportXmlSerializer.CreateSection(element.Attributes[0].Value, element.Attributes[1].Value, host);
                    ReportXmlSerializer.LoadSection(element, section, host, isOldVersion);
                    sections.Add(section);
                }
                else if (element.Name == "DataSource")
                {
                    // The key must be the one used when saving, or the connection string cannot be
                    // restored.
                    ReportXmlSerializer.LoadDataSource(report, element, key, isOldVersion);
                }
                else if (element.Name == "PageSettings")
                {
                    ReportXmlSerializer.LoadPageSettings(element, ref report, isOldVersion);
                }
                else if (element.Name == "Scripting")
                {
                    ReportXmlSerializer.LoadScripting(element, ref report);
                }
                else if (element.Name == "WaterMark")
                {
                    ReportXmlSerializer.LoadWaterMark(element, ref report, isOldVersion);
                }
                else if (element.Name == "CrossSectionControls")
                {
                    ReportXmlSerializer.LoadCrossSectionControls(element, ref report, host, isOldVersion);
                }
                else if (element.Name == "ParameterItems")
                {
                    ReportXmlSerializer.LoadParameterItems(element, ref report);
                }
            }
        }

        /// <summary>
        /// 加载ParameterItem集合
        /// </summary>
        /// <param name="itemsElement">包含ParameterItem集合的XmlElement对象</param>
        /// <param name="report">报表对象</param>
        private static void LoadParameterItems(XmlElement itemsElement, ref jaldeRel report)
        {
            // Each Item child becomes a new ParameterItem and is appended to the report's existing
            // collection. Attributes without a matching property are ignored, and values go
            // through the property's converter using the invariant culture.
            foreach (XmlNode node in itemsElement.ChildNodes)
            {
                if (node.Name == "Item")
                {
                    ParameterItem item = new ParameterItem();
                    PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(item);
                    PropertyDescriptor property;
                    foreach (XmlAttribute attribute in node.Attributes)
                    {
                        if (attribute.Name != null && attribute.Value != null)
                        {
                            property = properties[attribute.Name];
                            if (property != null)
                            {
                                property.SetValue(item, property.Converter.ConvertFromInvariantString(attribute.Value));
                            }
                        }
                    }
                    report.ParameterItems.Add(item);
                }
            }
        }

        /// <summary>
        /// 加载报表的脚本
        /// </summary>
        /// <param name="scriptingElement">包含Scripting信息的XmlElement对象</param>
        /// <param name="report">报表对象</param>
        private static void LoadScripting(XmlElement scriptingElement, ref jaldeRel report)
        {
            // Attributes are handled by name, in any order. A missing Script or list attribute
            // leaves the report's current value, and "Lang" values other than VB and CSharp are
            // ignored.
            foreach (XmlAttribute attribute in scriptingElement.Attributes)
            {
                if (attribute.Name == "Lang")
                {
                    if (attribute.Value == "VB")
                    {
                        report.ScriptLanguage = ScriptLanguage.VB;
                    }
                    else if (attribute.Value == "CSharp")
                    {
                        report.ScriptLanguage = ScriptLanguage.CSharp;
                    }
                }
                else if (attribute.Name == "Script")
                {
                    report.Script = Helper.DecodeBase64Unicode(attribute.Value);
                }
                else if (attribute.Name == "RefAssemblies")
                {
                    // SplitStrings decodes the Base64 and splits on '|', reversing JoinStrings.
                    report.ScriptRefAssemblies = ReportXmlSerializer.SplitStrings(attribute.Value);
                }
                else if (attribute.Name == "RefNameSpaces")
                {
                    report.ScriptRefNameSpaces = ReportXmlSerializer.SplitStrings(attribute.Value);
                }
            }
        }

        /// <summary>
        /// 加载section集合
        /// </summary>
        /// <param name="sectionElement">包含Section的XmlELement对象</param>
        /// <param name="section">section对象</param>
        /// <param name="host">设计时的接口</param>
        /// <param name="isOldVersion">文件版本是否<7.0</param>
        private static void LoadSection(XmlElement sectionElement, Section section, IDesignerHost host, bool isOldVersion)
        {
            // Properties start at attribute index 2, which skips Type and Name. Every remaining
            // attribute is expected to name a property of the section: GroupFields on a group
            // header goes through SplitStrings, and all others go through the property's
            // converter. Child elements then become controls, each created by type and name,
            // filled, given the section as Parent and added to its Controls.
            try
            {
                PropertyDescriptor property;
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(section);
                bool isGroupHeader = (section.Type == SectionType.GroupHeader);
                bool isDetail = (!isGroupHeader && section.Type == SectionType.Detail);
                /***	Key of Sections	***/
                for (int i = 2; i < sectionElement.Attributes.Count; i++)
                {
                    XmlAttribute attribute = sectionElement.Attributes[i];
                    if (attribute.Value != null)
                    {
                        property = properties[attribute.Name];
                        property.SetValue(section, ((isGroupHeader && attribute.Name == "GroupFields") ? ReportXmlSerializer.SplitStrings(attribute.Value) : property.Converter.ConvertFromInvariantString(attribute.Value)));
                    }
                }
                /***	Controls in Sections	***/
                foreach (XmlNode node in sectionElement.ChildNodes)
                {
                    //加载Detail的MultiColumn信息
                    if (isDetail && node.Name == "MultiColumn")
                    {
                        // Only the first MultiColumn child of a Detail is loaded, because isDetail
                        // is cleared afterwards. The node has no Type or Name, so the control
                        // check below passes over it.
                        Detail detail = (Detail)section;
                        ReportXmlSerializer.LoadMultiColumn(node, ref detail, isOldVersion);
                        isDetail = false;
                    }
                    // Children without a Type or Name attribute are skipped and not treated as
                    // controls.
                    XmlAttribute typeAttribute = ((XmlAttribute)node.Attributes["Type"]);
                    XmlAttribute nameAttribute = ((XmlAttribute)node.Attributes["Name"]);
                    if (typeAttribute != null && nameAttribute != null)
                    {
                        obtaDexControl control = ((obtaDexControl)ReportXmlSerializer.CreateControl(typeAttribute.Value, nameAttribute.Value, host));
                        properties = TypeDescriptor.GetProperties(control);
                        // Charts take their own path because their Chart attribute holds
                        // serialised chart data and not a converter string.
                        if (control.Type == ControlType.Chart)
                        {
                            ReportXmlSerializer.LoadChartProperties(node, properties, (obtaDexChart)control, host, isOldVersion);
                        }
                        else
                        {
                            ReportXmlSerializer.LoadControlProperties(node, properties, control, host, isOldVersion);
                        }
                        // Parent is set before the control is added to the section's collection.
                        control.Parent = section;
                        section.Controls.Add(control);
                    }
                }
            }
            catch (Exception ex)
            {
                new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 加载报表控件集合
        /// </summary>
        /// <param name="controlsElement">包含Cross-Section-Control集合的XmlELement对象</param>
        /// <param name="report">报表对象</param>
        /// <param name="host">设计时的接口</param>
        /// <param name="isOldVersion">文件版本是否<7.0</param>
        private static void LoadCrossSectionControls(XmlElement controlsElement, ref jaldeRel report, IDesignerHost host, bool isOldVersion)
        {
            // Each child with Type and Name becomes a cross-section control, and its attributes
            // from index 2 on are applied. StartSection and EndSection are resolved by name
            // against report.Sections, so the sections must be loaded first. Every other attribute
            // with a matching property goes through the converter, with pre-7 decimal commas fixed
            // for names in CommaConvertedProperties.
            foreach (XmlNode node in controlsElement.ChildNodes)
            {
                XmlAttribute typeAttribute = ((XmlAttribute)node.Attributes["Type"]);
                XmlAttribute nameAttribute = ((XmlAttribute)node.Attributes["Name"]);
                if (typeAttribute != null && nameAttribute != null)
                {
                    CrossSectionControl control = ((CrossSectionControl)ReportXmlSerializer.CreateControl(typeAttribute.Value, nameAttribute.Value, host));
                    PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(control);
                    {
                        PropertyDescriptor property;
                        XmlAttribute attribute;
                        int i = 2;
                        for (; i < node.Attributes.Count; i++)
                        {
                            attribute = node.Attributes[i];
                            if (attribute.Value != null)
                            {
                                if (attribute.Name == "StartSection")
                                {
                                    control.StartSection = report.Sections[attribute.Value];
                                }
                                else if (attribute.Name == "EndSection")
                                {
                                    control.EndSection = report.Sections[attribute.Value];
                                }
                                else
                                {
                                    property = properties[attribute.Name];
                                    if (property != null)
                                    {
                                        // Old files may hold a decimal comma, as the section controls' values.
                                        String value = (isOldVersion && ReportXmlSerializer.CommaConvertedProperties.ContainsKey(attribute.Name)) ? ReportXmlSerializer.NormalizeDecimalSeparator(attribute.Value) : attribute.Value;
                                        property.SetValue(control, property.Converter.ConvertFromInvariantString(value));
                                    }
                                }
                            }
                        }
                    }
                    // These controls go into the report's CrossSectionControls collection, not
                    // into any section.
                    report.CrossSectionControls.Add(control);
                }
            }
        }

        /// <summary>
        /// 加载数据源属性
        /// </summary>
        /// <param name="report">报表</param>
        /// <param name="dataSourceElement">包含DataSource的XmlELement对象</param>
        /// <param name="key">ConnectionString的解密密钥</param>
        /// <param name="isOldVersion">文件版本是否<7.0</param>
        private static void LoadDataSource(jaldeRel report, XmlElement dataSourceElement, String key, bool isOldVersion)
        {
            // A missing AdaptorType is read as "1". The adapter is created only when both
            // CommandText and ConnectionString are present; otherwise the report's adapter is left
            // as it was.
            try
            {
                String adaptorType = String.Empty;
                String commandText = String.Empty;
                String connectionString = String.Empty;
                XmlAttribute adaptorTypeAttribute = ((XmlAttribute)dataSourceElement.Attributes["AdaptorType"]);
                adaptorType = ((adaptorTypeAttribute == null) ? "1" : adaptorTypeAttribute.Value);
                XmlAttribute commandTextAttribute = ((XmlAttribute)dataSourceElement.Attributes["CommandText"]);
                XmlAttribute connectionStringAttribute = ((XmlAttribute)dataSourceElement.Attributes["ConnectionString"]);
                if (commandTextAttribute != null && connectionStringAttribute != null)
                {
                    commandText = Helper.DecodeBase64Unicode(commandTextAttribute.Value);
                    // The test on key mirrors the save. An empty key means the value was only
                    // Base64-encoded; otherwise it is decrypted with the key.
                    connectionString = Helper.IsNullString(key) ? Helper.DecodeBase64Unicode(connectionStringAttribute.Value) :Helper.DecryptString(key,connectionStringAttribute.Value);
                    report.DataAdapter = DataBinder.CreateDataAdapter(adaptorType, commandText, connectionString);
                }
            }
            catch (Exception ex)
            {
                new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 加载PageSetting
        /// </summary>
        /// <param name="pageSettingsElement">包含PageSettings的XmlELement对象</param>
        /// <param name="report">报表对象</param>
        /// <param name="isOldVersion">文件版本是否<7.0</param>
        private static void LoadPageSettings(XmlElement pageSettingsElement, ref jaldeRel report, bool isOldVersion)
        {
            // Values are written into the report's existing PageSetting object; no new one is
            // created. Attributes prefixed "Margin" go to the Margins object under the name after
            // the prefix, so MarginX sets property X. Other attributes go to PageSettings
            // properties of the same name, and unmatched names are ignored.
            try
            {
                String value;
                PropertyDescriptor property;
                PageSettings pageSettings = report.PageSetting;
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(pageSettings);
                foreach (XmlAttribute attribute in pageSettingsElement.Attributes)
                {
                    if (attribute.Value != null)
                    {
                        if (attribute.Name.StartsWith("Margin"))
                        {
                            property = TypeDescriptor.GetProperties(pageSettings.Margins)[attribute.Name.Substring(6)];
                            if (property != null)
                            {
                                // In pre-7 files every margin value gets decimal-comma conversion,
                                // while other page settings are converted only when their name is
                                // in CommaConvertedProperties.
                                value = ((isOldVersion) ? ReportXmlSerializer.NormalizeDecimalSeparator(attribute.Value) : attribute.Value);
                                property.SetValue(pageSettings.Margins, property.Converter.ConvertFromInvariantString(value));
                            }
                        }
                        else
                        {
                            property = properties[attribute.Name];
                            if (property != null)
                            {
                                value =(isOldVersion && ReportXmlSerializer.CommaConvertedProperties.ContainsKey(attribute.Name))? ReportXmlSerializer.NormalizeDecimalSeparator(attribute.Value):attribute.Value;
                                property.SetValue(pageSettings, property.Converter.ConvertFromInvariantString(value));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 加载WaterMark
        /// </summary>
        /// <param name="waterMarkElement">包含WaterMark的XmlELement对象</param>
        /// <param name="report">报表</param>
        /// <param name="isOldVersion">文件版本是否<7.0</param>
        private static void LoadWaterMark(XmlElement waterMarkElement, ref jaldeRel report, bool isOldVersion)
        {
            // Each attribute sets the matching property on the report's existing WaterMark.
            // Unknown names are ignored, and no decimal-comma conversion is applied whatever the
            // version.
            try
            {
                PropertyDescriptor property;
                WaterMark waterMark = report.WaterMark;
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(waterMark);
                foreach (XmlAttribute attribute in waterMarkElement.Attributes)
                {
                    if (attribute.Value != null)
                    {
                        property = properties[attribute.Name];
                        if (property != null)
                        {
                            property.SetValue(waterMark, property.Converter.ConvertFromInvariantString(attribute.Value));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 加载Detail的MultiColumn
        /// </summary>
        /// <param name="multiColumnNode">包含Detail的MultiColumn信息的XmlNode</param>
        /// <param name="detail">Detail节</param>
        /// <param name="isOldVersion">文件版本是否<7.0</param>
        private static void LoadMultiColumn(XmlNode multiColumnNode, ref Detail detail, bool isOldVersion)
        {
            // The Detail section's existing MultiColumn is updated in place from the attributes.
            // Unmatched attribute names are ignored.
            try
            {
                PropertyDescriptor property;
                MultiColumn multiColumn = detail.MultiColumn;
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(multiColumn);
                foreach (XmlAttribute attribute in multiColumnNode.Attributes)
                {
                    if (attribute.Value != null)
                    {
                        property = properties[attribute.Name];
                        if (property != null)
                        {
                            property.SetValue(multiColumn, property.Converter.ConvertFromInvariantString(attribute.Value));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 加载报表控件的属性
        /// </summary>
        /// <param name="controlNode">包含报表控件的XmlELement对象</param>
        /// <param name="properties">属性集合</param>
        /// <param name="control">报表控件</param>
        /// <param name="host">设计时的接口</param>
        /// <param name="isOldVersion">文件版本是否<7.0</param>
        private static void LoadControlProperties(XmlNode controlNode, PropertyDescriptorCollection properties, obtaDexControl control, IDesignerHost host, bool isOldVersion)
        {
            // Attributes are applied from index 2 on, after Type and Name. For a sub-report the
            // ParameterBinding attribute is parsed into a list instead of going through a
            // converter, and the list is assigned only when at least one binding parses.
            // Attributes with no matching property are ignored.
            PropertyDescriptor property;
            XmlAttribute attribute;
            //应用程序的序列化机制不好,目前比较笨拙的处理方式是,对于拥有SubReportParameterBinding属性的控件,单独处理成文件中保存的string值
            bool isSubReport = (control.Type == ControlType.SubReport);
            /***	Attributes of Control	***/
            for (int i = 2; i < controlNode.Attributes.Count; i++)
            {
                attribute = controlNode.Attributes[i];
                if (attribute.Value != null)
                {
                    if (isSubReport && attribute.Name == "ParameterBinding")
                    {
                        List<ParameterBinding> bindings = ReportXmlSerializer.ParseParameterBindings(attribute.Value);
                        if (bindings != null && bindings.Count > 0)
                        {
                            ((obtaDexSubReport)control).ParameterBinding = bindings;
                        }
                    }
                    else
                    {
                        property = properties[attribute.Name];
                        if (property != null)
                        {
                            String value = attribute.Value;
                            // In pre-7 files, TextFont first has its decimal commas turned into
                            // points and then every ';' turned into ','. For example, "Arial;
                            // 9,75pt" becomes "Arial; 9.75pt" and then "Arial, 9.75pt". The order
                            // matters: replacing ';' first would create commas that the regex
                            // could read as decimal separators, so "9;5" would become "9.5".
                            if (isOldVersion && value != null)
                            {
                                if (attribute.Name == "TextFont")
                                {
                                    value = ReportXmlSerializer.NormalizeDecimalSeparator(value);
                                    value = value.Replace(';', ',');
                                }
                                else if (ReportXmlSerializer.CommaConvertedProperties.ContainsKey(attribute.Name))
                                {
                                    value = ReportXmlSerializer.NormalizeDecimalSeparator(value);
                                }
                            }
                            property.SetValue(control, property.Converter.ConvertFromInvariantString(value));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载报表控件的属性
        /// </summary>
        /// <param name="controlNode">包含报表控件的XmlELement对象</param>
        /// <param name="properties">属性集合</param>
        /// <param name="chart">报表控件</param>
        /// <param name="host">设计时的接口</param>
        /// <param name="isOldVersion">文件版本是否<7.0</param>
        private static void LoadChartProperties(XmlNode controlNode, PropertyDescriptorCollection properties, obtaDexChart chart, IDesignerHost host, bool isOldVersion)
        {
            /***	Attributes of Control	***/
            {
                // Works like LoadControlProperties but without old-version conversion. The Chart
                // attribute is used only when the control exposes a property named Chart, because
                // the descriptor lookup comes first. Its Base64 content is decoded and loaded into
                // the control's existing chart through the chart serializer.
                PropertyDescriptor property;
                XmlAttribute attribute;
                int i = 2;
                for (; i < controlNode.Attributes.Count; i++)
                {
                    attribute = controlNode.Attributes[i];
                    if (attribute.Value != null)
                    {
                        property =properties[attribute.Name];
                        if (property!=null)
                        {
                            if (attribute.Name == "Chart")
                            {
                                MemoryStream chartStream = new MemoryStream(System.Convert.FromBase64String(attribute.Value));
                                chart.Chart.Serializer.Load(chartStream);
                                chartStream.Dispose();
                            }
                            else
                            {
                                property.SetValue(chart, property.Converter.ConvertFromInvariantString(attribute.Value));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载报表文件中保存的SubReport的ParameterBinding
        /// </summary>
        /// <param name="text">报表文件中的保存的ParameterBinding</param>
        /// <returns>成功分析,则为List(ParameterBinding)，否则为null</returns>
        private static List<ParameterBinding> ParseParameterBindings(String text)
        {
            // The text is split on ',' and then each entry on '|', dropping empty pieces, and only
            // entries with exactly two parts are kept. "F1|P1,F2|P2" gives two bindings, while
            // "F1|" and "F1|P1|X" are dropped. Empty input returns null, and an empty list can
            // come back when no entry qualifies, which LoadControlProperties then ignores.
            if (String.IsNullOrEmpty(text))
                return null;
            String[] entries = text.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (entries == null || entries.Length <= 0)
                return null;
            List<ParameterBinding> bindings = new List<ParameterBinding>();
            foreach (String entry in entries)
            {
                if (!String.IsNullOrEmpty(entry))
                {
                    String[] parts = entry.Split(new Char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts != null && parts.Length == 2)
                    {
                        ParameterBinding binding = new ParameterBinding();
                        binding.Binding = parts[0];
                        binding.ParameterName = parts[1];
                        bindings.Add(binding);
                    }
                }
            }
            return bindings;
        }

        /// <summary>
        /// 根据节的类型名称，创建节(Include:ReportHeader,PageHeader,GroupHeader,Detail,GroupFooter,PageFooter,ReportFooter)
        /// </summary>
        /// <param name="typeName">节的类型名称</param>
        /// <param name="name">节的名称</param>
        /// <param name="host">设计时的接口</param>
        /// <returns>成功创建节对象，否则为null</returns>
        private static object CreateSection(String typeName, String name, IDesignerHost host)
        {
            // Type names are compared exactly, case included, against the seven section kinds, and
            // an unrecognised name returns null. With a designer host the section is created
            // through CreateComponent under the given name, so the host's container holds it;
            // without one, the constructor taking the name is used.
            if (typeName == "ReportHeader")
            {
                if (host != null)
                    return host.CreateComponent(typeof(ReportHeader), name);
                return new ReportHeader(name);
            }
            else if (typeName == "PageHeader")
            {
                if (host != null)
                    return host.CreateComponent(typeof(PageHeader), name);
                return new PageHeader(name);
            }
            else if (typeName == "GroupHeader")
            {
                if (host != null)
                    return host.CreateComponent(typeof(GroupHeader), name);
                return new GroupHeader(name);
            }
            else if (typeName == "Detail")
            {
                if (host != null)
                    return host.CreateComponent(typeof(Detail), name);
                return new Detail(name);
            }
            else if (typeName == "GroupFooter")
            {
                if (host != null)
                    return host.CreateComponent(typeof(GroupFooter), name);
                return new GroupFooter(name);
            }
            else if (typeName == "PageFooter")
            {
                if (host != null)
                    return host.CreateComponent(typeof(PageFooter), name);
                return new PageFooter(name);
            }
            else if (typeName == "ReportFooter")
            {
                if (host != null)
                    return host.CreateComponent(typeof(ReportFooter), name);
                return new ReportFooter(name);
            }
            return null;
        }

        /// <summary>
        /// 根据控件的类型名称，创建报表控件(Include:TextBox,Lable,Line,Picture,PageBreak,Shape,CheckBox,SubReport,RTF,Barcode,Chart)
        /// </summary>
        /// <param name="typeName">控件类型名称</param>
        /// <param name="name">控件名称</param>
        /// <param name="host">设计时的接口</param>
        /// <returns>成功创建报表控件，否则为null</returns>
        private static object CreateControl(String typeName, String name, IDesignerHost host)
        {
            // Follows the same pattern as CreateSection, matching the control type names exactly,
            // and an unknown name returns null. A chart also gets a new ChartEx as its Chart,
            // created through the host when there is one, so LoadChartProperties has a chart
            // object to load into.
            if (typeName == "TextBox")
            {
                if (host != null)
                    return host.CreateComponent(typeof(obtaDexTextBox), name);
                return new obtaDexTextBox(name);
            }
            else if (typeName == "Label")
            {
                if (host != null)
                    return host.CreateComponent(typeof(obtaDexLabel), name);
                return new obtaDexLabel(name);
            }
            else if (typeName == "Line")
            {
                if (host != null)
                    return host.CreateComponent(typeof(obtaDexLine), name);
                return new obtaDexLine(name);
            }
            else if (typeName == "Picture")
            {
                if (host != null)
                    return host.CreateComponent(typeof(obtaDexPicture), name);
                return new obtaDexPicture(name);
            }
            else if (typeName == "PageBreak")
            {
                if (host != null)
                    return host.CreateComponent(typeof(obtaDexPageBreak), name);
                return new obtaDexPageBreak(name);
            }
            else if (typeName == "Shape")
            {
                if (host != null)
                    return host.CreateComponent(typeof(obtaDexShape), name);
                return new obtaDexShape(name);
            }
            else if (typeName == "CheckBox")
            {
                if (host != null)
                    return host.CreateComponent(typeof(obtaDexCheckBox), name);
                return new obtaDexCheckBox(name);
            }
            else if (typeName == "SubReport")
            {
                if (host != null)
                    return host.CreateComponent(typeof(obtaDexSubReport), name);
                return new obtaDexSubReport(name);
            }
            else if (typeName == "RichTextField")
            {
                if (host != null)
                    return host.CreateComponent(typeof(obtaDexRichText), name);
                return new obtaDexRichText(name);
            }
            else if (typeName == "Barcode")
            {
                if (host != null)
                    return host.CreateComponent(typeof(obtaDexBarcode), name);
                return new obtaDexBarcode(name);
            }
            else if (typeName == "Chart")
            {
                if (host != null)
                {
                    Object component = host.CreateComponent(typeof(obtaDexChart), name);
                    if (component != null)
                    {
                        ((obtaDexChart)component).Chart = (ChartEx)host.CreateComponent(typeof(ChartEx));
                    }
                    return component;
                }
                else
                {
                    return new obtaDexChart(name) { Chart = new ChartEx() };
                }
            }
            else if (typeName == "CrossSectionBox")
            {
                if (host != null)
                    return host.CreateComponent(typeof(CrossSectionBox), name);
                return new CrossSectionBox(name);
            }
            else if (typeName == "CrossSectionLine")
            {
                if (host != null)
                    return host.CreateComponent(typeof(CrossSectionLine), name);
                return new CrossSectionLine(name);
            }
            return null;
        }

        /// <summary>
        /// 将逗号形式的小数点转化为国际版本的小数点
        /// </summary>
        /// <param name="value">原来的字符串</param>
        /// <returns></returns>
        private static String NormalizeDecimalSeparator(String value)
        {
            // Each comma with a digit on both sides becomes a point: "10,5" gives "10.5", while
            // the comma in "Arial, 9" stays because a space follows it. Matches do not overlap, so
            // "1,2,3" gives "1.2,3". Values that Helper.IsNullString treats as empty are returned
            // unchanged.
            if (!Helper.IsNullString(value))
            {
                value = ReportXmlSerializer.DecimalCommaRegex.Replace(value, "$1.$3");
            }
            return value;
        }

        /// <summary>
        /// 将字符串数组转换为xml中包含属性信息的string
        /// 注：在enddcoding中，进行Helper.EncodeBase64Unicode()的编码转化，作用主要是为了在xml中的保存的字符串不会出现特殊的值，如'"'
        /// </summary>
        /// <param name="values">原始的字符串数组</param>
        /// <returns>相应字符串数组的保存到xml的格式化特定类型的字符串</returns>
        private static String JoinStrings(String[] values)
        {
            // The values are joined with '|' and the result is Base64-encoded, so {"A", "B"}
            // becomes the encoding of "A|B". A null or empty array gives String.Empty, without
            // encoding. Nothing is escaped, so a value containing '|' comes back from SplitStrings
            // as two entries.
            if (values == null || values.Length <= 0)
                return String.Empty;
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < values.Length; i++)
            {
                if (i > 0)
                    builder.Append("|");
                builder.Append(values[i]);
            }
            return Helper.EncodeBase64Unicode(builder.ToString());
        }

        /// <summary>
        /// 将包含属性信息的字符串，格式化为字符串数组
        /// 注：在deencodeing中前,进行Helper.DecodeBase64Unicode()的解码转化，具体内容见JoinStrings(string[] values)注释说明
        /// </summary>
        /// <param name="text">包含具体值的保存到xml的格式化特定类型的字符串</param>
        /// <returns>格式化后的字符串数组</returns>
        private static String[] SplitStrings(String text)
        {
            // Null or empty input returns null instead of an empty array. Otherwise the decoded
            // text is split on every '|' with empty pieces kept, so "A||B" yields three entries.
            if (Helper.IsNullString(text))
                return null;
            text = Helper.DecodeBase64Unicode(text);
            return text.Split(new Char[] { '|' });
        }
    }
}
