/*
 * Holds the token returned by both login and token refresh.
 */
namespace BRINOREL.RestService.Responses
{
    public class LoginResponse
    {
        public string jwtToken { get; set; }


    }
}
