// Stand-in for the league's web API, which can't be reached here: the command-line entry point
// (for the app to run and be tested on this machine).
// Usage: dotnet run -- [--urls http://127.0.0.1:5080] [--datos liga.json] [--Usuario u --Clave c]
namespace LeagueServer
{
    internal static class Programa
    {
        public static async Task<int> Main(string[] args)
        {
            IConfiguration config = new ConfigurationBuilder()
                .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"), optional: true)
                .AddCommandLine(args)
                .Build();

            string urls = config["urls"] ?? "http://127.0.0.1:5080";
            string datos = config["datos"] ?? Path.Combine(AppContext.BaseDirectory, "liga.json");
            string usuario = config["Usuario"];
            string clave = config["Clave"];

            WebApplication app;
            try
            {
                app = ServidorLiga.Crear(urls, datos, usuario, clave);
                await app.StartAsync();
            }
            catch (Exception ex) when (ex is IOException or InvalidDataException or System.Text.Json.JsonException or ArgumentException)
            {
                Console.Error.WriteLine("LeagueServer could not start: " + ex.Message);
                return 1;
            }

            Console.Error.WriteLine("LeagueServer (stand-in) listening on " + string.Join(", ", app.Urls) + " with data " + datos);
            await app.WaitForShutdownAsync();
            return 0;
        }
    }
}
