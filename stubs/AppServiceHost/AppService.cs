// Stand-in for Windows's app service API: a connection is a local named pipe called
// <PackageFamilyName>.<AppServiceName>, and each message is sent on it as one line of JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text.Json;
using System.Threading.Tasks;
using Windows.Foundation.Collections;

namespace Windows.Foundation.Collections
{
    public class ValueSet : Dictionary<string, object> { }
}

namespace Windows.ApplicationModel.AppService
{
    /// <summary>
    /// Windows defines more statuses than these two, such as AppNotInstalled.
    /// </summary>
    public enum AppServiceConnectionStatus { Success, AppServiceUnavailable }

    public class AppServiceClosedEventArgs { }

    public class AppServiceConnection
    {
        StreamWriter writer;

        public string AppServiceName { get; set; }
        public string PackageFamilyName { get; set; }
        public event Action<AppServiceConnection, AppServiceClosedEventArgs> ServiceClosed;

        public async Task<AppServiceConnectionStatus> OpenAsync()
        {
            var pipe = new NamedPipeClientStream(PackageFamilyName + "." + AppServiceName);
            try
            {
                await pipe.ConnectAsync(500);
            }
            catch (TimeoutException)
            {
                return AppServiceConnectionStatus.AppServiceUnavailable;
            }
            writer = new StreamWriter(pipe) { AutoFlush = true };
            _ = Task.Run(async () =>
            {
                while (await pipe.ReadAsync(new byte[1]) > 0) { }
                ServiceClosed?.Invoke(this, new AppServiceClosedEventArgs());
            });
            return AppServiceConnectionStatus.Success;
        }

        /// <summary>
        /// Unlike Windows, where SendMessageAsync yields the service's AppServiceResponse, this
        /// stub's task carries no reply.
        /// </summary>
        public Task SendMessageAsync(ValueSet message)
        {
            return writer.WriteLineAsync(JsonSerializer.Serialize(message));
        }
    }
}
