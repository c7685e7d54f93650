/*
 * Pairs a column's original caption with the header text the user gives it. Each assignment to
 * either property raises PropertyChanged, even when the value is unchanged.
 */
using System.ComponentModel;

namespace FarStat
{
    public class CustomHeaderCaption : INotifyPropertyChanged
    {
        private string _NewHeader;
        private string _OriginalCaption;
      
        // Create the NotifyPropertyChanged method to raise the event
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // Raising only when a subscriber exists avoids invoking a null delegate.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string OriginalCaption
        {
            get { return _OriginalCaption; }
            set {
                _OriginalCaption = value;  
                NotifyPropertyChanged("OriginalCaption"); 
            }
        }

        public string NewHeader
        {
            get { return _NewHeader; }
            set
            {
                _NewHeader = value;

                NotifyPropertyChanged("NewHeader");
            }
        }

        public CustomHeaderCaption(string oldText, string newText)
        {
            // Assigning through the properties raises their notifications, though no handler can
            // be attached yet while the constructor runs.
            this.OriginalCaption = oldText;
            this.NewHeader = newText;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
