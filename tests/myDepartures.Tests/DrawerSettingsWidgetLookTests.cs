using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using System.Xml.Linq;
using Xunit;

using static myDepartures.Tests.PhoneLab;

namespace myDepartures.Tests
{
    // Issue 8: the drawer's items, ads and consent, settings and the widget look (jobs 11-15, 20, 21).
    [Collection(PhoneCollection.Name)]
    public class DrawerSettingsWidgetLookTests
    {
        private readonly PhoneLab lab;

        public DrawerSettingsWidgetLookTests(PhoneLab lab)
        {
            this.lab = lab;
        }

        private static string VersionName()
        {
            using var stream = typeof(MainApp).Assembly.GetManifestResourceStream("Properties/AndroidManifest.xml");
            return (string)XDocument.Load(stream).Root.Attribute(XNamespace.Get("http://schemas.android.com/apk/res/android") + "versionName");
        }

        // Job 11: the About dialog shows the manifest's version; its button closes it.
        [Fact]
        public void AboutShowsTheVersionAndItsButtonClosesIt()
        {
            using var phone = lab.MainPage("en-GB");
            Drawer(phone, "nav_about");
            Assert.Contains("TextView #txtAppVersion \"Version: " + VersionName() + "\"", phone.Screen());
            phone.Tap("btnBack");
            Assert.DoesNotContain("dialog:", phone.Screen());
        }

        // Job 12: Feedback sends a mail to the address with the version in the subject.
        [Fact]
        public void FeedbackSendsAMailWithTheVersionInTheSubject()
        {
            using var phone = lab.MainPage("en-GB");
            var text = Drawer(phone, "nav_feedback");
            Assert.Contains("intent action=android.intent.action.SEND", text);
            Assert.Contains("android.intent.extra.EMAIL=[feedback@mail.example]", text);
            Assert.Contains("android.intent.extra.SUBJECT=MyDepartures " + VersionName(), text);
        }

        // Job 13: the intro shows again and leads back to the main page.
        [Fact]
        public void IntroAgainShowsTheSlidesThenTheMainPage()
        {
            using var phone = lab.MainPage("en-GB");
            Drawer(phone, "nav_FirstLaunch");
            Assert.StartsWith("[FirstLaunch]", phone.Screen());
            phone.Tap("btn_skip");
            Assert.StartsWith("[MainActivity]", phone.Screen());
        }

        // Job 14: unpaid, the purchase fails with the app's message and the banner stays; once the
        // store owns the product, the next resume shows no banner. Outside the EEA no form is shown
        // and non-personalised ads (1) are stored.
        [Fact]
        public void RemoveAdsFailsUnpaidAndAnOwnedPurchaseRemovesTheBanner()
        {
            using var phone = lab.MainPage("en-GB");
            Assert.Equal(1, Pref(phone, "UserConsentStatus")[1].GetInt32());
            Drawer(phone, "nav_buyPremium");
            var screen = phone.Screen();
            Assert.Contains("toast \"" + phone.AppString("inAppBilling_PurchaseError"), screen);
            Assert.Contains("AdView (ad banner)", screen);
            InAppBillingImplementation.OwnedPurchases.Add(new InAppBillingPurchase { ProductId = "premium_noads", State = PurchaseState.Purchased });
            try
            {
                phone.Restart();
                Assert.DoesNotContain("AdView", phone.Screen());
            }
            finally
            {
                InAppBillingImplementation.OwnedPurchases.Clear();
            }
        }

        // A store that cannot be reached takes the banner away; when it answers again the non-buyer
        // gets the banner back, on the main page and on the near-to-me screen.
        [Fact]
        public void BannerComesBackWhenTheStoreAnswersAgain()
        {
            using var phone = lab.MainPage("en-GB");
            try
            {
                StoreGoesAndComesBack(phone);
                phone.Do("shortcut nearToMe");
                phone.Do("button positive");
                phone.Do("button positive");
                phone.Wait();
                StoreGoesAndComesBack(phone);
            }
            finally
            {
                InAppBillingImplementation.StoreAvailable = true;
            }
        }

