/*
 * Builds signed JSON Web Tokens from a list of claims. The claims come either from the public
 * instance properties of any object, read by reflection, or from a claim list supplied directly.
 * The token is signed with HMAC-SHA256 using JWtValidToken.KeyFix, which is the same key
 * JWtValidToken.ValidateToken checks against.
 */
using LibCoreStandard.ObjHelper;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Reflection;
using System.Security.Claims;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using LibCoreStandard.Web.Jwt;

namespace LibCoreStandard.Web.Jwt
{
    public class JWtTokenGenerate<T>
    {

        public List<Claim> ClaimInit { get; private set; } = new List<Claim>();


        public JWtTokenGenerate(T argo)
        {
            if (argo == null)
                throw new TornetraException("داده ارسالی نمی تواند خالی باشد");

            foreach (var item in typeof(T).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).ToList())
            {
                // Each property becomes a claim named after the property, and its ToString value
                // is used. A null value becomes an empty string, so every public property produces
                // one claim.
                ClaimInit.Add(new Claim(item.Name, item.GetValue(argo)?.ToString() ?? string.Empty));
            }
        }

        public JWtTokenGenerate(List<Claim> argo)
        {
            foreach (var item in argo)
            {
                ClaimInit.Add(item);
            }
        }

        /// <summary>
        /// این متد برای ایجاد توکن جی دبلیو تی استفاده می شود
        /// </summary>
        /// <param name="expirLastNow"></param>
        /// <returns></returns>
        public string GenerateJWtToken(DateTime? expirLastNow = null)
        {
            // With no argument, the token expires five minutes from now. A supplied value is
            // converted with ToUniversalTime, so a Local or Unspecified DateTime is shifted by the
            // machine's offset before use.
            var expir = (expirLastNow ?? DateTime.UtcNow.AddMinutes(5)).ToUniversalTime(); //زمان انقضای توکن

            var signingCredentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(JWtValidToken.KeyFix)), SecurityAlgorithms.HmacSha256);

            // The not-before time is five minutes in the past, so a validator whose clock runs up
            // to five minutes behind still accepts a new token.
            var jwtToken = new JwtSecurityToken("Https://issuer.example", "Example Software Co"
                , ClaimInit
                , DateTime.UtcNow.AddMinutes(-5), expir, signingCredentials);

            return new JwtSecurityTokenHandler().WriteToken(jwtToken);
        }
    }
}
