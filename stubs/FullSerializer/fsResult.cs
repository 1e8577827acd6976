// Working replacement for FullSerializer, handing the reflection work on to Newtonsoft.Json: fsResult is the
// outcome of a parse or (de)serialization, with its warnings or error.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    public struct fsResult
    {
        private static readonly string[] EmptyMessages = new string[0];

        private bool _success;
        private List<string> _messages;

        public static readonly fsResult Success = new fsResult { _success = true };

        public static fsResult Fail(string error)
        {
            return new fsResult { _success = false, _messages = new List<string> { error } };
        }
        public bool Failed { get { return !_success; } }
        public bool HasWarnings { get { return _success && _messages != null && _messages.Count > 0; } }

        public IEnumerable<string> RawMessages
        {
            get { return _messages ?? (IEnumerable<string>)EmptyMessages; }
        }

        public string FormattedMessages
        {
            get { return string.Join(",\n", RawMessages); }
        }

        public Exception AsException
        {
            get { return new Exception(Failed ? "fsResult failed: " + FormattedMessages : FormattedMessages); }
        }

        public fsResult AssertSuccess()
        {
            if (Failed) throw AsException;
            return this;
        }

        /// <summary>
        /// Throws when the result failed or carries warnings.
        /// </summary>
        public fsResult AssertSuccessWithoutWarnings()
        {
            if (Failed || HasWarnings) throw AsException;
            return this;
        }
    }
}
