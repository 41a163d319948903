/*
 * Login request with a required username and password, and a response that adds a token to the
 * user model.
 */
using System.ComponentModel.DataAnnotations;

namespace SharedProjectWeighbridge;

public class UserLoginModel
{
    [Required(ErrorMessage = "نام کاربری را وارد کنید")]
    public string Username { get; set; }

    [Required(ErrorMessage = "کلمه عبور را وارد کنید")]
    public string Password { get; set; }
}

public class UserLoginResponseModel: UserSofANPR
{
    public string Token { get; set; }


}
