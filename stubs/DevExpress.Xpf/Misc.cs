/*
 * Stand-in for DevExpress WPF parts, a commercial library that is not served: plain layout
 * containers for docking, editors on stock WPF controls, a command and the theme helper. The
 * stand-in has no themes, so UpdateApplicationThemeName does nothing.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DevExpress.Xpf.Docking
{
    public class DockLayoutManager : ContentControl { }

    /// <summary>Lays its panels out in equal parts, one above the other or side by side.</summary>
    public class LayoutGroup : UniformGrid
    {
        private Orientation orientation = Orientation.Horizontal;

        public LayoutGroup() { Rows = 1; }

        public Orientation Orientation
        {
            get { return orientation; }
            set { orientation = value; Rows = value == Orientation.Horizontal ? 1 : 0; Columns = value == Orientation.Vertical ? 1 : 0; }
        }
    }

    public class LayoutPanel : GroupBox
    {
        public object Caption { get { return Header; } set { Header = value; } }
    }
}

namespace DevExpress.Xpf.Editors
{
    public class CheckEdit : CheckBox { }

    public class ComboBoxEdit : ComboBox
    {
        public string DisplayMember { get { return DisplayMemberPath; } set { DisplayMemberPath = value; } }
        public string ValueMember { get { return SelectedValuePath; } set { SelectedValuePath = value; } }
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    public class ComboBoxEditSettings
    {
        public object ItemsSource { get; set; }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
    }
}

namespace DevExpress.Mvvm
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public DelegateCommand(Action<T> execute) { this.execute = execute; }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) { return true; }

        public void Execute(object parameter) { execute((T)parameter); }
    }
}

namespace DevExpress.Xpf.Core
{
    public static class ApplicationThemeHelper
    {
        public static void UpdateApplicationThemeName() { }
    }
}
