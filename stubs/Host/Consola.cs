// Stand-in host: does what the Android head (MainActivity, Forms.Init, LoadApplication) and
// Xamarin.Forms' Android renderer do on the phone, showing the app as text in a terminal.
// This file: the prompt loop that reads commands from a terminal or a pipe.
namespace OBVATO.CyvaLia.Host
{
    public static class Consola
    {
        /// <summary>
        /// Prints the screen, then reads one command a line until "quit" or the end of the
        /// input, printing each command's output. <paramref name="eco"/> repeats the command
        /// after the prompt (for input from a pipe, so the transcript reads like a session).
        /// </summary>
        public static void Bucle(Anfitrion anfitrion, TextReader entrada, TextWriter salida, bool eco)
        {
            salida.Write(anfitrion.Pantalla());
            while (true)
            {
                salida.Write("> ");
                salida.Flush();
                var linea = entrada.ReadLine();
                if (linea == null)
                {
                    salida.WriteLine();
                    break;
                }
                if (eco)
                    salida.WriteLine(linea);
                if (string.Equals(linea.Trim(), "quit", StringComparison.OrdinalIgnoreCase))
                    break;
                salida.Write(anfitrion.Ejecutar(linea));
                salida.Flush();
            }
        }
    }
}
