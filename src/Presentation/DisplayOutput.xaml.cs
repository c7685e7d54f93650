/*
 * Renders the string passed to the constructor in br through NavigateToString.
 */
namespace FarStat.Presentation
{
    using System.Windows;

    public partial class DisplayOutput : Window
    {

        public DisplayOutput(string output)
        {
            this.InitializeComponent();
            br.NavigateToString(output);
        }
    }
}
