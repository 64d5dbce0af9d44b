// Stand-in host: does what the Android head (MainActivity, Forms.Init, LoadApplication) and
// Xamarin.Forms' Android renderer do on the phone, showing the app as text in a terminal.
// This file: the writer everything goes to (host lines and the app's Console.Out), in order.
using System.Text;

namespace OBVATO.CyvaLia.Host
{
    /// <summary>Thread-safe text buffer; Console.Out points here while a host runs.</summary>
    internal sealed class Salida : TextWriter
    {
        private readonly StringBuilder _texto = new StringBuilder();
        private readonly object _cerrojo = new object();

        public override Encoding Encoding => Encoding.UTF8;

        public override void Write(char value)
        {
            lock (_cerrojo) _texto.Append(value);
        }

        public override void Write(string value)
        {
            lock (_cerrojo) _texto.Append(value);
        }

        public override void Write(char[] buffer, int index, int count)
        {
            lock (_cerrojo) _texto.Append(buffer, index, count);
        }

        public override void WriteLine(string value)
        {
            lock (_cerrojo) _texto.Append(value).Append('\n');
        }

        /// <summary>Returns and clears what was written so far.</summary>
        public string Vaciar()
        {
            lock (_cerrojo)
            {
                var s = _texto.ToString();
                _texto.Clear();
                return s;
            }
        }
    }
}
