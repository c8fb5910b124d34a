/*
 * Event data that carries one log text, set by the constructor and writable afterwards.
 */
using System;

namespace AnalyseToolExtension.Clients
{
    public class DataBaseCommandArgs : EventArgs
    {
        public string LogText { get; set; }

        public DataBaseCommandArgs(string log) => this.LogText = log;
    }
}
