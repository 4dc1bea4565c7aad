/*
 * Defines a templated toolbar control that keeps its buttons and other elements in an observable
 * collection, along with enums that name toolbar commands and print targets. Children declared in
 * markup fill Items through the content property. When the template is first applied, those
 * elements are copied in order into the template's StackPanel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;

namespace solroRio.DataReports.SilverlightViewer
{
    [System.Windows.Markup.ContentProperty("Items")]
    [System.Windows.TemplatePart(Name = "ToolPanel", Type = typeof(System.Windows.Controls.StackPanel))]
    public class ToolBar : Control
    {
        // name of the tool panel
        public const string ToolPanel = "ToolPanel";

        // backing bool and dependency properties of this class
        bool _isInitialized;

        public static readonly DependencyProperty ItemsProperty;

        static ToolBar()
        {
            // Registered with no metadata, so there is no default value or change callback; the
            // constructor supplies the collection.
            ItemsProperty = DependencyProperty.Register("Items", typeof(ToolBarItems), typeof(ToolBar), null);
        }

        public ToolBar(string name)
        {
            DefaultStyleKey = typeof(ToolBar);
            // Each instance gets its own collection rather than one shared through a default
            // value.
            Items = new ToolBarItems();
            this.Name = name;
        }

        public ToolBarItems Items
        {
            get
            {
                return (ToolBarItems)GetValue(ToolBar.ItemsProperty); 
            }
            set
            {
                SetValue(ToolBar.ItemsProperty, value);
            }
        }

        private StackPanel _toolPanel;

        /// <summary>Apply the panel template</summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The flag makes the copy run only once, so elements added to Items afterwards never
            // reach the panel.
            if (!_isInitialized)
            {
                _isInitialized = true;

                // The template must supply a StackPanel named ToolPanel for the copy below.
                _toolPanel = (StackPanel)this.GetTemplateChild(ToolBar.ToolPanel);

                for (int i = 0; i < Items.Count; i++)
                    _toolPanel.Children.Add(this.Items[i]);
            }
        }
    }

    /// <summary>An observable list of ReportViewer ToolBarItem's</summary>
    public class ToolBarItems : ObservableCollection<FrameworkElement>
    {
        public ToolBarItems()
        { }
    }

    /// <summary>Identifies the command type the ToolBarItem should perform</summary>
    public enum CommandType
    {
        FirstPage, PreviousPage, NextPage, LastPage,
        Print, PrintCurrent, Save, Find, 
        PageOfPages,
        Separator, LeftSpacer,
        ExportPDF, ExportHTML, ExportImage,
        External
    }

    /// <summary>Identifies the print command should perform</summary>
    public enum Printer
    {
        Auto, 
        
        PDF, 
        
        HTML
    }
}
