using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Evvovik.DeviceManager.SingleInstance
{
    /// <summary>
    /// Lets only one instance of the application run per user. The first instance owns a named
    /// mutex and serves an IPC channel; a later launch sends its command line over that channel to
    /// the first instance, which receives it in ISingleInstance.SignalExternalCommandLineArgs.
    /// </summary>
    public static class SingleInstance<TApplication> where TApplication : Application, ISingleInstance
    {
        private const string Delimiter = ":";
        private const string ChannelNameSuffix = "SingeInstanceIPCChannel";
        private const string RemoteServiceName = "SingleInstanceApplicationService";

        private static Mutex _singleInstanceMutex;
        private static IpcServerChannel _channel;

        /// <summary>
        /// True when this is the first instance; otherwise the command line has been handed to the
        /// first instance and false is returned.
        /// </summary>
        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            // The user name is part of the name, so each user of the machine may run one instance.
            var applicationIdentifier = uniqueName + Environment.UserName;
            var channelName = string.Concat(applicationIdentifier, Delimiter, ChannelNameSuffix);

            _singleInstanceMutex = new Mutex(true, applicationIdentifier, out var firstInstance);
            if (firstInstance)
            {
                CreateRemoteService(channelName);
            }
            else
            {
                SignalFirstInstance(channelName, new List<string>(Environment.GetCommandLineArgs()));
            }

            return firstInstance;
        }

        public static void Cleanup()
        {
            if (_singleInstanceMutex != null)
            {
                _singleInstanceMutex.Close();
                _singleInstanceMutex = null;
            }

            if (_channel != null)
            {
                ChannelServices.UnregisterChannel(_channel);
                _channel = null;
            }
        }

        private static void CreateRemoteService(string channelName)
        {
            var serverProvider = new BinaryServerFormatterSinkProvider { TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full };
            IDictionary properties = new Dictionary<string, string>
            {
                ["name"] = channelName,
                ["portName"] = channelName,
                ["exclusiveAddressUse"] = "false"
            };

            _channel = new IpcServerChannel(properties, serverProvider);
            ChannelServices.RegisterChannel(_channel, true);

            var remoteService = new IpcRemoteService();
            RemotingServices.Marshal(remoteService, RemoteServiceName);
        }

        private static void SignalFirstInstance(string channelName, IList<string> args)
        {
            var secondInstanceChannel = new IpcClientChannel();
            ChannelServices.RegisterChannel(secondInstanceChannel, true);

            var remotingServiceUrl = "ipc://" + channelName + "/" + RemoteServiceName;
            var firstInstanceRemoteServiceReference = (IpcRemoteService)RemotingServices.Connect(typeof(IpcRemoteService), remotingServiceUrl);
            firstInstanceRemoteServiceReference?.InvokeFirstInstance(args);
        }

        private static object ActivateFirstInstanceCallback(object arg)
        {
            ActivateFirstInstance(arg as IList<string>);
            return null;
        }

        private static void ActivateFirstInstance(IList<string> args)
        {
            // Arguments may arrive before the application object exists.
            if (Application.Current == null)
                return;

            ((TApplication)Application.Current).SignalExternalCommandLineArgs(args);
        }

        private class IpcRemoteService : MarshalByRefObject
        {
            /// <summary>
            /// Runs in the first instance; the arguments are handled on its UI thread.
            /// </summary>
            public void InvokeFirstInstance(IList<string> args)
            {
                Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new DispatcherOperationCallback(ActivateFirstInstanceCallback), args);
            }

            /// <summary>
            /// The service lives as long as the first instance.
            /// </summary>
            public override object InitializeLifetimeService()
            {
                return null;
            }
        }
    }
}
