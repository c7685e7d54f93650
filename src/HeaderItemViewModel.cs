/*
 * Exposes a list of header caption pairs for binding and turns any change inside that list into a
 * PropertyChanged notification for Captions. BindingList reports property changes of items that
 * implement INotifyPropertyChanged, so editing a CustomHeaderCaption's NewHeader surfaces here as
 * a Captions change.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Mvvm;


namespace FarStat
{
    public class HeaderItemViewModel : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;

        // Create the NotifyPropertyChanged method to raise the event
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // The event is null while nothing is subscribed, so it is raised only when a listener
            // exists.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private BindingList<CustomHeaderCaption> _Captions;
        public BindingList<CustomHeaderCaption> Captions
        {
            get { return _Captions; }
            set {
                // The handler is detached from the previous list first, so a replaced list no
                // longer raises Captions notifications for this object.
                if (Captions != null)
                    Captions.ListChanged -= Captions_ListChanged;
                _Captions = value;
                Captions.ListChanged += Captions_ListChanged;
                NotifyPropertyChanged("Captions");
            }
        }

        public ICommand TextChangedCommand { get; private set; }

        public HeaderItemViewModel()
        {            
            Captions = new BindingList<CustomHeaderCaption>();
            TextChangedCommand = new DelegateCommand<TextChangedEventArgs>(TextChangedCommandExecute);
        }

        void TextChangedCommandExecute(TextChangedEventArgs args)
        {
            var list = Captions.ToList();
        }

        void Captions_ListChanged(object sender, ListChangedEventArgs e)
        {
            NotifyPropertyChanged("Captions");
        }
    }
   
}
