/*
 * Stand-in for the report engine's report (a renderer that can't be had here). Load remembers the
 * template path and RegData keeps each data source under its name; Show and DesignWithWpf draw,
 * print and open nothing: they only write the template and the registered names to Trace.
 */
using System.Diagnostics;

namespace Stimulsoft.Report
{
    public class StiReport
    {
        private string templatePath;
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public void Load(string path) => templatePath = path;

        public void RegData(string name, object value) => data[name] = value;

        public void Show() => Trace.WriteLine($"StiReport stand-in, Show (nothing drawn): {templatePath} [{string.Join(", ", data.Keys)}]");

        public void DesignWithWpf() => Trace.WriteLine($"StiReport stand-in, DesignWithWpf (no designer): {templatePath} [{string.Join(", ", data.Keys)}]");
    }
}
