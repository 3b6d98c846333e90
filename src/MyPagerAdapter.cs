using AndroidX.Fragment.App;
using AndroidX.ViewPager2.Adapter;
using myDepartures.Fragments;

namespace myDepartures
{
	/// <summary>
	/// Five fixed intro slides built once per adapter and handed out by position.
	/// </summary>
	public class MyPagerAdapter : FragmentStateAdapter
	{
		private Fragment welcomeSlide1 = WelcomeSlide1.NewInstance("fragment 1");
		private Fragment welcomeSlide2 = WelcomeSlide2.NewInstance("fragment 2");
		private Fragment welcomeSlide3 = WelcomeSlide3.NewInstance("fragment 3");
		private Fragment welcomeSlide4 = WelcomeSlide4.NewInstance("fragment 4");
		private Fragment welcomeSlide5 = WelcomeSlide5.NewInstance("fragment 5");

        public MyPagerAdapter(FragmentActivity fa)
            : base(fa)
        {
        }

        public override Fragment CreateFragment(int p0)
        {
            switch (p0)
            {
                case 0:
                    return welcomeSlide1;

                case 1:
                    return welcomeSlide2;

                case 2:
                    return welcomeSlide3;

                case 3:
                    return welcomeSlide4;

                case 4:
                    return welcomeSlide5;

                // Not reached while ItemCount is 5; it returns a fresh first slide instead of
                // throwing.
                default:
                    return WelcomeSlide1.NewInstance("fragment 1, Default");
            }
        }

        public override int ItemCount => 5;
     }
}
