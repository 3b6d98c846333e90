// Stand-in for Java.Util and Java.Util.Functions (Mono.Android), written for the myDepartures app on the stand-in phone; not the real library.
namespace Java.Util
{
    public partial class Locale : Java.Lang.Object
    {
        public Locale(string language, string country)
        {
            Language = language;
            Country = country;
        }

        // The phone sets this from its --locale option.
        public static Locale Default { get; set; } = new Locale("en", "GB");

        public string Language { get; }

        public string Country { get; }

        public override string ToString() => Language + "_" + Country;
    }
}

// Imported by the app only; nothing in it is used.
namespace Java.Util.Functions
{
    public partial interface IFunction : Android.Runtime.IJavaObject
    {
    }
}
