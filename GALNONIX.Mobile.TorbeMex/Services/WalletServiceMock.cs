/*
 * Answers wallet requests locally: sending to a wallet is always reported as possible, and the
 * wallet ID card call hands a fixed success and a failure result to MockHelpers.MockTask.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public class WalletServiceMock : IWalletService
    {
        public virtual Task<Errorable<bool>> CanSendToWalletAsync()
        {
            // The task is already complete, with no delay and no failure path.
            return Task.FromResult(new Errorable<bool>(true));
        }

        public virtual async Task<Errorable<WalletCardResponse>> GetWalletIdCard(string accessToken, string memberNumber, PlatformType platformType)
        {
            // Jwt joins the inputs with dots, e.g. member 123 gives "mock.123." followed by
            // platformType's string form; Card and Errors are empty but not null.
            var successfulServiceResult = new Errorable<WalletCardResponse>(new WalletCardResponse
            {
                Jwt = "mock." + memberNumber + "." + platformType,
                Card = new byte[0],
                Errors = new List<string>()
            });

            var failedServiceResult = new Errorable<WalletCardResponse>(new WalletCardResponse())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            return await MockHelpers.MockTask(successfulServiceResult, failedServiceResult, 1, 2, 0.01, 0, 0.01, 0);
        }
    }
}
