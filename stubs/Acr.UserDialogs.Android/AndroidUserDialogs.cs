// Stand-in for Acr.UserDialogs' Android dialogs (not served here), standing in for the screen: the
// user is whoever queued answers. Each alert, confirm or prompt is recorded in Shown and takes the
// next queued answer (an alert closes with its only button whatever the answer); with none queued,
// a confirm answers no and a prompt is cancelled. The answer comes on the main loop, as a tap
// would. Toasts are recorded too.
using System;
using System.Collections.Concurrent;
using Android.App;
using Android.OS;

namespace Acr.UserDialogs
{
    public class AndroidUserDialogs : AbstractUserDialogs
    {
        private readonly Func<Activity> _topActivity;

        public AndroidUserDialogs(Func<Activity> topActivity)
        {
            _topActivity = topActivity;
        }

        /// <summary>Answers for the dialogs to come, taken in order.</summary>
        public static ConcurrentQueue<DialogAnswer> Answers { get; } = new ConcurrentQueue<DialogAnswer>();

        /// <summary>Every dialog and toast shown, oldest first.</summary>
        public static ConcurrentQueue<ShownDialog> Shown { get; } = new ConcurrentQueue<ShownDialog>();

        public override IDisposable Alert(AlertConfig config)
            => Show("Alert", config.Title, config.Message, answer => config.OnAction?.Invoke());

        public override IDisposable Confirm(ConfirmConfig config)
            => Show("Confirm", config.Title, config.Message, answer => config.OnAction?.Invoke(answer?.Accepted == true));

        public override IDisposable Prompt(PromptConfig config)
            => Show("Prompt", config.Title, config.Message, answer => config.OnAction?.Invoke(
                answer?.Accepted == true ? new PromptResult(true, answer.Value ?? config.Text) : new PromptResult(false, config.Text)));

        public override IDisposable Toast(ToastConfig config) => Show("Toast", null, config.Message, null);

        private IDisposable Show(string kind, string title, string message, Action<DialogAnswer> answered)
        {
            var dialog = new Dialog();
            Shown.Enqueue(new ShownDialog(kind, title, message, _topActivity?.Invoke()));
            if (answered != null)
            {
                var answer = Answers.TryDequeue(out var queued) ? queued : null;
                new Handler(Looper.MainLooper).Post(() =>
                {
                    if (!dialog.Dismissed)
                    {
                        dialog.Dismissed = true;
                        answered(answer);
                    }
                });
            }
            return dialog;
        }

        private sealed class Dialog : IDisposable
        {
            public bool Dismissed;

            public void Dispose() => Dismissed = true;
        }
    }

    public sealed class DialogAnswer
    {
        private DialogAnswer(bool accepted, string value)
        {
            Accepted = accepted;
            Value = value;
        }

        /// <summary>OK / yes (a prompt keeps the text it was given).</summary>
        public static DialogAnswer Ok { get; } = new DialogAnswer(true, null);

        /// <summary>Cancel / no.</summary>
        public static DialogAnswer Cancel { get; } = new DialogAnswer(false, null);

        /// <summary>A prompt filled in with this text and confirmed.</summary>
        public static DialogAnswer Text(string value) => new DialogAnswer(true, value);

        public bool Accepted { get; }
        public string Value { get; }
    }

    public sealed class ShownDialog
    {
        public ShownDialog(string kind, string title, string message, Activity activity)
        {
            Kind = kind;
            Title = title;
            Message = message;
            Activity = activity;
        }

        /// <summary>"Alert", "Confirm", "Prompt" or "Toast".</summary>
        public string Kind { get; }
        public string Title { get; }
        public string Message { get; }
        /// <summary>The activity on top when it was shown.</summary>
        public Activity Activity { get; }

        public override string ToString() => $"{Kind}: {Title} {Message}".Trim();
    }
}
