/*
 * Contract for hosts that can lock and unlock a navigation drawer.
 */
using Android.Graphics;

namespace myDepartures
{
    public interface IDrawerInterface
    {
        void lockDrawer();

        void unlockDrawer();
    }
}
