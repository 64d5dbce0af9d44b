// Stand-in host: does what the Android head (MainActivity, Forms.Init, LoadApplication) and
// Xamarin.Forms' Android renderer do on the phone, showing the app as text in a terminal.
// This file: counts the process's HTTP requests in flight, so the host knows the app is waiting.
using System.Diagnostics.Tracing;

namespace OBVATO.CyvaLia.Host
{
    /// <summary>
    /// Listens to System.Net.Http's own events: HttpClient raises RequestStart when a request is
    /// sent and RequestStop once its response (and, for GetStringAsync and the like, its content)
    /// has been read, on whatever thread makes it, including blocking .Result calls.
    /// </summary>
    internal sealed class MonitorHttp : EventListener
    {
        private int _enCurso;

        /// <summary>Raised on each start or stop, from the thread that made the request.</summary>
        public Action Cambio;

        public int EnCurso => Volatile.Read(ref _enCurso);

        protected override void OnEventSourceCreated(EventSource eventSource)
        {
            if (eventSource.Name == "System.Net.Http")
                EnableEvents(eventSource, EventLevel.Informational);
        }

        protected override void OnEventWritten(EventWrittenEventArgs eventData)
        {
            switch (eventData.EventName)
            {
                case "RequestStart":
                    Interlocked.Increment(ref _enCurso);
                    break;
                case "RequestStop":
                    // A request begun before this listener existed ends without a start.
                    if (Interlocked.Decrement(ref _enCurso) < 0)
                        Interlocked.Increment(ref _enCurso);
                    break;
                default:
                    return;
            }
            Cambio?.Invoke();
        }
    }
}
