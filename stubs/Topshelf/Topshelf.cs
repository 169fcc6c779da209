/*
 * Stand-in for the Topshelf service host (only the members LandaDex calls). There is no service
 * manager here: HostFactory.Run builds the service with ConstructUsing, calls WhenStarted, then keeps
 * running in the console until Ctrl+C, SIGINT or SIGTERM, and calls WhenStopped. There are no Windows
 * sessions: a SIGHUP delivers a session change with SessionChangeReasonCode.SessionUnlock to
 * WhenSessionChanged (when EnableSessionChanged was called). Exceptions that escape the callbacks or
 * any thread go to OnException. Names, account and recovery settings are accepted, not acted on. Once the
 * service has stopped, the process ends with the host's exit code, as a service manager ends the
 * process of a stopped service (threads the service leaves behind would otherwise keep it alive).
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace Topshelf
{
    public enum SessionChangeReasonCode
    {
        ConsoleConnect = 1,
        ConsoleDisconnect = 2,
        RemoteConnect = 3,
        RemoteDisconnect = 4,
        SessionLogon = 5,
        SessionLogoff = 6,
        SessionLock = 7,
        SessionUnlock = 8,
        SessionRemoteControl = 9
    }

    public class SessionChangedArguments
    {
        public SessionChangedArguments(SessionChangeReasonCode reasonCode, int sessionId)
        {
            ReasonCode = reasonCode;
            SessionId = sessionId;
        }

        public SessionChangeReasonCode ReasonCode { get; }
        public int SessionId { get; }
    }

    /// <summary>Handed to the session-change callback; this host offers no control through it.</summary>
    public interface HostControl
    {
    }

    /// <summary>Handed to ConstructUsing; the service's names are not kept.</summary>
    public class HostSettings
    {
    }

    /// <summary>Recovery settings are accepted, not acted on: there is no service manager to restart the service.</summary>
    public class ServiceRecoveryConfigurator
    {
        public ServiceRecoveryConfigurator RestartService(TimeSpan delay) { return this; }
        public void OnCrashOnly() { }
        public void SetResetPeriod(int days) { }
    }

    public class ServiceConfigurator<T> where T : class
    {
        internal Func<HostSettings, T> Factory;
        internal Action<T> Start;
        internal Action<T> Stop;
        internal Action<T, HostControl, SessionChangedArguments> SessionChanged;

        public void ConstructUsing(Func<HostSettings, T> factory) { Factory = factory; }
        public void WhenStarted(Action<T> start) { Start = start; }
        public void WhenStopped(Action<T> stop) { Stop = stop; }
        public void WhenSessionChanged(Action<T, HostControl, SessionChangedArguments> sessionChanged) { SessionChanged = sessionChanged; }
    }

    public class HostConfigurator
    {
        internal readonly HostSettings Settings = new HostSettings();
        internal bool SessionChangedEnabled;
        internal Action<Exception> ExceptionCallback;
        internal Func<ConsoleHost> HostFactory;

        public void SetServiceName(string name) { }
        public void SetDisplayName(string name) { }
        public void SetDescription(string description) { }
        public void EnableSessionChanged() { SessionChangedEnabled = true; }
        public void RunAsLocalSystem() { }
        public void OnException(Action<Exception> callback) { ExceptionCallback = callback; }
        public void EnableServiceRecovery(Action<ServiceRecoveryConfigurator> configure) { configure(new ServiceRecoveryConfigurator()); }

        public void Service<T>(Action<ServiceConfigurator<T>> configure) where T : class
        {
            var service = new ServiceConfigurator<T>();
            configure(service);
            HostFactory = () => new ConsoleHost<T>(this, service);
        }
    }

    /// <summary>Runs one configured service in this process until it is told to stop.</summary>
    internal abstract class ConsoleHost : HostControl
    {
        private readonly ManualResetEventSlim stopRequested = new ManualResetEventSlim(false);
        protected readonly HostConfigurator Configurator;

        protected ConsoleHost(HostConfigurator configurator)
        {
            Configurator = configurator;
        }

        protected abstract void Start();
        protected abstract void Stop();
        internal abstract void ChangeSession(SessionChangedArguments arguments);

        /// <summary>Starts the service, waits for a stop request, stops it. Returns the exit code.</summary>
        public int Run()
        {
            UnhandledExceptionEventHandler unhandled = (s, e) => Report(e.ExceptionObject as Exception);
            AppDomain.CurrentDomain.UnhandledException += unhandled;
            var signals = new List<PosixSignalRegistration>
            {
                PosixSignalRegistration.Create(PosixSignal.SIGINT, OnStopSignal),
                PosixSignalRegistration.Create(PosixSignal.SIGTERM, OnStopSignal),
                PosixSignalRegistration.Create(PosixSignal.SIGHUP, OnSessionSignal)
            };
            try
            {
                if (!Guarded(Start))
                {
                    return 1;
                }
                stopRequested.Wait();
                return Guarded(Stop) ? 0 : 1;
            }
            finally
            {
                signals.ForEach(s => s.Dispose());
                AppDomain.CurrentDomain.UnhandledException -= unhandled;
            }
        }

        private void OnStopSignal(PosixSignalContext context)
        {
            context.Cancel = true;
            stopRequested.Set();
        }

        private void OnSessionSignal(PosixSignalContext context)
        {
            context.Cancel = true;
            if (Configurator.SessionChangedEnabled)
            {
                Guarded(() => ChangeSession(new SessionChangedArguments(SessionChangeReasonCode.SessionUnlock, Environment.ProcessId)));
            }
        }

        /// <summary>Runs a service callback; an exception it throws goes to OnException. False when one was thrown.</summary>
        private bool Guarded(Action callback)
        {
            try
            {
                callback();
                return true;
            }
            catch (Exception ex)
            {
                Report(ex);
                return false;
            }
        }

        private void Report(Exception ex)
        {
            if (ex != null)
            {
                Configurator.ExceptionCallback?.Invoke(ex);
            }
        }
    }

    internal class ConsoleHost<T> : ConsoleHost where T : class
    {
        private readonly ServiceConfigurator<T> service;
        private T instance;

        public ConsoleHost(HostConfigurator configurator, ServiceConfigurator<T> service) : base(configurator)
        {
            this.service = service;
        }

        protected override void Start()
        {
            instance = service.Factory(Configurator.Settings);
            service.Start?.Invoke(instance);
        }

        protected override void Stop()
        {
            service.Stop?.Invoke(instance);
        }

        internal override void ChangeSession(SessionChangedArguments arguments)
        {
            service.SessionChanged?.Invoke(instance, this, arguments);
        }
    }

    public static class HostFactory
    {
        /// <summary>Configures the host, runs the service until Ctrl+C or SIGTERM, then ends the process.</summary>
        public static void Run(Action<HostConfigurator> configure)
        {
            var configurator = new HostConfigurator();
            configure(configurator);
            if (configurator.HostFactory == null)
            {
                throw new InvalidOperationException("No service was configured");
            }
            Environment.Exit(configurator.HostFactory().Run());
        }
    }
}
