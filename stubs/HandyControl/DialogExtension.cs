// Stand-in for HandyControl's dialog extensions (the HandyControl package is not served here).
// Only Dialog's own members touch WPF, so code that merely names these loads without it.
using System;
using System.Threading.Tasks;
using HandyControl.Controls;

namespace HandyControl.Tools.Extension
{
    public static class DialogExtension
    {
        /// <summary>
        /// Hands the content's DataContext to configure when it is a TViewModel.
        /// </summary>
        public static Dialog Initialize<TViewModel>(this Dialog dialog, Action<TViewModel> configure)
        {
            if (dialog.DataContext is TViewModel viewModel)
            {
                configure?.Invoke(viewModel);
            }
            return dialog;
        }

        /// <summary>
        /// Completes with the view model's Result when the dialog closes; its CloseAction closes it.
        /// A content without an IDialogResultable of T gives default(T).
        /// </summary>
        public static Task<T> GetResultAsync<T>(this Dialog dialog)
        {
            var completion = new TaskCompletionSource<T>();
            var resultable = dialog.DataContext as IDialogResultable<T>;
            if (resultable != null)
            {
                resultable.CloseAction = dialog.Close;
            }
            dialog.Closed += (sender, e) => completion.TrySetResult(resultable != null ? resultable.Result : default(T));
            return completion.Task;
        }
    }

    public interface IDialogResultable<T>
    {
        T Result { get; set; }

        Action CloseAction { get; set; }
    }
}
