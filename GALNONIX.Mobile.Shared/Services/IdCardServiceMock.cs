/*
 * Stands in for the card-image service, returning a fixed result after a short random delay with
 * occasional mocked failures.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.Shared.Models;

namespace GALNONIX.Mobile.Shared.Services
{
    public class IdCardServiceMock : IIdCardService
    {
        public async Task<Errorable<Assets>> GetCardImagesAsync(string accessToken, string memberNumber)
        {
            // The success value holds two empty byte arrays in place of card images.
            var successfulServiceResult = new Errorable<Assets>(new Assets()
            {
                BenefitsIdCardImagesList = new List<byte[]>()
                {
                    new byte[0],
                    new byte[0]
                }
            });

            var failedServiceResult = new Errorable<Assets>(new Assets())
            {
                UserFriendlyError = MockHelpers.MockServiceUserFriendlyError
            };

            // The named arguments bind to the percent-chance form of MockTask. Unauthorized errors
            // are off, while its one-percent service-error and network-error defaults still apply,
            // and the wait is one or two seconds.
            return await MockHelpers.MockTask(successfulServiceResult, failedServiceResult, minimumDelayInSeconds: 1, maximumDelayInSeconds: 2, unauthorizedPercentChance: 0);
        }
    }
}
