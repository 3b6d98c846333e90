/*
 * Launcher activity that shows a five-page intro on first run and then hands off to MainActivity.
 * The "FirstTimeLaunch" preference, true when missing, decides whether the intro shows. Skip, or
 * Next on the last page, clears it through LaunchHomeScreen, so later launches go straight to the
 * main screen. A TabLayout linked to the pager marks the current page, and button and tab handlers
 * are attached in OnResume and removed in OnPause.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.ViewPager2.Widget;
using Google.Android.Material.Tabs;
using System;

namespace myDepartures
{
    [Activity(Label = "@string/app_name"
        , Theme = "@style/AppTheme"
        , Name = "com.example.mydepartures.FirstLaunch"
        , MainLauncher = true)]
    [IntentFilter(new string[] { "android.intent.action.MAIN" },
        Categories = new string[] { "android.intent.category.LAUNCHER" })]
    [MetaData("android.app.shortcuts", Resource = "@xml/shortcuts")]
    public class FirstLaunch : AppCompatActivity, TabLayoutMediator.ITabConfigurationStrategy
    {
        private Button btn_skip;
        private Button btn_next;

        private ViewPager2 viewPager;

        private TabLayout tab_layout;

        // Must match MyPagerAdapter.ItemCount, since it decides when Next finishes and which tab
        // counts as last.
        private static int NUM_PAGES = 5;

        private MyPagerAdapter myPagerAdapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // After the intro was completed or skipped once, the flag is false and the activity
            // forwards to the main screen at once.
            if (!DataStoreHelper.LoadValueBool("FirstTimeLaunch", true))
            {
                LaunchHomeScreen();
                this.Finish();

            }

            SetContentView(Resource.Layout.FirstLaunch);
            viewPager = FindViewById<ViewPager2>(Resource.Id.view_pager);
            btn_skip = FindViewById<Button>(Resource.Id.btn_skip);
            btn_next = FindViewById<Button>(Resource.Id.btn_next);
            tab_layout = FindViewById<TabLayout>(Resource.Id.tab_layout);

            // Keeps two pages on each side of the current one alive, so neighbouring slides are
            // not rebuilt on every swipe.
            viewPager.OffscreenPageLimit = 2;
            myPagerAdapter = new MyPagerAdapter(this);
            viewPager.Adapter = myPagerAdapter;
            // Links tab selection and paging both ways, so swiping also raises TabSelected.
            new TabLayoutMediator(tab_layout, viewPager, this).Attach();

        }

        protected override void OnResume()
        {
            base.OnResume();

            btn_skip.Click += Btn_skip_Click;
            btn_next.Click += Btn_next_Click;

            tab_layout.TabSelected += Tab_layout_TabSelected;
        }


        protected override void OnPause()
        {
            base.OnPause();

            btn_skip.Click -= Btn_skip_Click;
            btn_next.Click -= Btn_next_Click;

            tab_layout.TabSelected -= Tab_layout_TabSelected;
        }

        private void Btn_next_Click(object sender, EventArgs e)
        {
            // On index 3, Next moves to 4; on index 4 the result 5 is not below NUM_PAGES, so the
            // intro ends.
            int current = viewPager.CurrentItem + 1;
            if (current < NUM_PAGES)
            {
                viewPager.CurrentItem = current;
            }
            else
            {
                LaunchHomeScreen();
            }
        }

        private void Btn_skip_Click(object sender, EventArgs e)
        {
            LaunchHomeScreen();
        }

        private void LaunchHomeScreen()
        {
            // Saved before starting the main screen, so the intro does not return even if the app
            // closes right after.
            DataStoreHelper.SaveValue("FirstTimeLaunch", false);

            Intent intent = new Intent(this, typeof(MainActivity));
            StartActivity(intent);
            // Finishing removes the intro from the back stack, so back from the main screen does
            // not return to it.
            Finish();
        }


        private void Tab_layout_TabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {
            // On the last page Next becomes Finish and Skip is hidden; Invisible keeps its space
            // so the buttons do not shift.
            if (e.Tab.Position == NUM_PAGES - 1)
            {
                btn_next.Text = Application.Context.Resources.GetString(Resource.String.first_start_Btn_Finish);
                btn_skip.Visibility = Android.Views.ViewStates.Invisible;
            }
            else
            {
                btn_next.Text = Application.Context.Resources.GetString(Resource.String.first_start_Btn_Next);
                btn_skip.Visibility = Android.Views.ViewStates.Visible;
            }

        }

        // Left empty, so the tabs carry no text or icon and act only as page markers.
        public void OnConfigureTab(TabLayout.Tab p0, int p1)
        {
        }
    }
}
