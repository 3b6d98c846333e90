/*
 * Lets the user pick the widget's title, background, text and line-label colours and see them on a
 * preview made of image and text views, shown over the device wallpaper when it can be read. Each
 * colour is stored in DataStoreHelper under its own key. OnResume reads all four colours into the
 * *Current fields, tints the preview and the four buttons, and hooks the button clicks, which
 * OnPause unhooks. A button click opens Dialog_ColorPicker tagged with that button's view id, and
 * the dialog's close event saves and applies the picked colour. Two child fragments, when present,
 * report opacity and line-label override changes, which update the preview the same way.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.BottomSheet;
using Microsoft.AppCenter.Crashes;
using myDepartures.FragmentsPreference;
using System;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Google.Android.Material.Button;
using myDepartures.ViewModel;

namespace myDepartures.Fragments
{
    /// <summary>
    /// Register gives the managed class a fixed Java class name, so the fragment can be recreated
    /// by that name.
    /// </summary>
    [Register("com.tom.mydepartures.Customization")]
    public class Customization : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Request code passed to RequestPermissions; OnRequestPermissionsResult loads the
        /// wallpaper only for a grant that carries this code.
        /// </summary>
        private const int STORAGE_PERMISSION_REQ_ID = 11;
        private IDrawerInterface drawerInterface;
        private FragmentContainerView fragmentLayoutOpacity;
        private Opacity opacityFragment;
        private IdentifierColor identifierColorFragment;
        private ImageView titleBackground, widgetBackground, imageBackground, lineIdentifier1, lineIdentifier2, icon1, icon2;
        private TextView lineName1, lineName2, departureTime1, departureTime2;
        private MaterialButton primaryColor_btn, backgroundColor_btn, foregroundColor_btn, lineIdentifierColor_btn;
        private TextView lineIdentifierBackground_txt;

        public MainViewModel Vm { get { return App.Locator.MainVM; } }

        /// <summary>
        /// Each of these four properties goes straight to DataStoreHelper on every get and set, so
        /// the *Current fields below hold the copy the preview works from.
        /// </summary>
        private int WidgetTitleColor { get { return DataStoreHelper.LoadValueInt("WidgetTitleBackgroundColor"); } set { DataStoreHelper.SaveValue("WidgetTitleBackgroundColor", value); } }
        private int WidgetBackgroundColor { get { return DataStoreHelper.LoadValueInt("WidgetBackgroundColor"); } set { DataStoreHelper.SaveValue("WidgetBackgroundColor", value); } }
        private int WidgetForegroundColor { get { return DataStoreHelper.LoadValueInt("WidgetForegroundColor"); } set { DataStoreHelper.SaveValue("WidgetForegroundColor", value); } }
        private int WidgetLineIdentifierColor { get { return DataStoreHelper.LoadValueInt("WidgetLineIdentifierColor"); } set { DataStoreHelper.SaveValue("WidgetLineIdentifierColor", value); } }
        /// <summary>
        /// Copies of the stored colours taken in OnResume and replaced after each changed pick;
        /// Button_Click seeds the picker from them, and DialogFragment_DialogClosed compares
        /// against them to skip saving when nothing changed.
        /// </summary>
        private Color WidgetTitleColorCurrent, WidgetBackgroundColorCurrent, WidgetForegroundColorCurrent, WidgetLineIdentifierColorCurrent;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with a null parent, so the layout root's layout parameters are not resolved
            // against the container.
            View view = inflater.Inflate(Resource.Layout.customization, null);
            widgetBackground = view.FindViewById<ImageView>(Resource.Id.widgetBackground);
            titleBackground = view.FindViewById<ImageView>(Resource.Id.titleBackground);
            lineIdentifier1 = view.FindViewById<ImageView>(Resource.Id.identifier1);
            lineIdentifier2 = view.FindViewById<ImageView>(Resource.Id.identifier2);
            icon1 = view.FindViewById<ImageView>(Resource.Id.icon1);
            icon2 = view.FindViewById<ImageView>(Resource.Id.icon2);
            lineName1 = view.FindViewById<TextView>(Resource.Id.title1);
            lineName2 = view.FindViewById<TextView>(Resource.Id.title2);
            departureTime1 = view.FindViewById<TextView>(Resource.Id.departureTime1);
            departureTime2 = view.FindViewById<TextView>(Resource.Id.departureTime2);
            imageBackground = view.FindViewById<ImageView>(Resource.Id.widget_bckgd);
            primaryColor_btn = view.FindViewById<MaterialButton>(Resource.Id.primaryColor);
            backgroundColor_btn = view.FindViewById<MaterialButton>(Resource.Id.backgroundColor);
            foregroundColor_btn = view.FindViewById<MaterialButton>(Resource.Id.foregroundColor);
            lineIdentifierColor_btn = view.FindViewById<MaterialButton>(Resource.Id.identifierColor);
            lineIdentifierBackground_txt = view.FindViewById<TextView>(Resource.Id.lineIdentifierBackground);
            fragmentLayoutOpacity = view.FindViewById<FragmentContainerView>(Resource.Id.fragmentLayoutOpacity);

            if (Activity != null)
                ((Activity as AppCompatActivity).SupportActionBar).Title = Resources.GetString(Resource.String.customization_widget);

            // The drawer is locked while this screen is shown and unlocked again in OnDestroyView.
            // drawerInterface stays null when OnAttach's type check fails, and then both calls do
            // nothing.
            drawerInterface?.lockDrawer();

            return view;
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            try
            {
                // The interface is taken only when the host's direct base class is
                // AppCompatActivity. A host that passes this check but does not implement
                // IDrawerInterface throws on the cast, and the catch reports the error to App
                // Center instead of failing the attach.
                if (context?.GetType()?.BaseType == typeof(AndroidX.AppCompat.App.AppCompatActivity))
                    drawerInterface = (IDrawerInterface)context;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // Re-read on every resume, so colours stored while the fragment was paused show up in
            // the preview.
            WidgetTitleColorCurrent = new Color(WidgetTitleColor);
            WidgetBackgroundColorCurrent = new Color(WidgetBackgroundColor);
            WidgetForegroundColorCurrent = new Color(WidgetForegroundColor);
            WidgetLineIdentifierColorCurrent = new Color(WidgetLineIdentifierColor);

            // Each button shows its own colour as its background.
            primaryColor_btn.SetBackgroundColor(WidgetTitleColorCurrent);
            backgroundColor_btn.SetBackgroundColor(WidgetBackgroundColorCurrent);
            foregroundColor_btn.SetBackgroundColor(WidgetForegroundColorCurrent);
            lineIdentifierColor_btn.SetBackgroundColor(WidgetLineIdentifierColorCurrent);

            ColorFilterHelper.SetColorFilter(titleBackground.Drawable, WidgetTitleColorCurrent);
            ColorFilterHelper.SetColorFilter(widgetBackground.Drawable, WidgetBackgroundColorCurrent);
            // The line labels follow the override switch, as when it is flipped.
            IdentifierColorFragment_PreferenceChanged("OverrideIdentifierColor", DataStoreHelper.LoadValueBool("OverrideIdentifierColor", false));
            ColorFilterHelper.SetColorFilter(icon1.Drawable, WidgetForegroundColorCurrent);
            ColorFilterHelper.SetColorFilter(icon2.Drawable, WidgetForegroundColorCurrent);
            lineName1.SetTextColor(WidgetForegroundColorCurrent);
            lineName2.SetTextColor(WidgetForegroundColorCurrent);
            departureTime1.SetTextColor(WidgetForegroundColorCurrent);
            departureTime2.SetTextColor(WidgetForegroundColorCurrent);

            // Sets alpha on the background and title drawables from the stored values, using 255
            // when nothing is stored.
            SetDefaultOpacity();

            lineIdentifierBackground_txt.Enabled = DataStoreHelper.LoadValueBool("OverrideIdentifierColor", false);
            lineIdentifierColor_btn.Enabled = DataStoreHelper.LoadValueBool("OverrideIdentifierColor", false);

            // Handlers are added here and removed in OnPause, so each resume leaves exactly one
            // subscription per button.
            primaryColor_btn.Click += Button_Click;
            backgroundColor_btn.Click += Button_Click;
            foregroundColor_btn.Click += Button_Click;
            lineIdentifierColor_btn.Click += Button_Click;

            //Permission
            if (Build.VERSION.SdkInt >= BuildVersionCodes.OMr1
                && ContextCompat.CheckSelfPermission(Activity, Android.Manifest.Permission.ReadExternalStorage) != Permission.Granted
                && !DataStoreHelper.LoadValueBool("RequestPermissionsCustomizationPassed"))
            {
                // Asked only on API 27 (OMr1) and later, when read access is not granted and no
                // earlier request has been answered; the answer arrives in
                // OnRequestPermissionsResult.
                RequestPermissions(new string[] { Android.Manifest.Permission.ReadExternalStorage }, STORAGE_PERMISSION_REQ_ID);
            }
            else
            {
                // Reached on older API levels, when the permission is already held, or after any
                // earlier answer, including a denial; SetCurrentWallpaper catches and reports any
                // failure to read the wallpaper.
                SetCurrentWallpaper();
            }

            //Opacity
            if (fragmentLayoutOpacity.ChildCount > 0)
            {
                // The child fragments are looked up only when the opacity container has children.
                // The identifier fragment is found by the scroll view's id, and either lookup may
                // return null, in which case its event is not hooked.
                opacityFragment = (Opacity)ChildFragmentManager.FindFragmentById(Resource.Id.fragmentLayoutOpacity);
                identifierColorFragment = (IdentifierColor)ChildFragmentManager.FindFragmentById(Resource.Id.materialNestedScrollView);

                if (opacityFragment != null)
                    opacityFragment.OpacityChanged += OpacityFragment_OpacityChanged;

                if (identifierColorFragment != null)
                    identifierColorFragment.PreferenceChanged += IdentifierColorFragment_PreferenceChanged;
            }
        }

        /// <summary>
        /// Handles only the OverrideIdentifierColor key and ignores all others. True tints both
        /// line labels with the stored identifier colour and false tints them with the theme's
        /// colorPrimary; in both cases the label text and its colour button are enabled to match.
        /// </summary>
        private void IdentifierColorFragment_PreferenceChanged(string Key, bool Value)
        {
            if (Key == "OverrideIdentifierColor")
            {
                lineIdentifierBackground_txt.Enabled = Value;
                lineIdentifierColor_btn.Enabled = Value;

                if (Value)
                {
                    ColorFilterHelper.SetColorFilter(lineIdentifier1.Drawable, WidgetLineIdentifierColorCurrent);
                    ColorFilterHelper.SetColorFilter(lineIdentifier2.Drawable, WidgetLineIdentifierColorCurrent);
                }
                else
                {
                    ColorFilterHelper.SetColorFilter(lineIdentifier1.Drawable, new Color(ContextCompat.GetColor(Context, Resource.Color.colorPrimary)));
                    ColorFilterHelper.SetColorFilter(lineIdentifier2.Drawable, new Color(ContextCompat.GetColor(Context, Resource.Color.colorPrimary)));
                }
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // Only the first grant result is checked, which matches the single permission
            // requested.
            if (requestCode == STORAGE_PERMISSION_REQ_ID && grantResults.Length > 0 && grantResults[0] == Permission.Granted)
            {
                SetCurrentWallpaper();
            }

            // Saved for any request code and any result, so a denial also keeps OnResume from
            // asking again while the flag stays set.
            DataStoreHelper.SaveValue("RequestPermissionsCustomizationPassed", true);
        }

        public override void OnPause()
        {
            base.OnPause();
            primaryColor_btn.Click -= Button_Click;
            backgroundColor_btn.Click -= Button_Click;
            foregroundColor_btn.Click -= Button_Click;
            lineIdentifierColor_btn.Click -= Button_Click;

            if (opacityFragment != null)
                opacityFragment.OpacityChanged -= OpacityFragment_OpacityChanged;
            if (identifierColorFragment != null)
                identifierColorFragment.PreferenceChanged -= IdentifierColorFragment_PreferenceChanged;
        }

        /// <summary>
        /// Puts the system wallpaper behind the preview; a null drawable leaves the layout's own
        /// image in place.
        /// </summary>
        private void SetCurrentWallpaper()
        {
            try
            {
                WallpaperManager wallpaperManager = WallpaperManager.GetInstance(Activity);
                Drawable drawable = wallpaperManager.Drawable;
                if (drawable != null)
                    imageBackground.SetImageDrawable(drawable);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void Button_Click(object sender, System.EventArgs e)
        {
            // Each button hands its current colour to the picker as the start colour, which Cancel
            // returns unchanged.
            int initialColor = 0;

            // The ids are distinct, so at most one check matches; a sender that matches none
            // leaves 0 as the picker's start colour.
            if ((sender as View).Id == Resource.Id.primaryColor)
                initialColor = WidgetTitleColorCurrent.ToArgb();
            if ((sender as View).Id == Resource.Id.backgroundColor)
                initialColor = WidgetBackgroundColorCurrent.ToArgb();
            if ((sender as View).Id == Resource.Id.foregroundColor)
                initialColor = WidgetForegroundColorCurrent.ToArgb();
            if ((sender as View).Id == Resource.Id.identifierColor)
                initialColor = WidgetLineIdentifierColorCurrent.ToArgb();

            var fragment = new Dialog_ColorPicker();
            fragment.CurrentColor = initialColor;
            // The tag is the button's view id as text; DialogFragment_DialogClosed parses it back
            // to find the button and the colour to update.
            fragment.Show(Activity.SupportFragmentManager, (sender as View).Id.ToString());
            // Each click creates a new dialog, so each handler subscription belongs to one dialog
            // only.
            fragment.DialogClosed += DialogFragment_DialogClosed;
        }

        private void DialogFragment_DialogClosed(object sender, DialogColorEventArgs e)
        {
            int key = Convert.ToInt32((sender as Dialog_ColorPicker).Tag);

            // If the fragment's view is gone when the dialog closes, nothing is applied or saved.
            if (View == null)
                return;

            var button = (MaterialButton)View.FindViewById(key);
            // The preview colour keeps only red, green and blue and is fully opaque, while the raw
            // picked value, alpha included, is what gets stored. For example, a return of
            // 0x80FF0000 tints with 0xFFFF0000 but saves 0x80FF0000.
            Color newColor = Color.Rgb(Color.GetRedComponent(e.ReturnValue), Color.GetGreenComponent(e.ReturnValue), Color.GetBlueComponent(e.ReturnValue));
            button.SetBackgroundColor(newColor);

            // Each branch acts only when its id matches and the current colour differs from the
            // picked value, with alpha included in the comparison. It then saves the value,
            // re-tints its part of the preview and updates the Current copy.
            if (button.Id == Resource.Id.primaryColor && WidgetTitleColorCurrent != new Color(e.ReturnValue))
            {
                WidgetTitleColor = e.ReturnValue;
                ColorFilterHelper.SetColorFilter(titleBackground.Drawable, newColor);
                WidgetTitleColorCurrent = newColor;
            }

            if (button.Id == Resource.Id.backgroundColor && WidgetBackgroundColorCurrent != new Color(e.ReturnValue))
            {
                WidgetBackgroundColor = e.ReturnValue;
                ColorFilterHelper.SetColorFilter(widgetBackground.Drawable, newColor);
                WidgetBackgroundColorCurrent = newColor;
            }

            if (button.Id == Resource.Id.foregroundColor && WidgetForegroundColorCurrent != new Color(e.ReturnValue))
            {
                WidgetForegroundColor = e.ReturnValue;
                ColorFilterHelper.SetColorFilter(icon1.Drawable, newColor);
                ColorFilterHelper.SetColorFilter(icon2.Drawable, newColor);
                lineName1.SetTextColor(newColor);
                lineName2.SetTextColor(newColor);
                departureTime1.SetTextColor(newColor);
                departureTime2.SetTextColor(newColor);
                WidgetForegroundColorCurrent = newColor;
            }

            if (button.Id == Resource.Id.identifierColor && WidgetLineIdentifierColorCurrent != new Color(e.ReturnValue))
            {
                WidgetLineIdentifierColor = e.ReturnValue;
                ColorFilterHelper.SetColorFilter(lineIdentifier1.Drawable, newColor);
                ColorFilterHelper.SetColorFilter(lineIdentifier2.Drawable, newColor);
                WidgetLineIdentifierColorCurrent = newColor;
            }
        }

        #region Interface Functions
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Pairs with the lock taken in OnCreateView.
            drawerInterface?.unlockDrawer();
        }
        #endregion

        #region Opacity
        private void OpacityFragment_OpacityChanged(string key)
        {
            SetOpacity(key);
        }

        /// <summary>
        /// Reads the stored alpha for the key, or 255 when none is stored, and applies it to the
        /// matching drawable; any key other than these two changes nothing.
        /// </summary>
        private void SetOpacity(string key)
        {
            int value = DataStoreHelper.LoadValueInt(key, 255);

            if (key == "WidgetBackgroundOpacity")
                widgetBackground.Drawable.SetAlpha(value);

            if (key == "WidgetTitleOpacity")
                titleBackground.Drawable.SetAlpha(value);
        }

        private void SetDefaultOpacity()
        {
            widgetBackground.Drawable.SetAlpha(DataStoreHelper.LoadValueInt("WidgetBackgroundOpacity", 255));
            titleBackground.Drawable.SetAlpha(DataStoreHelper.LoadValueInt("WidgetTitleOpacity", 255));
        }
        #endregion
    }
}
