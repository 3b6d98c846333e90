/*
 * App.Locator creates one shared ViewModelLocator on first access and returns that same instance
 * afterwards.
 */
using myDepartures;
using myDepartures.Model;
using Xamarin.Essentials;

namespace myDepartures
{
    public static class App
    {
        private static ViewModelLocator _locator;
        public static ViewModelLocator Locator => _locator ?? (_locator = new ViewModelLocator());
    }
}
