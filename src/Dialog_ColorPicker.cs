/*
 * Dialog fragment for picking a colour from a palette grid, from red, green and blue sliders, or
 * from a typed hex code, with every input kept in step through resultColor and a preview swatch.
 * The caller sets CurrentColor before showing it, and the pick starts from that value. OK keeps
 * the pick, while Cancel or back restores the starting colour. Either way, dismissal raises
 * DialogClosed with the result. View handlers are attached in OnResume and removed in OnPause.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.Dialog;
using Google.Android.Material.Snackbar;
using System;
using System.Collections.Generic;
using Android.Graphics.Drawables;
using System.Linq;

namespace myDepartures
{
    public class Dialog_ColorPicker : DialogFragment, IDialogInterfaceOnClickListener
    {
        /// <summary>
        /// Last palette colour picked, as a resolved colour value rather than a resource id.
        /// </summary>
        private int baseColor = 0;
        /// <summary>
        /// Colour being built by the user; it is what DialogClosed reports.
        /// </summary>
        private int resultColor = 0;
        /// <summary>
        /// Starting colour set by the caller; 0 means none, so the swatches are not tinted, the
        /// sliders are not set and the hex field stays empty.
        /// </summary>
        public int CurrentColor = 0;
        /// <summary>
        /// Hex text at the moment the field gained focus, compared on focus loss to see whether it
        /// was edited.
        /// </summary>
        private string hexStringTmp = String.Empty;

        private ExpandableGridView colorPalete;
        private ImageView colorCurrent;
        private ImageView colorPreview;
        private SeekBar seekBarRed;
        private SeekBar seekBarGreen;
        private SeekBar seekBarBlue;
        private AppCompatEditText hexColor;
        private NestedScrollView baseLayout;

        /// <summary>
        /// Colour resource ids, not colour values; the click handler resolves them, and the grid
        /// adapter gets the same list so grid positions index it directly.
        /// </summary>
        private List<int> ColorPalete = new List<int>()
        {
            Resource.Color.teal_200,
            Resource.Color.teal_700,
            Resource.Color.purple_200,
            Resource.Color.purple_500,
            Resource.Color.purple_700,
            Resource.Color.red_A700,
            Resource.Color.orange_700,
            Resource.Color.light_green_700,
            Resource.Color.light_blue_700,
            Resource.Color.yellow_700,
            Resource.Color.color_blue_indicator,
            Resource.Color.color_grey_indicator,
            Resource.Color.red,
            Resource.Color.blue,
            Resource.Color.orange,
            Resource.Color.yellow,
            Resource.Color.lightgreen,
            Resource.Color.green,
            Resource.Color.darkgreen,
            Resource.Color.gray,
            Resource.Color.black,
        };

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A retained fragment survives configuration changes without OnCreate running again,
            // so resultColor is not reset to CurrentColor on rotation.
            RetainInstance = true;
            // The picked colour starts as the starting colour; each resume shows the pick so far.
            resultColor = CurrentColor;
        }

        /// <summary>
        /// Both buttons route to this class's OnClick; the views found here are wired up in
        /// OnResume.
        /// </summary>
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {

            // Get the layout inflater
            View view = LayoutInflater.From(this.Context).Inflate(Resource.Layout.Dialog_ColorPicker, null);

            // Inflate and set the layout for the dialog
            // Pass null as the parent view because its going in the dialog layout
            AndroidX.AppCompat.App.AlertDialog dialog = new MaterialAlertDialogBuilder(this.Context, Resource.Style.ThemeOverlay_Albevo_MaterialAlertDialog)
                .SetView(view)
                .SetPositiveButton("Ok", this)
                .SetNegativeButton(Resource.String.Dialog_Delete_Cancel, this)
                .Create();

            baseLayout = view.FindViewById<NestedScrollView>(Resource.Id.baseLayoutColor);
            colorPalete = view.FindViewById<ExpandableGridView>(Resource.Id.colorPalete);
            colorCurrent = view.FindViewById<ImageView>(Resource.Id.imgSelectColor);
            colorPreview = view.FindViewById<ImageView>(Resource.Id.img_PreviewColor);
            seekBarRed = view.FindViewById<SeekBar>(Resource.Id.seekBarRed);
            seekBarGreen = view.FindViewById<SeekBar>(Resource.Id.seekBarGreen);
            seekBarBlue = view.FindViewById<SeekBar>(Resource.Id.seekBarBlue);
            hexColor = view.FindViewById<AppCompatEditText>(Resource.Id.txtColorHex);

            // Only the buttons or back can close the picker, so a stray tap cannot lose the pick.
            dialog.SetCanceledOnTouchOutside(false);

            return dialog;
        }


        public override void OnResume()
        {
            base.OnResume();

            baseLayout.Touch += BaseLayout_Touch;

            // Expanded, the grid measures its full height, so every palette entry shows inside the
            // scroll view instead of the grid scrolling on its own.
            colorPalete.IsExpanded = true;
            // OnResume runs on every resume, so the adapter is created only once.
            if (colorPalete.Adapter == null)
                colorPalete.Adapter = new Adapters.ColorGridViewAdapter(this.Activity, ColorPalete) { ItemResource = Resource.Layout.ColorGridItem };

            // Stops keyboard suggestions from altering the hex code as it is typed.
            hexColor.InputType = Android.Text.InputTypes.TextFlagNoSuggestions;
            hexColor.Text = GetHexColor(resultColor);

            colorPalete.ItemClick += ColorPalete_ItemClick;
            seekBarRed.ProgressChanged += SeekBarProgressChanged;
            seekBarGreen.ProgressChanged += SeekBarProgressChanged;
            seekBarBlue.ProgressChanged += SeekBarProgressChanged;
            hexColor.FocusChange += HexColor_FocusChange;

            if (CurrentColor != 0)
            {
                // The current swatch shows the starting colour and the preview shows the pick so
                // far, which may differ after a resume.
                colorCurrent.SetColorFilter(new Color(CurrentColor), PorterDuff.Mode.SrcAtop);
                colorPreview.SetColorFilter(new Color(resultColor), PorterDuff.Mode.SrcAtop);
                seekBarRed.Progress = Color.GetRedComponent(resultColor);
                seekBarGreen.Progress = Color.GetGreenComponent(resultColor);
                seekBarBlue.Progress = Color.GetBlueComponent(resultColor);
            }


        }

        private void BaseLayout_Touch(object sender, View.TouchEventArgs e)
        {
            (sender as View).ClearFocus();
            // Touching the background hides the soft keyboard left open by the hex field.
            SoftKeyboardHelper.HideSoftKeyboard(sender as View);
        }


        /// <summary>
        /// Raised from OnDismiss, so it fires after OK, Cancel and back alike.
        /// </summary>
        public event System.EventHandler<DialogColorEventArgs> DialogClosed;

        /// <summary>
        /// Back cancels as the Cancel button does: the starting colour is returned.
        /// </summary>
        public override void OnCancel(IDialogInterface dialog)
        {
            base.OnCancel(dialog);
            // Android calls OnCancel before OnDismiss, so the reset is in place when DialogClosed
            // is raised.
            resultColor = CurrentColor;
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            DialogClosed?.Invoke(this, new DialogColorEventArgs() { ReturnValue = resultColor });
        }


        /// <summary>
        /// Validates and applies typed hex only when focus leaves the field and the text differs
        /// from what it held on entry, so merely passing through the field changes nothing.
        /// </summary>
        private void HexColor_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            string txt = (sender as AppCompatEditText).Text;

            if (e.HasFocus)
            {
                hexStringTmp = txt;
            }

            if (!e.HasFocus && hexStringTmp != txt)
            {

                // Accepts exactly "#" plus six hex digits: "#1a2B3c" passes, while "1A2B3C",
                // "#1A2B3" and "#FF1A2B3C" show the error and leave resultColor unchanged.
                if (string.IsNullOrEmpty(txt) || txt.Length != 7 || txt[0] != '#' || !txt.Substring(1).All("0123456789abcdefABCDEF".Contains))
                {
                    Snackbar.Make(baseLayout, Resource.String.Dialog_Wrong_HEX, Snackbar.LengthShort).Show();
                    return;
                }
                // Six digits parse as a fully opaque colour.
                resultColor = Color.ParseColor(txt);
                ColorFilterHelper.SetColorFilter(colorPreview.Drawable, new Color(resultColor));

                // Setting Progress in code raises ProgressChanged with FromUser false, which
                // SeekBarProgressChanged ignores, so the hex text is not rewritten here.
                seekBarRed.Progress = Color.GetRedComponent(resultColor);
                seekBarGreen.Progress = Color.GetGreenComponent(resultColor);
                seekBarBlue.Progress = Color.GetBlueComponent(resultColor);

            }
        }

        /// <summary>
        /// Only drags by the user count: the moved slider replaces its channel and the other two
        /// are kept, e.g. #102030 with red dragged to 255 becomes #FF2030, made fully opaque by
        /// Color.Rgb.
        /// </summary>
        private void SeekBarProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            if (e.FromUser)
            {


                if ((sender as View).Id == Resource.Id.seekBarRed)
                {
                    resultColor = Color.Rgb(e.Progress, Color.GetGreenComponent(resultColor), Color.GetBlueComponent(resultColor));
                    ColorFilterHelper.SetColorFilter(colorPreview.Drawable, Color.Rgb(Color.GetRedComponent(resultColor), Color.GetGreenComponent(resultColor), Color.GetBlueComponent(resultColor)));
                }

                if ((sender as View).Id == Resource.Id.seekBarGreen)
                {
                    resultColor = Color.Rgb(Color.GetRedComponent(resultColor), e.Progress, Color.GetBlueComponent(resultColor));
                    ColorFilterHelper.SetColorFilter(colorPreview.Drawable, Color.Rgb(Color.GetRedComponent(resultColor), Color.GetGreenComponent(resultColor), Color.GetBlueComponent(resultColor)));
                }

                if ((sender as View).Id == Resource.Id.seekBarBlue)
                {
                    resultColor = Color.Rgb(Color.GetRedComponent(resultColor), Color.GetGreenComponent(resultColor), e.Progress);
                    ColorFilterHelper.SetColorFilter(colorPreview.Drawable, Color.Rgb(Color.GetRedComponent(resultColor), Color.GetGreenComponent(resultColor), Color.GetBlueComponent(resultColor)));
                }

                // Changing the text in code raises no focus change, so it does not trigger the hex
                // validation.
                hexColor.Text = GetHexColor(resultColor);
            }

        }

        private void ColorPalete_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The clicked position indexes the same id list the adapter shows, and ContextCompat
            // turns the id into its colour.
            baseColor = ContextCompat.GetColor(Android.App.Application.Context, ColorPalete[e.Position]);
            resultColor = baseColor;
            ColorFilterHelper.SetColorFilter(colorPreview.Drawable, Color.Rgb(Color.GetRedComponent(baseColor), Color.GetGreenComponent(baseColor), Color.GetBlueComponent(baseColor)));
            seekBarRed.Progress = Color.GetRedComponent(baseColor);
            seekBarGreen.Progress = Color.GetGreenComponent(baseColor);
            seekBarBlue.Progress = Color.GetBlueComponent(baseColor);
            hexColor.Text = GetHexColor(baseColor);
        }

        public override void OnPause()
        {
            base.OnPause();

            // Removes every handler added in OnResume, so repeated pause and resume cycles never
            // subscribe twice.
            colorPalete.ItemClick -= ColorPalete_ItemClick;
            seekBarRed.ProgressChanged -= SeekBarProgressChanged;
            seekBarGreen.ProgressChanged -= SeekBarProgressChanged;
            seekBarBlue.ProgressChanged -= SeekBarProgressChanged;
            hexColor.FocusChange -= HexColor_FocusChange;

            baseLayout.Touch -= BaseLayout_Touch;
        }

        /// <summary>
        /// Formats the colour as "#RRGGBB" in upper case, dropping alpha, e.g. Color.Rgb(255, 128,
        /// 0) gives "#FF8000"; 0 gives an empty string instead.
        /// </summary>
        private string GetHexColor(int color)
        {
            string hexColor = string.Empty;

            if (color != 0) hexColor = "#" + Color.GetRedComponent(color).ToString("X2") + Color.GetGreenComponent(color).ToString("X2") + Color.GetBlueComponent(color).ToString("X2");
            return hexColor;
        }

        public void OnClick(IDialogInterface dialog, int which)
        {

            // Cancel restores the starting colour; OK keeps resultColor, and both then dismiss,
            // which raises DialogClosed.
            if (which == (int)DialogButtonType.Negative)
            {
                resultColor = CurrentColor;
            }
            this.Dismiss();    //Close the dialog
        }

    }



    /// <summary>
    /// Event data for DialogClosed: the picked colour, or the starting colour after Cancel or back.
    /// </summary>
    public class DialogColorEventArgs
    {
        public int ReturnValue { get; set; }
    }



}
