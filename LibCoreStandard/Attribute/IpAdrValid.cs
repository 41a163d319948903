/*
 * Validation rule that accepts only dotted IPv4 text with four parts, each parsing to 0–255, where
 * the first and last parts are nonzero.
 */
using LibCoreStandard.Web;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace LibCoreStandard.Attribute
{
    [System.AttributeUsage(AttributeTargets.Property)]
    public class IpAdrValid : ValidationAttribute
    {

        public override bool IsValid(object value)
        {
            var input = value as string;
            // Null, empty and non-string values fail.
            if (string.IsNullOrEmpty(input)) return false;

            var splits = input.Split('.');

            if (splits.Length == 4)
            {
                if (!splits.Any(x =>
                {
                    int temp;
                    // int.TryParse with default styles allows a leading sign and surrounding
                    // whitespace, so parts such as "+1" or " 1" count as valid.
                    return !int.TryParse(x, out temp) || temp > 255 || temp < 0;
                }))
                {
                    if (int.Parse(splits[0]) > 0)
                    {
                        if (int.Parse(splits[3]) > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