        private static void StoreGoesAndComesBack(Android.Phone.Phone phone)
        {
            InAppBillingImplementation.StoreAvailable = false;
            phone.Do("widgets");
            phone.Do("launch");
            Assert.DoesNotContain("AdView", phone.Screen());
            InAppBillingImplementation.StoreAvailable = true;
            phone.Do("widgets");
            phone.Do("launch");
            Assert.Contains("AdView (ad banner)", phone.Screen());
        }

        // Job 15: in the EEA the consent form comes first; the choice is stored as the status the
        // main page and the near-to-me screen test, and both show the banner.
        [Fact]
        public void ConsentFormComesFirstInTheEeaThenTheBanner()
        {
            using var phone = lab.MainPage("cs-CZ");
            var screen = phone.Screen();
            Assert.Contains("dialog: consent form", screen);
            Assert.DoesNotContain("AdView", screen);
            phone.Do("button positive");
            phone.Wait();
            Assert.Contains("AdView (ad banner)", phone.Screen());
            Assert.Equal(2, Pref(phone, "UserConsentStatus")[1].GetInt32());
            phone.Do("shortcut nearToMe");
            phone.Wait();
            screen = phone.Screen();
            Assert.StartsWith("[ShortcutActivityNearToMe]", screen);
            Assert.Contains("AdView (ad banner)", screen);
        }

        // Ad-free is stored as the status that offers the purchase (once, though the page resumed
        // while the form was open), and the form comes back at the next start; non-personalised is
        // stored and gets the banner, on the near-to-me screen too.
        [Fact]
        public void AdFreeLeadsToThePurchaseOfferAndIsAskedAgain()
        {
            using var phone = lab.MainPage("de-DE");
            phone.Do("widgets");
            phone.Do("launch");
            phone.Wait();
            phone.Do("button neutral");
            phone.Wait();
            Assert.Single(phone.Screen().Split('\n'), x => x.StartsWith("toast \"" + phone.AppString("inAppBilling_PurchaseError")));
            Assert.Equal(3, Pref(phone, "UserConsentStatus")[1].GetInt32());
            phone.Restart();
            Assert.Contains("dialog: consent form", phone.Screen());
            phone.Do("button negative");
            phone.Wait();
            Assert.Contains("AdView (ad banner)", phone.Screen());
            Assert.Equal(1, Pref(phone, "UserConsentStatus")[1].GetInt32());
            phone.Do("shortcut nearToMe");
            phone.Wait();
            Assert.Contains("AdView (ad banner)", phone.Screen());
        }

        // When the consent service cannot be reached nothing is decided: no form, no banner, until
        // it answers at a later start.
        [Fact]
        public void UnreachableConsentServiceShowsNoBannerUntilItAnswers()
        {
            ConsentLibrary.ConsentInformation.UpdateError = "consent service unreachable";
            try
            {
                using var phone = lab.MainPage("fr-FR");
                var screen = phone.Screen();
                Assert.DoesNotContain("consent form", screen);
                Assert.DoesNotContain("AdView", screen);
                ConsentLibrary.ConsentInformation.UpdateError = null;
                phone.Restart();
                Assert.Contains("dialog: consent form", phone.Screen());
            }
            finally
            {
                ConsentLibrary.ConsentInformation.UpdateError = null;
            }
        }

        // Job 20: the theme applies at once, the radius is stored as an int, personal data opens
        // the consent form.
        [Fact]
        public void SettingsApplyTheThemeStoreTheRadiusAndOpenTheConsentForm()
        {
            using var phone = lab.MainPage("es-ES");
            phone.Do("button positive");
            Drawer(phone, "nav_settings");
            phone.Do("pick AppThemeStr 1");
            var screen = phone.Screen();
            Assert.StartsWith("[MainActivity] theme: dark", screen);
            Assert.Contains("#AppThemeStr \"" + phone.AppString("appTheme") + "\" \"" + phone.AppString("app_theme_dark") + "\"", screen);
            phone.Do("pick nearToMeRadius 800");
            var radius = Pref(phone, "nearToMeRadius");
            Assert.Equal("int", radius[0].GetString());
            Assert.Equal(800, radius[1].GetInt32());
            phone.Tap("personalData");
            Assert.Contains("dialog: consent form", phone.Screen());
        }

