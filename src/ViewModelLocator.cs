/*
 * Registers MainViewModel and NearToMeViewModel in the SimpleIoc default container, makes that
 * container the ServiceLocator provider, and exposes both view models through properties resolved
 * on each read.
 */
using AndroidX.Core.Content;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using myDepartures.ViewModel;

namespace myDepartures
{
    public class ViewModelLocator
    {

        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<NearToMeViewModel>();
        }

        public MainViewModel MainVM => ServiceLocator.Current.GetInstance<MainViewModel>();
        public NearToMeViewModel NearToMeVM => ServiceLocator.Current.GetInstance<NearToMeViewModel>();
    }
}
