/*
 * Checks a user name and password against the single pair fixed at construction, and signals
 * rejection by throwing.
 */
using System;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;

namespace JalvaNix
{
    public class ServiceAuthenticator : UserNamePasswordValidator
    {
        string UserName { get; set; }
        string Password { get; set; }
        public ServiceAuthenticator(string username,string password)
        {
            this.UserName = username;
            this.Password = password;
        }
        public override void Validate(string userName, string password)
        {
            // Null or empty input is rejected first, so the later Trim and ToLower calls never see
            // a null argument.
            if (string.IsNullOrEmpty(userName))
                throw new ArgumentNullException("Username is empty");


            if (string.IsNullOrEmpty(password))
                throw new ArgumentNullException("Password is empty");


            // The user name matches ignoring case and surrounding spaces, so " Admin" matches
            // "admin"; the password must match exactly.
            if (userName.ToLower().Trim() != UserName.ToLower().Trim() || password != Password)
                throw new SecurityTokenException("Unknown username or password.");
        }
    }
}
