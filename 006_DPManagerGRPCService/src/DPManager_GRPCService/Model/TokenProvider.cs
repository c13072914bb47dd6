/*
 * Issues and reads the JWTs that tie HTTP requests to a session. Each token carries the session id
 * in the userdata claim plus fixed name and role claims, and is valid for twelve hours from
 * creation. Tokens are signed either with a symmetric HMAC-SHA256 key or with an X.509
 * certificate. GetSessionFromToken reads the userdata claim back from the payload.
 */
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace DPManager_GRPCService.Model
{
    public static class TokenProvider
    {
		private static byte[] _key =
			Encoding.ASCII.GetBytes("PLACEHOLDER-JWT-SIGNING-KEY-REPLACE-BEFORE-USE-0000000000");

		/// <summary>
		/// Signed with the shared symmetric key; issuer and audience are left empty.
		/// </summary>
		public static string GetToken(string sessionId)
		{
			var jwt = new JwtSecurityToken(
				null,
				null,
				GetSessionClaims(sessionId),
				DateTime.Now,
				DateTime.Now.AddHours(12),
				new SigningCredentials(
					new SymmetricSecurityKey(_key),
					SecurityAlgorithms.HmacSha256));
			return new JwtSecurityTokenHandler().WriteToken(jwt);
		}

		public static string GetToken(string sessionId, X509Certificate2 certificate)
		{
			var jwt = new JwtSecurityToken(
				null,
				null,
				GetSessionClaims(sessionId),
				DateTime.Now,
				DateTime.Now.AddHours(12),
				new X509SigningCredentials(certificate));
			return new JwtSecurityTokenHandler().WriteToken(jwt);
		}

		private static IEnumerable<Claim> GetSessionClaims(string sessionId)
		{ 
			return new[]
					{
						new Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/userdata", sessionId),
						new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", "RecoXUser"),
						new Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", "RecoXUser")
					};
		}

		/// <summary>
		/// Returns an empty string when the claim is absent, which callers treat as no session.
		/// </summary>
		public static string GetSessionFromToken(string token)
		{
			var jTok = new JwtSecurityTokenHandler().ReadJwtToken(token);
			if (jTok.Payload.TryGetValue("http://schemas.microsoft.com/ws/2008/06/identity/claims/userdata", out var sessionObj))
			{
				return sessionObj.ToString();
			}
			return "";
		}

	}
}
