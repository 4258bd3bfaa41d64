using System;
using System.Threading.Tasks;
using AlneDor.Model;

namespace AlneDor
{
    public interface IDialogService
    {
        /// <summary>
        /// Typed as object, so callers must know the platform view type to use it.
        /// </summary>
        object CurrentView { get; set; }

        void Call(string message, string phoneNumber);

        /// <summary>
        /// Hides the spinner.
        /// </summary>
        void HideSpinner();

        /// <summary>
        /// Shows a default OK alert dialog
        /// </summary>
        Task ShowAlert(string title, string message);

        /// <summary>
        /// Returns a bool so alerts of any AlertType can report the user's answer; dialogData may
        /// be omitted.
        /// </summary>
        Task<bool> ShowAlert(string title, string message, AlertType alertType, object dialogData = null);

        /// <summary>
        /// Shows a default confirm dialog with Yes and No buttons.
        /// </summary>
        Task<bool> ShowConfirm(string title, string message);

        Task ShowError(string title, string message, Exception exception);

        /// <summary>
        /// The result is an int, not the chosen option text.
        /// </summary>
        Task<int> ShowOption(string title, string message, string[] options, AlertType alertType);

        /// <summary>
        /// Shows a spinner so user know app is loading/processing.
        /// </summary>
        void ShowSpinner(string message);

        void ShowSpinner(string message, bool blockUi);

        void ShowSystemDialog(string title, string message);
    }
}
