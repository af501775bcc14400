// Stand-in for Acr.UserDialogs 7 (not served here): IUserDialogs, UserDialogs.Instance (set by
// the platform, e.g. Setup's AndroidUserDialogs), the config and result types, and
// AbstractUserDialogs, which turns the async calls into the config-based ones a platform writes.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    /// <summary>
    /// Declares the dialog interface, the holder for the platform instance, the config and result
    /// types, and a base class. In the base class, AlertAsync and ConfirmAsync set the config's
    /// OnAction to complete a TaskCompletionSource. They then await that completion, and a
    /// cancelled token disposes the dialog and cancels the task.
    /// </summary>
    public interface IUserDialogs
    {
        IDisposable Alert(AlertConfig config);
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
        IDisposable Confirm(ConfirmConfig config);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);
        IDisposable Prompt(PromptConfig config);
        IDisposable Toast(string title, TimeSpan? dismissTimer = null);
        IDisposable Toast(ToastConfig config);
        void HideLoading();
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; }
    }

    public class AlertConfig
    {
        public static string DefaultOkText { get; set; } = "Ok";

        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = DefaultOkText;
        public Action OnAction { get; set; }
    }

    public class ConfirmConfig
    {
        public static string DefaultYes { get; set; } = "Yes";
        public static string DefaultNo { get; set; } = "No";
        public static string DefaultOkText { get; set; } = "Ok";
        public static string DefaultCancelText { get; set; } = "Cancel";

        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = DefaultOkText;
        public string CancelText { get; set; } = DefaultCancelText;
        public Action<bool> OnAction { get; set; }

        public ConfirmConfig UseYesNo()
        {
            OkText = DefaultYes;
            CancelText = DefaultNo;
            return this;
        }
    }

    public class PromptConfig
    {
        public static string DefaultOkText { get; set; } = "Ok";
        public static string DefaultCancelText { get; set; } = "Cancel";

        public string Title { get; set; }
        public string Message { get; set; }
        public string Text { get; set; }
        public string Placeholder { get; set; }
        public string OkText { get; set; } = DefaultOkText;
        public string CancelText { get; set; } = DefaultCancelText;
        public bool IsCancellable { get; set; } = true;
        public Action<PromptResult> OnAction { get; set; }
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }
        public string Text { get; }
        public string Value => Text;
    }

    public class ToastConfig
    {
        public static TimeSpan DefaultDuration { get; set; } = TimeSpan.FromSeconds(2.5);

        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
        public TimeSpan Duration { get; set; } = DefaultDuration;
    }

    /// <summary>
    /// A platform implements Alert, Confirm, Prompt and Toast(ToastConfig): each shows its dialog
    /// and later calls the config's OnAction, and returns an IDisposable that dismisses it. The
    /// async forms wait for OnAction; a cancelled token dismisses the dialog and cancels the task.
    /// </summary>
    public abstract class AbstractUserDialogs : IUserDialogs
    {
        public abstract IDisposable Alert(AlertConfig config);
        public abstract IDisposable Confirm(ConfirmConfig config);
        public abstract IDisposable Prompt(PromptConfig config);
        public abstract IDisposable Toast(ToastConfig config);

        public virtual void HideLoading()
        {
        }

        public virtual IDisposable Toast(string title, TimeSpan? dismissTimer = null)
            => Toast(new ToastConfig(title) { Duration = dismissTimer ?? ToastConfig.DefaultDuration });

        public virtual Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            var completion = new TaskCompletionSource<bool>();
            var config = new AlertConfig { Message = message, Title = title, OkText = okText ?? AlertConfig.DefaultOkText, OnAction = () => completion.TrySetResult(true) };
            return Wait(Alert(config), completion, cancelToken);
        }

        public virtual Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
            => ConfirmAsync(new ConfirmConfig
            {
                Message = message,
                Title = title,
                OkText = okText ?? ConfirmConfig.DefaultOkText,
                CancelText = cancelText ?? ConfirmConfig.DefaultCancelText
            }, cancelToken);

        public virtual Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null)
        {
            var completion = new TaskCompletionSource<bool>();
            config.OnAction = ok => completion.TrySetResult(ok);
            return Wait(Confirm(config), completion, cancelToken);
        }

        private static async Task<T> Wait<T>(IDisposable dialog, TaskCompletionSource<T> completion, CancellationToken? cancelToken)
        {
            using (cancelToken?.Register(() =>
            {
                dialog?.Dispose();
                completion.TrySetCanceled();
            }))
            {
                return await completion.Task;
            }
        }
    }
}
