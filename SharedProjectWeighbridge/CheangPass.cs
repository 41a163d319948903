/*
 * Password-change input holding the new and the old password, with no validation attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace SharedProjectWeighbridge;

public class CheangPass
{
    public string Password { get; set; }

    public string OldPassword { get; set; }
}
