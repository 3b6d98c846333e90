// Stand-in for Java.IO (Mono.Android), written for the myDepartures app on the stand-in phone; not the real library.
using System.IO;
using Java.Nio.Charset;

namespace Java.IO
{
    public abstract partial class Reader : Java.Lang.Object
    {
        protected Reader(TextReader text)
        {
            Text = text;
        }

        protected internal TextReader Text { get; }
    }

    public partial class InputStreamReader : Reader
    {
        public InputStreamReader(Stream stream, Charset charset)
            : base(new StreamReader(stream, charset.Encoding, false))
        {
        }
    }

    public partial class BufferedReader : Reader
    {
        public BufferedReader(Reader reader)
            : base(reader.Text)
        {
        }

        public virtual string ReadLine() => Text.ReadLine();
    }
}
