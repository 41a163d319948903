/*
 * Stand-in for the report engine's licence holder (the engine can't be had here). Key is a plain
 * settable value: it checks nothing and unlocks nothing.
 */
namespace Stimulsoft.Base
{
    public static class StiLicense
    {
        public static string Key { get; set; }
    }
}
