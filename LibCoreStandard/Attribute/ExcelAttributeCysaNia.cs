/*
 * Marks a property as a spreadsheet-export column with header text and a sort position; any
 * position not given comes from a counter shared by every instance.
 */
using LibCoreStandard.Web;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace LibCoreStandard.Attribute
{
    [System.AttributeUsage(AttributeTargets.Property)]
    public class ExcelAttributeCysaNia : System.Attribute
    {
        private static int _sort = 0;
        public string HederName { get; private set; }
        public int Sort { get; private set; }
        public ExcelAttributeCysaNia(string hederName, int sort = -1)
        {
            HederName = hederName;
            // A negative sort takes the next counter value, so three such attributes built in turn
            // get 1, 2, 3; explicit values are not checked against these.
            if (sort < 0)
            {
                _sort += 1;
                Sort = _sort;
            }
            else
            {
                Sort = sort;
            }
        }
    }

}
