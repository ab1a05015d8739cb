/*
 * Subscribes to Unity's log event when constructed and unsubscribes on Dispose, so a using block
 * collects error, exception and assert messages logged inside it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.Tests
{
    // Collects what the game logs as errors or exceptions while it lives (Application.logMessageReceived).
    public sealed class LogCapture : IDisposable
    {
        public readonly List<string> Errors = new List<string>();

        public LogCapture()
        {
            Application.logMessageReceived += OnLog;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
            {
                // Only the message is kept; the stack trace is dropped.
                Errors.Add(condition);
            }
        }
    }
}
