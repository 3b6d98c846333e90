// Stand-in for Google.Android.Material.Tabs (Xamarin.Google.Android.Material), written for the myDepartures app on the stand-in phone; not the real library.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using AndroidX.ViewPager2.Widget;

namespace Google.Android.Material.Tabs
{
    public partial class TabLayout : HorizontalScrollView
    {
        readonly List<Tab> tabs = new List<Tab>();
        Tab selected;

        public TabLayout(Context context)
            : base(context)
        {
        }

        public int TabCount => tabs.Count;

        public int SelectedTabPosition => selected?.Position ?? -1;

        public event EventHandler<TabSelectedEventArgs> TabSelected;

        public Tab NewTab() => new Tab(this);

        public Tab GetTabAt(int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;

        public void AddTab(Tab tab, bool setSelected)
        {
            tab.Position = tabs.Count;
            tabs.Add(tab);
            if (setSelected)
            {
                SelectTab(tab);
            }
        }

        public void RemoveAllTabs()
        {
            tabs.Clear();
            selected = null;
        }

        public void SelectTab(Tab tab)
        {
            // A null tab is ignored, and choosing the selected tab again raises nothing. The real
            // TabLayout clears the selection on null and reports a reselection.
            if (tab == null || tab == selected)
            {
                return;
            }
            selected = tab;
            // Only TabSelected is raised; there is no unselected or reselected event here as in
            // the real TabLayout.
            TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
        }

        public partial class Tab : Java.Lang.Object
        {
            internal Tab(TabLayout parent)
            {
                Parent = parent;
            }

            public TabLayout Parent { get; }

            public int Position { get; internal set; } = -1;

            public bool IsSelected => Parent.selected == this;

            // What a tap on the tab does.
            public void Select()
            {
                Parent.SelectTab(this);
            }
        }

        public partial class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab)
            {
                Tab = tab;
            }

            public Tab Tab { get; }
        }
    }

    // One tab per page; selecting a tab turns the page and turning the page selects the tab.
    public partial class TabLayoutMediator : Java.Lang.Object
    {
        readonly TabLayout tabLayout;
        readonly ViewPager2 viewPager;
        readonly ITabConfigurationStrategy strategy;

        public TabLayoutMediator(TabLayout tabLayout, ViewPager2 viewPager, ITabConfigurationStrategy tabConfigurationStrategy)
        {
            this.tabLayout = tabLayout;
            this.viewPager = viewPager;
            strategy = tabConfigurationStrategy;
        }

        public void Attach()
        {
            if (viewPager.Adapter == null)
            {
                throw new InvalidOperationException("TabLayoutMediator attached before ViewPager2 has an adapter");
            }
            // Tabs are built once, from the adapter's ItemCount at this moment. The real mediator,
            // with auto-refresh on by default, rebuilds them when the adapter's data changes.
            tabLayout.RemoveAllTabs();
            for (var i = 0; i < viewPager.Adapter.ItemCount; i++)
            {
                var tab = tabLayout.NewTab();
                strategy.OnConfigureTab(tab, i);
                tabLayout.AddTab(tab, false);
            }
            tabLayout.SelectTab(tabLayout.GetTabAt(viewPager.CurrentItem));
            viewPager.RegisterOnPageChangeCallback(new PageCallback(tabLayout));
            tabLayout.TabSelected += (sender, e) => viewPager.CurrentItem = e.Tab.Position;
        }

        sealed partial class PageCallback : ViewPager2.OnPageChangeCallback
        {
            readonly TabLayout tabLayout;

            public PageCallback(TabLayout tabLayout)
            {
                this.tabLayout = tabLayout;
            }

            public override void OnPageSelected(int position)
            {
                tabLayout.SelectTab(tabLayout.GetTabAt(position));
            }
        }

        public partial interface ITabConfigurationStrategy : IJavaObject
        {
            void OnConfigureTab(TabLayout.Tab tab, int position);
        }
    }
}
