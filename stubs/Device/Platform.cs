// Stand-in for the Android platform under Xamarin.Forms: one UI thread with its queue, timers and
// the services that Forms asks of a platform, so the real App runs on this machine.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneStandIn
{
    /// <summary>
    /// The UI thread's queue and synchronization context. It counts the async void operations
    /// under way, so the phone can tell when the app is idle.
    /// </summary>
    public class UiLoop : SynchronizationContext
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private int outstanding;

        public int ThreadId { get; set; } = Environment.CurrentManagedThreadId;

        public bool Busy => Volatile.Read(ref outstanding) > 0;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Environment.CurrentManagedThreadId == ThreadId)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                queue.Add(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }

        public override void OperationStarted() => Interlocked.Increment(ref outstanding);

        public override void OperationCompleted() => Interlocked.Decrement(ref outstanding);

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs one queued action, waiting up to the given time for one.</summary>
        public bool RunOne(int millisecondsTimeout)
        {
            if (!queue.TryTake(out var action, millisecondsTimeout))
                return false;
            action();
            return true;
        }

        /// <summary>Drops what is queued and forgets counted operations (a new app starts).</summary>
        public void Reset()
        {
            while (queue.TryTake(out _)) { }
            Volatile.Write(ref outstanding, 0);
            ThreadId = Environment.CurrentManagedThreadId;
        }
    }

    /// <summary>The services Xamarin.Forms asks of the platform.</summary>
    public class PlatformServices : IPlatformServices
    {
        private readonly UiLoop loop;

        public PlatformServices(UiLoop loop)
        {
            this.loop = loop;
        }

        public bool IsInvokeRequired => Environment.CurrentManagedThreadId != loop.ThreadId;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);

        public Ticker CreateTicker() => new PhoneTicker(this);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            var bytes = MD5.HashData(Encoding.UTF8.GetBytes(input));
            return Convert.ToHexString(bytes).ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Caption: return 12;
                default: return 16;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no isolated storage on the stand-in phone");

        public void OpenUriAction(Uri uri) => Xamarin.Essentials.Browser.Opened.Add(uri.ToString());

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.Post(__ =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }, null), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));

        /// <summary>Animation frames, every 16 ms on the UI thread while an animation runs.</summary>
        private class PhoneTicker : Ticker
        {
            private readonly PlatformServices services;
            private Timer timer;

            public PhoneTicker(PlatformServices services)
            {
                this.services = services;
            }

            protected override void EnableTimer()
            {
                timer = new Timer(_ => services.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }
    }

    /// <summary>A phone screen of 1080 x 1920 pixels at 2.75 scale.</summary>
    public class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(1080 / 2.75, 1920 / 2.75);

        public override double ScalingFactor => 2.75;
    }

    /// <summary>The system styles Forms asks for; the stand-in phone has none of its own.</summary>
    public class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
