/*
 * Holds one transcript string for binding, set from the constructor. The setter raises a change
 * notification only when the new value differs from the current one.
 */
using Xamarin.Forms;
using AlneDor.Services;

namespace AlneDor.ViewModels
{
    public class TranscriptViewModel : BaseViewModel
    {
        private string _transcriptText;
        public string TranscriptText
        {
            get => _transcriptText;
            set
            {
                if (_transcriptText != value)
                {
                    _transcriptText = value;
                    OnPropertyChanged(nameof(TranscriptText));
                }
            }
        }

        public TranscriptViewModel(string transcriptText)
        {
            TranscriptText = transcriptText;
        }
    }
}
