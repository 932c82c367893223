/*
 * Answers card image requests with results built locally: a success holding two blank PNG images
 * and a failure carrying a user-facing error are both handed to MockHelpers.MockTask, whose result
 * is returned.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public class CardServiceMock : ICardService
    {
        // a 1x1 white PNG, so that the card pages have an image to show for each side
        private const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC";

        public virtual async Task<Errorable<Assets>> GetCardImagesAsync(string accessToken, string memberNumber)
        {
            // Each FromBase64String call decodes into its own array, so the two list entries are
            // separate byte arrays.
            var successfulServiceResult = new Errorable<Assets>(new Assets()
            {
                BenefitsIdCardImagesList = new List<byte[]>()
                {
                    Convert.FromBase64String(BlankPng),
                    Convert.FromBase64String(BlankPng)
                }
            });

            // The failure still wraps an Assets, but one whose BenefitsIdCardImagesList is left
            // unset.
            var failedServiceResult = new Errorable<Assets>(new Assets())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            return await MockHelpers.MockTask(successfulServiceResult, failedServiceResult, minimumDelayInSeconds: 1, maximumDelayInSeconds: 2, unauthorizedPercentChance: 0);
        }
    }
}
