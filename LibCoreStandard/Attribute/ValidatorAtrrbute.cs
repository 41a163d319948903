/*
 * Constructing it validates the object's data annotations and throws TornetraException with the
 * first failure's message; a valid object just yields an instance.
 */
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Web;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace LibCoreStandard.Attribute
{
    public class ValidatorAtrrbute<T>
    {
        public ValidatorAtrrbute(T argo)
        {
            var vContext = new ValidationContext(argo, null, null);
            var rsultvalidator = new List<ValidationResult>();
            // Passing true checks every property's attributes, not only Required.
            if (!Validator.TryValidateObject(argo, vContext, rsultvalidator, true))
            {
                throw new TornetraException(rsultvalidator[0].ErrorMessage);
            }
        }
    }
}
