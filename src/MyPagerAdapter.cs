/*
 * Supplies the intro pager with its slides, building a fragment for each position when the pager
 * asks for one.
 */
using AndroidX.Fragment.App;
using AndroidX.ViewPager2.Adapter;
using myDepartures.Fragments;

namespace myDepartures
{
	/// <summary>
	/// Five fixed intro slides, a new fragment each time the pager asks for a position.
	/// </summary>
	public class MyPagerAdapter : FragmentStateAdapter
	{
        public MyPagerAdapter(FragmentActivity fa)
            : base(fa)
        {
        }

        public override Fragment CreateFragment(int position)
        {
            // Positions 0 to 4 map to slides 1 to 5, each created with a label string; any other
            // position falls back to slide 1.
            switch (position)
            {
                case 0:
                    return WelcomeSlide1.NewInstance("fragment 1");

                case 1:
                    return WelcomeSlide2.NewInstance("fragment 2");

                case 2:
                    return WelcomeSlide3.NewInstance("fragment 3");

                case 3:
                    return WelcomeSlide4.NewInstance("fragment 4");

                case 4:
                    return WelcomeSlide5.NewInstance("fragment 5");

                default:
                    return WelcomeSlide1.NewInstance("fragment 1, Default");
            }
        }

        /// <summary>
        /// Must equal FirstLaunch.NUM_PAGES, or Next and the Finish label will disagree with the
        /// pages actually shown.
        /// </summary>
        public override int ItemCount => 5;
     }
}
