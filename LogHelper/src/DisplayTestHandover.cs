/*
 * Lets one component register a factory for a disposable scope that others borrow around a display
 * test. Every borrower gets a disposable object, even when no factory is registered, when it
 * returns null or when it throws.
 */
using System;

namespace LogHelper
{
    /// <summary>
    /// Hands out a scope from a handler that another assembly can install.
    /// When no handler is installed, Borrow() returns a no-op scope.
    /// </summary>
    public static class DisplayTestHandover
    {
        private static readonly object s_Lock = new object();
        private static Func<IDisposable> s_Handler;
        private static Func<IDisposable> s_KeepHandler;

        public static void HandlerSet(Func<IDisposable> handler)
        {
            lock (s_Lock)
            {
                s_Handler = handler;
            }
        }

        /// <summary>
        /// Never throws and never returns null — a dispose call on the result is always safe.
        /// </summary>
        public static IDisposable Borrow()
        {
            Func<IDisposable> handler;
            // The handler is copied under the lock and called after leaving it, so a slow handler
            // never blocks HandlerSet or other borrowers. A handler that is replaced in the
            // meantime still runs once.
            lock (s_Lock)
            {
                handler = s_Handler;
            }

            return ScopeFrom(handler, "DisplayTestHandover: handler threw, running the test without the display: ");
        }

        /// <summary>
        /// Like HandlerSet, for the handler that Keep calls.
        /// </summary>
        public static void KeepHandlerSet(Func<IDisposable> handler)
        {
            lock (s_Lock)
            {
                s_KeepHandler = handler;
            }
        }

        /// <summary>
        /// Like Borrow, through the keep handler: holds the displays (no page written to them)
        /// until the result is disposed.
        /// </summary>
        public static IDisposable Keep()
        {
            Func<IDisposable> handler;
            lock (s_Lock)
            {
                handler = s_KeepHandler;
            }

            return ScopeFrom(handler, "DisplayTestHandover: keep handler threw, running without the hold: ");
        }

        /// <summary>
        /// Calls the handler copied by Borrow or Keep; a missing handler, a null result or a throw
        /// gives a no-op scope, a throw is logged as failureLog followed by the exception message.
        /// </summary>
        private static IDisposable ScopeFrom(Func<IDisposable> handler, string failureLog)
        {
            if (handler == null) return new NullScope();

            try
            {
                return handler() ?? new NullScope();
            }
            catch (Exception ex)
            {
                // A throwing handler must not stop the display test - fall back to a no-op scope.
                LogHelper.Instance.LogAsync(failureLog + ex.Message, true);
                return new NullScope();
            }
        }

        private sealed class NullScope : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
