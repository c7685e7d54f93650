// Doubles for the WPF and WinForms members that FarStat's non-WPF files touch; WPF does not run here.
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static class Culture
{
    // Numbers are read and written in the current culture, as on the user's machine: fix it.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Invariant() { System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture; }
}

namespace System.Windows
{
    public static class MessageBox
    {
        public static readonly List<string> Shown = new List<string>();
        public static void Show(string text) { Shown.Add(text); }
    }
}

namespace System.Windows.Forms
{
    public static class MessageBox
    {
        public static void Show(string text) { System.Windows.MessageBox.Shown.Add(text); }
    }
}

namespace FarStat.Presentation
{
    /// <summary>Keeps the HTML that Output hands to the output window.</summary>
    public class DisplayOutput
    {
        public static string Html;
        public DisplayOutput(string output) { Html = output; }
        public void Show() { }
    }
}
