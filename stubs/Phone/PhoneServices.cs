// Phone stand-in (the host's part): the platform services that a Xamarin.Forms renderer would give,
// and the phone's UI thread, which runs the app's handlers and their continuations one at a time.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZALROZA.Phone
{
    class PhoneServices : IPlatformServices
    {
        public bool IsInvokeRequired => false;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// The action runs at once on the calling thread, whereas a real platform queues it for its
        /// main thread to run later.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => action();

        public Ticker CreateTicker() => new PhoneTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) =>
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Caption => 12,
            NamedSize.Header => 96,
            NamedSize.Subtitle => 16,
            NamedSize.Title => 24,
            _ => 14,
        };

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            new System.Net.Http.HttpClient().GetStreamAsync(uri, cancellationToken);

        /// <summary>
        /// This throws, whereas a real platform returns the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) { }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var ui = SynchronizationContext.Current;
            Task.Delay(interval).ContinueWith(_ =>
            {
                if (ui == null) { if (callback()) StartTimer(interval, callback); }
                else ui.Post(__ => { if (callback()) StartTimer(interval, callback); }, null);
            });
        }

        public void QuitApplication() { }

        /// <summary>
        /// Every view measures as 100 by 20 whatever its content or the limits, unlike a renderer
        /// that measures the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(100, 20));
    }

    class PhoneTicker : Ticker
    {
        /// <summary>
        /// Both timer methods are empty here, so the ticker never sends frames and Forms animations
        /// never advance, unlike a platform ticker.
        /// </summary>
        protected override void DisableTimer() { }

        protected override void EnableTimer() { }
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// The phone's UI thread. An action runs on the calling thread with this context current, so
    /// the continuations of the app's awaits come back here; Run returns once nothing the action
    /// started is still running, or once what runs only waits for the user (an alert or a popup).
    /// </summary>
    public class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int operations;

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state) => d(state);

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        public void Run(Action action, Func<bool> waitingForUser, TimeSpan timeout)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                action();
                var deadline = DateTime.UtcNow + timeout;
                while (DateTime.UtcNow < deadline)
                {
                    if (queue.TryTake(out var work, 20))
                        work.callback(work.state);
                    else if (Volatile.Read(ref operations) <= 0 || waitingForUser())
                        break;
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }
}
