/*
 * Returns fixed drug search and detail data through IDrugService without a network call, ignoring
 * both the access token and the request. Each method builds one success result and one failure
 * result with a user-friendly error, then returns what MockHelpers.MockTask yields for them,
 * passing the same six extra positional arguments in both calls.
 */
using GALNONIX.Api.Drugs.Contracts;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public class DrugServiceMock : IDrugService
    {
        /// <summary>
        /// Every query gets the same single name, and NumberOfRecords is a literal 1 that matches
        /// the one-item list.
        /// </summary>
        public async Task<Errorable<DrugNameSearchResponse>> Search(string accessToken, DrugNameSearchRequest request)
        {
            var response = new Errorable<DrugNameSearchResponse>(new DrugNameSearchResponse
            {
                NumberOfRecords = 1,
                Drugs = new List<Name>
                {
                    new Name
                    {
                        DrugName = "Trulicity"
                    }
                }
            });

            // The failure result wraps an empty response with no Drugs list set. The six trailing
            // arguments are the same as in GetDetail.
            return await MockHelpers.MockTask(response, new Errorable<DrugNameSearchResponse>(new DrugNameSearchResponse())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            }, 1, 2, 0.01, 0, 0.01, 0);
        }

        /// <summary>
        /// Returns two entries with the same FormularyStatus. NumberOfRecords is a literal 2, so
        /// adding or removing a Drug means changing it too.
        /// </summary>
        public async Task<Errorable<DrugDetailSearchResponse>> GetDetail(string accessToken, DrugDetailSearchRequest request)
        {
            var response = new Errorable<DrugDetailSearchResponse>(new DrugDetailSearchResponse
            {
                NumberOfRecords = 2,
                Drugs = new List<Drug>
                {
                    new Drug
                    {
                        // The first entry has every coverage flag true and the second every flag
                        // false. QuantityLimitsDescription is filled on both, even where
                        // HasQuantityLimits is false.
                        RxCUI = 1551300,
                        DosageName = "TRULICITY    INJ 0.75/0.5",
                        FormularyStatus = "06",
                        FormularyTier = "2",
                        IsPreauthRequired = true,
                        HasQuantityLimits = true,
                        QuantityLimitsDescription = "4 ML per 28 days",
                        IsStepTherapyRequired = true,
                        IsCoveredUnderMedicalPolicy = true
                    },
                    new Drug
                    {
                        RxCUI = 1551306,
                        DosageName = "TRULICITY    INJ 1.5/0.5",
                        FormularyStatus = "06",
                        FormularyTier = "3",
                        IsPreauthRequired = false,
                        HasQuantityLimits = false,
                        QuantityLimitsDescription = "8 ML per 28 days",
                        IsStepTherapyRequired = false,
                        IsCoveredUnderMedicalPolicy = false
                    }
                }
            });

            return await MockHelpers.MockTask(response, new Errorable<DrugDetailSearchResponse>(new DrugDetailSearchResponse())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            }, 1, 2, 0.01, 0, 0.01, 0);
        }
    }
}