        // DarkThemeHelper: with no theme stored the system's is followed, which below Android 10
        // becomes light and is stored so; outside the EEA Settings hides personal data.
        [Fact]
        public void NoStoredThemeIsLightBelowAndroid10()
        {
            var sdk = typeof(Android.OS.Build.VERSION).GetProperty("SdkInt");
            sdk.SetValue(null, Android.OS.BuildVersionCodes.P);
            try
            {
                using var phone = lab.MainPage("en-GB");
                Assert.StartsWith("[MainActivity] theme: light", phone.Screen());
                Assert.Equal("0", Pref(phone, "AppThemeStr")[1].GetString());
                Drawer(phone, "nav_settings");
                Assert.DoesNotContain("#personalData", phone.Screen());
            }
            finally
            {
                sdk.SetValue(null, Android.OS.BuildVersionCodes.R);
            }
        }

        // Job 21: the swatches show their colours; a palette colour (kept while the app is away)
        // and a typed hex are stored and shown on the preview; the title opacity and the
        // line-identifier override follow, the labels taking the app's colour while it is off.
        [Fact]
        public void WidgetLookTakesPaletteHexOpacityAndIdentifierColour()
        {
            using var phone = lab.MainPage("en-GB");
            Drawer(phone, "nav_Customization");
            phone.Do("button negative");
            Assert.Contains("#identifier1 (line_identifier_background) tint #FFD32F2F", phone.Screen());
            phone.Tap("primaryColor");
            Assert.Contains("ImageView #colorImage (color_swatch) tint #FF03DAC5", phone.Screen());
            phone.Tap("colorPalete", 6);
            phone.Do("widgets");
            phone.Do("launch");
            phone.Do("button positive");
            Assert.Contains("#titleBackground (widget_title_background) tint #FFD50000", phone.Screen());
            Assert.Equal(unchecked((int)0xFFD50000), Pref(phone, "WidgetTitleBackgroundColor")[1].GetInt32());
            phone.Tap("foregroundColor");
            phone.Type("txtColorHex", "#123456");
            phone.Tap("baseLayoutColor");
            phone.Do("button positive");
            Assert.Contains("#departureTime1 \"10:05\" color #FF123456", phone.Screen());
            phone.Do("pick WidgetTitleOpacity 100");
            Assert.Contains("tint #FFD50000 alpha 100", phone.Screen());
            phone.Tap("OverrideIdentifierColor");
            phone.Tap("identifierColor");
            phone.Tap("colorPalete", 1);
            phone.Do("button positive");
            Assert.Contains("#identifier1 (line_identifier_background) tint #FF03DAC5", phone.Screen());
        }

        // A bad hex gives its message and leaves the colour as it was; so do Cancel and Back, on
        // every colour button.
        [Fact]
        public void BadHexGivesItsMessageAndKeepsTheColour()
        {
            using var phone = lab.MainPage("en-GB");
            Drawer(phone, "nav_Customization");
            phone.Do("button negative");
            var before = Pref(phone, "WidgetTitleBackgroundColor")[1].GetInt32();
            phone.Tap("primaryColor");
            foreach (var bad in new[] { "#12zz45", "#80123456", "#12#456" })
            {
                phone.Type("txtColorHex", bad);
                phone.Tap("baseLayoutColor");
                Assert.Contains("snackbar \"" + phone.AppString("Dialog_Wrong_HEX") + "\"", phone.Screen());
            }
            phone.Do("button positive");
            Assert.Contains("#titleBackground (widget_title_background) tint #FFF44336", phone.Screen());
            Assert.Equal(before, Pref(phone, "WidgetTitleBackgroundColor")[1].GetInt32());
            var background = Pref(phone, "WidgetBackgroundColor")[1].GetInt32();
            phone.Tap("backgroundColor");
            phone.Do("button negative");
            Assert.Equal(background, Pref(phone, "WidgetBackgroundColor")[1].GetInt32());
            phone.Tap("backgroundColor");
            phone.Tap("colorPalete", 6);
            phone.Do("back");
            Assert.Equal(background, Pref(phone, "WidgetBackgroundColor")[1].GetInt32());
        }
    }
}
