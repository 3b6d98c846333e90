// Stand-in for Java.Nio.Charset (Mono.Android), written for the myDepartures app on the stand-in phone; not the real library.
using System.Text;

namespace Java.Nio.Charset
{
    public abstract partial class Charset : Java.Lang.Object
    {
        public abstract Encoding Encoding { get; }
    }

    public static partial class StandardCharsets
    {
        public static Charset Utf8 { get; } = new Utf8Charset();

        sealed partial class Utf8Charset : Charset
        {
            public override Encoding Encoding => new UTF8Encoding(false);
        }
    }
}
