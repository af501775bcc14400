/*
 * Sends a one-byte UDP datagram to a host and port at a fixed interval on a background Java
 * thread. KeepAlive owns the thread and its KeepAliveWorker, and passes the settings into the
 * worker before starting it. Stop clears the worker's Running flag and joins the thread, so the
 * loop ends after its current sleep. Stop expects Start to have run, since it uses the worker and
 * thread that Start creates.
 */
using Java.IO;
using Java.Lang;
using Java.Net;

namespace Fentenex.Quavodor.Droid
{
    public class KeepAlive
    {
        private readonly InetAddress _host;
        /// <summary>
        /// Milliseconds between sends, passed to Java's Thread.Sleep.
        /// </summary>
        private readonly int _interval;
        private readonly int _port;
        private KeepAliveWorker _worker;
        private Thread _thread;

        public KeepAlive(InetAddress host, int port, int interval)
        {
            _host = host;
            _port = port;
            _interval = interval;
        }

        public void Start()
        {
            // A second Start first stops the running thread, so only one worker sends at a time.
            if (_thread != null)
                Stop();
            _worker = new KeepAliveWorker();
            _worker.Running = true;
            _worker.Interval = _interval;
            _worker.Host = _host;
            _worker.Port = _port;
            _thread = new Thread(_worker);
            _thread.Start();
        }

        public void Stop()
        {
            _worker.Running = false;
            try
            {
                // Join can block for up to one interval, because the worker sees the cleared flag
                // only after it wakes.
                _thread.Join();
            }
            catch (InterruptedException)
            {
            }
            _thread = null;
        }
    }

    internal class KeepAliveWorker : Java.Lang.Object, IRunnable
    {
        public bool Running { get; set; }

        public int Interval { get; set; }

        public InetAddress Host { get; set; }

        public int Port { get; set; }

        public void Run()
        {
            try
            {
                // The socket is created without a local address.
                DatagramSocket socket = new DatagramSocket((SocketAddress)null);
                while (Running)
                {
                    byte[] data = new byte[1] { 102 };
                    try
                    {
                        socket.Send(new DatagramPacket(data, data.Length, Host, Port));
                    }
                    catch (IOException)
                    {
                        // A failed send ends the loop, but only after the sleep that follows it.
                        Running = false;
                    }
                    try
                    {
                        Thread.Sleep(Interval);
                    }
                    catch (InterruptedException)
                    {
                        // Do nothing
                    }
                }
                // Reached only when the loop ends; a SocketException skips the close.
                socket.Close();
            }
            catch (SocketException)
            {
            }
        }
    }
}
