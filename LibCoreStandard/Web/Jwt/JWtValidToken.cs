/*
 * Holds the process-wide signing key and checks or reads tokens produced by JWtTokenGenerate. The
 * key is built once in the static constructor from the machine name, the calling assembly name,
 * the user domain and 32 random bytes. Because of the random bytes, tokens signed by one process
 * fail validation in another process or after a restart.
 */
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Claims;
using System.Text;

namespace LibCoreStandard.Web.Jwt
{

    public static class JWtValidToken
    {
        internal static readonly string KeyFix;

        static JWtValidToken()
        {
            var mchName = System.Environment.MachineName;
            var dmnName = System.Environment.UserDomainName;
            var clasName = Assembly.GetCallingAssembly().GetName().Name;
            // A random part drawn once per process keeps the key from being worked out from the
            // host's names.
            KeyFix = $"{mchName}_{clasName}_TOKEN_SALT_PLACEHOLDER_{dmnName}_{Convert.ToBase64String(RandomNumberGenerator.GetBytes(32))}";
        }

        /// <summary>
        /// این متد تایید میکند که توکنی که دریافت شده معتبر هست یا خیر
        /// </summary>
        public static bool ValidateToken(this string jwtToken)
        {
            // A null or empty token returns false without being parsed.
            if (string.IsNullOrEmpty(jwtToken))
                return false;

            // Any exception counts as invalid, whether from an expired token, a bad signature or a
            // malformed string. The caller gets false in every case and cannot tell these apart.
            try
            {
                new JwtSecurityTokenHandler().ValidateToken(jwtToken, TokenValidParam, out _);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static TokenValidationParameters TokenValidParam
        {
            get
            {
                // A new parameter object is built on each access. Issuer and audience are not
                // checked, so only the signature and lifetime decide validity. The one-second
                // ClockSkew makes expiry almost exact.
                return new TokenValidationParameters
                {
                    RequireExpirationTime = true,
                    ValidateLifetime = true,
                    ClockSkew = TimeSpan.FromSeconds(1),
                    RequireSignedTokens = true,
                    ValidateIssuerSigningKey = true,
                    ValidateIssuer = false,
                    ValidateAudience = false,
                    IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(KeyFix))
                };
            }
        }

        /// <summary>
        /// Reads the claims without checking the signature or expiry. Every occurrence of the
        /// bearer text is removed, not just a leading one. The method is a lazy iterator, so parse
        /// errors surface only when the result is enumerated.
        /// </summary>
        public static IEnumerable<Claim> ParseClaimsFromJwt(this string token, string bearer = "Bearer ")
        {
            token = token.Replace(bearer, string.Empty);
            var jwt = new JwtSecurityTokenHandler().ReadToken(token) as JwtSecurityToken;
            foreach (var item in jwt.Claims)
            {
                yield return item;
            }
        }
    }
}
