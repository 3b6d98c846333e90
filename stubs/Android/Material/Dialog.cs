// Stand-in for Google.Android.Material.Dialog and Google.Android.Material.Snackbar (Xamarin.Google.Android.Material), written for the myDepartures app on the stand-in phone; not the real library.
using System;
using Android.Content;
using Android.Views;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace Google.Android.Material.Dialog
{
    // Collects what the app sets; Create makes the AlertDialog the phone shows.
    public partial class MaterialAlertDialogBuilder : AlertDialog.Builder
    {
        string title;
        string message;
        int iconId;
        View view;
        readonly AlertDialog.Button[] buttons = new AlertDialog.Button[3];

        public MaterialAlertDialogBuilder(Context context, int overrideThemeResId)
            : base(context, overrideThemeResId)
        {
        }

        public MaterialAlertDialogBuilder SetTitle(int titleId)
        {
            title = Context.GetString(titleId);
            return this;
        }

        public MaterialAlertDialogBuilder SetMessage(int messageId)
        {
            message = Context.GetString(messageId);
            return this;
        }

        public MaterialAlertDialogBuilder SetIcon(int iconId)
        {
            this.iconId = iconId;
            return this;
        }

        public MaterialAlertDialogBuilder SetView(View view)
        {
            this.view = view;
            return this;
        }

        MaterialAlertDialogBuilder SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler, IDialogInterfaceOnClickListener listener)
        {
            buttons[-(int)which - 1] = new AlertDialog.Button { Text = text, Handler = handler, Listener = listener };
            return this;
        }

        public MaterialAlertDialogBuilder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) =>
            SetButton(DialogButtonType.Positive, text, handler, null);

        public MaterialAlertDialogBuilder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) =>
            SetButton(DialogButtonType.Positive, Context.GetString(textId), handler, null);

        public MaterialAlertDialogBuilder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) =>
            SetButton(DialogButtonType.Positive, text, null, listener);

        public MaterialAlertDialogBuilder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) =>
            SetButton(DialogButtonType.Negative, text, handler, null);

        public MaterialAlertDialogBuilder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) =>
            SetButton(DialogButtonType.Negative, Context.GetString(textId), handler, null);

        public MaterialAlertDialogBuilder SetNegativeButton(int textId, IDialogInterfaceOnClickListener listener) =>
            SetButton(DialogButtonType.Negative, Context.GetString(textId), null, listener);

        public AlertDialog Create()
        {
            var dialog = new AlertDialog(Context)
            {
                Title = title,
                Message = message,
                IconId = iconId,
                View = view
            };
            Array.Copy(buttons, dialog.Buttons, buttons.Length);
            return dialog;
        }
    }
}

namespace Google.Android.Material.Snackbar
{
    public partial class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        Snackbar(View view, string text, int duration)
        {
            View = view;
            Text = text;
            Duration = duration;
        }

        public View View { get; }

        public string Text { get; }

        public int Duration { get; }

        /// <summary>
        /// Keeps the given view as it is. The real Make searches up from that view for a
        /// CoordinatorLayout or the content view, and throws when it finds no suitable parent.
        /// </summary>
        public static Snackbar Make(View view, string text, int duration) => new Snackbar(view, text, duration);

        public static Snackbar Make(View view, int resId, int duration) => new Snackbar(view, view.Context.GetString(resId), duration);

        public void Show()
        {
            HostShow();
        }

        partial void HostShow();
    }
}
