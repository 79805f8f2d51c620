using Plugin.Media.Abstractions;
using Refit;
using BRINOREL.RestService.Requests;
using BRINOREL.RestService.Responses;

namespace BRINOREL.RestService
{
    /// <summary>
    /// Has no members; requests go through IMensaPrivoliaApi.
    /// </summary>
    public class MensaPrivoliaApi
	{
        public MensaPrivoliaApi()
		{
		}
	}
}
