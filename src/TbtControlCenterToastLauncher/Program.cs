using System;
using System.Diagnostics;
using System.Threading;
using Windows.ApplicationModel.AppService;
using Windows.Foundation.Collections;

namespace TbtControlCenterToastLauncher
{
    class Program
    {
        static AppServiceConnection connection = null;
        static AutoResetEvent appServiceMessageSent = null;

        static void Main(string[] args)
        {
            try
            {
                if (args.Length < 4)
                {
                    // Not enough args to launch!
                    return;
                }
                // An even count gives every key a value, keeping args[i + 1] in range.
                if (args.Length % 2 != 0)
                {
                    // Received unexpected number of arguments!
                    return;
                }

                // Sent an app service message to the desktop app with the arguments, and wait for it to either receive the response or throw an exception
                appServiceMessageSent = new AutoResetEvent(false);
                SendAppServiceMessage(args);
                // Bounded at 2000 ms; SendAppServiceMessage is async void and returns at its first
                // await, so this wait keeps the process alive.
                appServiceMessageSent.WaitOne(2000);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Failed to send app message with exception " + ex.ToString());
                return;
            }
        }

        /// <summary>
        /// Main is signalled only on a failed open or service close; otherwise it continues after
        /// its timeout.
        /// </summary>
        private async static void SendAppServiceMessage(string[] args)
        {
            connection = new AppServiceConnection();
            connection.AppServiceName = args[0];
            connection.PackageFamilyName = args[1];
            connection.ServiceClosed += Connection_ServiceClosed;

            AppServiceConnectionStatus openStatus = await connection.OpenAsync();
            if (openStatus != AppServiceConnectionStatus.Success)
            {
                // Releases Main without waiting out the timeout.
                appServiceMessageSent.Set();
                return;
            }

            // Format of arguments is `AppServiceName | PackageFamilyName | Key1 | Value1 | Key2 | Value2 |...etc...`
            for (int i = 2; i < args.Length; i += 2)
            {
                // One ValueSet per pair, sent in argument order.
                ValueSet message = new ValueSet();
                message.Add(args[i], args[i + 1]);
                await connection.SendMessageAsync(message);
            }
        }

        private static void Connection_ServiceClosed(AppServiceConnection sender, AppServiceClosedEventArgs args)
        {
            // The service has closed, so we can now allow the Main thread to continue and finish
            appServiceMessageSent.Set();
        }
    }
}
