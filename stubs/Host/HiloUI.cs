// Stand-in host: does what the Android head (MainActivity, Forms.Init, LoadApplication) and
// Xamarin.Forms' Android renderer do on the phone, showing the app as text in a terminal.
// This file: the one UI thread (Android's main looper): a work queue, its SynchronizationContext
// and the Device.StartTimer timers.
using System.Diagnostics;

namespace OBVATO.CyvaLia.Host
{
    internal sealed class HiloUI : IDisposable
    {
        private sealed class Temporizador
        {
            public TimeSpan Intervalo;
            public Func<bool> Accion;
            public TimeSpan Vence;
        }

        /// <summary>Sends awaits' continuations back to the UI thread.</summary>
        private sealed class Contexto : SynchronizationContext
        {
            private readonly HiloUI _hilo;

            public Contexto(HiloUI hilo) => _hilo = hilo;

            public override void Post(SendOrPostCallback d, object state) => _hilo.Publicar(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_hilo.EsHiloUI)
                {
                    d(state);
                    return;
                }
                using var hecho = new ManualResetEventSlim();
                Exception error = null;
                _hilo.Publicar(() =>
                {
                    try { d(state); }
                    catch (Exception ex) { error = ex; }
                    finally { hecho.Set(); }
                });
                while (!hecho.Wait(100))
                {
                    if (_hilo.Detenido)
                        throw new InvalidOperationException("The UI thread has stopped.");
                }
                if (error != null)
                    throw error;
            }

            public override SynchronizationContext CreateCopy() => this;

            // An async void method of the app (its loaders, its commands) runs from start to end
            // as one operation: the app is busy until it ends, even while its work is elsewhere.
            public override void OperationStarted() => _hilo.Operaciones(+1);

            public override void OperationCompleted() => _hilo.Operaciones(-1);
        }

        private readonly object _cerrojo = new object();
        private readonly Queue<Action> _cola = new Queue<Action>();
        private readonly List<Temporizador> _temporizadores = new List<Temporizador>();
        private readonly Stopwatch _reloj = Stopwatch.StartNew();
        private readonly Thread _hilo;
        private readonly Contexto _contexto;
        private readonly Action<Exception> _alFallar;
        private readonly Action _despuesDeCadaTarea;
        private bool _ocupado;
        private bool _detenido;
        private long _generacion;
        private int _operaciones;

        /// <param name="alFallar">Reports an exception the app threw on the UI thread.</param>
        /// <param name="despuesDeCadaTarea">Runs after each work item (the page life cycle).</param>
        public HiloUI(Action<Exception> alFallar, Action despuesDeCadaTarea)
        {
            _alFallar = alFallar;
            _despuesDeCadaTarea = despuesDeCadaTarea;
            _contexto = new Contexto(this);
            _hilo = new Thread(Bucle) { IsBackground = true, Name = "UI" };
        }

        public bool EsHiloUI => Thread.CurrentThread == _hilo;

        public bool Detenido
        {
            get { lock (_cerrojo) return _detenido; }
        }

        public void Iniciar() => _hilo.Start();

        /// <summary>Queues an action; dropped once the thread has stopped.</summary>
        public void Publicar(Action accion)
        {
            lock (_cerrojo)
            {
                if (_detenido)
                    return;
                _cola.Enqueue(accion);
                _generacion++;
                Monitor.PulseAll(_cerrojo);
            }
        }

        /// <summary>Device.StartTimer: calls back on this thread after the interval, again while it returns true.</summary>
        public void Temporizar(TimeSpan intervalo, Func<bool> accion)
        {
            if (intervalo < TimeSpan.Zero)
                intervalo = TimeSpan.Zero;
            lock (_cerrojo)
            {
                if (_detenido)
                    return;
                _temporizadores.Add(new Temporizador { Intervalo = intervalo, Accion = accion, Vence = _reloj.Elapsed + intervalo });
                _generacion++;
                Monitor.PulseAll(_cerrojo);
            }
        }

        private void Operaciones(int cambio)
        {
            lock (_cerrojo)
            {
                _operaciones += cambio;
                _generacion++;
            }
        }

        /// <summary>Marks a change seen elsewhere (an HTTP request starting or ending).</summary>
        public void Tocar()
        {
            lock (_cerrojo) _generacion++;
        }

        /// <summary>
        /// True when nothing is queued or running, no async void method of the app is under way and
        /// no timer is due within <paramref name="margen"/>.
        /// <paramref name="generacion"/> changes whenever work is queued, done or a request starts or ends.
        /// </summary>
        public bool Inactivo(TimeSpan margen, out long generacion)
        {
            lock (_cerrojo)
            {
                generacion = _generacion;
                if (_ocupado || _cola.Count > 0 || _operaciones > 0)
                    return false;
                var limite = _reloj.Elapsed + margen;
                foreach (var t in _temporizadores)
                {
                    if (t.Vence <= limite)
                        return false;
                }
                return true;
            }
        }

        private void Bucle()
        {
            SynchronizationContext.SetSynchronizationContext(_contexto);
            while (true)
            {
                Action tarea = null;
                Temporizador temporizador = null;
                lock (_cerrojo)
                {
                    while (tarea == null && temporizador == null)
                    {
                        if (_detenido)
                            return;
                        if (_cola.Count > 0)
                        {
                            tarea = _cola.Dequeue();
                            break;
                        }
                        Temporizador proximo = null;
                        foreach (var t in _temporizadores)
                        {
                            if (proximo == null || t.Vence < proximo.Vence)
                                proximo = t;
                        }
                        var ahora = _reloj.Elapsed;
                        if (proximo != null && proximo.Vence <= ahora)
                        {
                            _temporizadores.Remove(proximo);
                            temporizador = proximo;
                            break;
                        }
                        if (proximo == null)
                            Monitor.Wait(_cerrojo);
                        else
                            Monitor.Wait(_cerrojo, proximo.Vence - ahora + TimeSpan.FromMilliseconds(1));
                    }
                    _ocupado = true;
                }

                if (SynchronizationContext.Current != _contexto)
                    SynchronizationContext.SetSynchronizationContext(_contexto);
                try
                {
                    if (tarea != null)
                        tarea();
                    else
                        CorrerTemporizador(temporizador);
                }
                catch (Exception ex)
                {
                    _alFallar(ex);
                }
                try
                {
                    _despuesDeCadaTarea();
                }
                catch (Exception ex)
                {
                    _alFallar(ex);
                }

                lock (_cerrojo)
                {
                    _ocupado = false;
                    _generacion++;
                }
            }
        }

        private void CorrerTemporizador(Temporizador temporizador)
        {
            bool otraVez = false;
            try
            {
                otraVez = temporizador.Accion();
            }
            finally
            {
                if (otraVez)
                {
                    lock (_cerrojo)
                    {
                        temporizador.Vence = _reloj.Elapsed + temporizador.Intervalo;
                        if (!_detenido)
                            _temporizadores.Add(temporizador);
                    }
                }
            }
        }

        public void Dispose()
        {
            lock (_cerrojo)
            {
                _detenido = true;
                _cola.Clear();
                _temporizadores.Clear();
                Monitor.PulseAll(_cerrojo);
            }
            if (!EsHiloUI && _hilo.IsAlive)
                _hilo.Join(TimeSpan.FromSeconds(5));
        }
    }
}
