/*
 * Supplies canned claim data through IClaimService without contacting any server, and ignores the
 * access token in every method. Search compares only the request's member number with four literal
 * numbers. Each match builds 40 claim headers in a ten-pass loop, and any other number gives an
 * empty list. Detail and GetEob return one fixed result whatever their arguments are. Each method
 * builds a success result and a failure result that carries a user-friendly error, hands both to
 * MockHelpers.MockTask and returns what that call yields, so the helper decides which result the
 * caller receives.
 */
using GALNONIX.Api.Claims.Contracts;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    /// <summary>
    /// Holds no fields, and every call builds new objects, so a caller can change a returned list
    /// without affecting the next call.
    /// </summary>
    public class ClaimServiceMock : IClaimService
    {
        /// <summary>
        /// Reads criteria.MemberNumber directly, so a null criteria throws NullReferenceException.
        /// No other criteria field is consulted, so paging or filtering values in the request have
        /// no effect on the result.
        /// </summary>
        public async virtual Task<Errorable<ClaimResponse>> Search(string accessToken, ClaimSearchRequest criteria)
        {
            // The list is created before the switch, so an unmatched member number still yields a
            // response with an empty list rather than a null one.
            var claims = new List<ClaimHeader>();

            // The string switch compares exactly and is case-sensitive, and there is no default
            // branch. A null or unknown number, or a known number with a trailing space, matches
            // nothing and leaves zero claims.
            switch (criteria.MemberNumber)
            {
                // First member: 10 passes of 4 claims give 40 claims, ordered pending, complete,
                // complete, pending within each pass. Every slot has the same totals, so summing
                // MemberResponsibility over the list gives 40 × 136.24 = 5449.60.
                case "94012345678":
                    // The loop index x is never used in a claim, so all ten passes add identical
                    // data. Only the list length depends on the count.
                    for (var x = 0; x < 10; x++)
                    {
                        // Only this first slot of each pass sets Id, Number,
                        // BenefitPlanInformation, ShowEob and Details. All ten such claims share
                        // Id 1 and Number "12345", so code that keys on Id sees duplicates. The
                        // literal ServiceDate is parsed with the current culture, so on a device
                        // set to a day-first format the day and month can come out swapped.
                        claims.Add(new ClaimHeader
                        {
                            Id = 1,
                            Number = "12345",
                            BenefitPlanInformation = "Benefit Plan Information",
                            ShowEob = ShowEob.Eob,
                            Details = new List<ClaimDetail>
                            {
                                new ClaimDetail
                                {
                                    // The only detail line in the claim, with Id 10.
                                    Id = 10
                                }
                            },
                            Member = new ClaimMember
                            {
                                FirstName = "Matthew",
                                LastName = "Williams"
                            },
                            Totals = new ClaimAmount
                            {
                                MemberResponsibility = 136.24m,
                                Net = 621.87m
                            },
                            ServicingProvider = new ProviderContract
                            {
                                Name = "Paul R. Mercer, OD"
                            },
                            ServiceDate = DateTime.Parse("4/12/2017"),
                            Status = "Pending",
                            IsComplete = false
                        });
                        // This slot and the next two leave Id, Number, ShowEob and Details at
                        // whatever ClaimHeader defaults to. Status "Complete" always comes with
                        // IsComplete true, and "Pending" with false, so the text and the flag
                        // agree on every claim.
                        claims.Add(new ClaimHeader
                        {                            
                            Member = new ClaimMember
                            {
                                FirstName = "Matthew",
                                LastName = "Williams"
                            },
                            Totals = new ClaimAmount
                            {
                                MemberResponsibility = 136.24m,
                                Net = 621.87m
                            },
                            ServicingProvider = new ProviderContract
                            {
                                Name = "Lakeview Medical Center"
                            },
                            ServiceDate = DateTime.Parse("4/12/2017"),
                            Status = "Complete",
                            IsComplete = true
                        });
                        // Matches the previous slot except for the provider name.
                        claims.Add(new ClaimHeader
                        {                            
                            Member = new ClaimMember
                            {
                                FirstName = "Matthew",
                                LastName = "Williams"
                            },
                            Totals = new ClaimAmount
                            {
                                MemberResponsibility =136.24m,
                                Net = 621.87m
                            },
                            ServicingProvider = new ProviderContract
                            {
                                Name = "Henry T. Caldwell, MD"
                            },
                            ServiceDate = DateTime.Parse("4/12/2017"),
                            Status = "Complete",
                            IsComplete = true
                        });
                        // Same member, totals, provider and pending status as the first slot, but
                        // without its identifying fields. Each pass therefore includes a pending
                        // claim with no Id or Details.
                        claims.Add(new ClaimHeader
                        {                            
                            Member = new ClaimMember
                            {
                                FirstName = "Matthew",
                                LastName = "Williams"
                            },
                            Totals = new ClaimAmount
                            {
                                MemberResponsibility = 136.24m,
                                Net = 621.87m
                            },
                            ServicingProvider = new ProviderContract
                            {
                                Name = "Paul R. Mercer, OD"
                            },
                            ServiceDate = DateTime.Parse("4/12/2017"),
                            Status = "Pending",
                            IsComplete = false
                        });
                    }
                    // C# does not allow one case to fall into the next, so each case ends with
                    // break.
                    break;
                // Second member: the totals differ by slot. MemberResponsibility is 20.24, 25.24,
                // 30.24 and 136.24, and Net is 517.87, 618.87, 621.87 and 621.87. Each pass adds
                // 211.96 of member responsibility, so the 40 claims sum to 2119.60.
                case "94000000002":
                    // Same ten-pass, four-slot shape as the first case, giving 40 claims.
                    for (var x = 0; x < 10; x++)
                    {
                        // Reuses Id 1 and Number "12345", so the same Id appears under different
                        // member numbers as well as within this list.
                        claims.Add(new ClaimHeader
                        {
                            Id = 1,
                            Number = "12345",
                            BenefitPlanInformation = "Benefit Plan Information",
                            ShowEob = ShowEob.Eob,
                            Details = new List<ClaimDetail>
                            {
                                new ClaimDetail
                                {
                                    Id = 10
                                }
                            },
                            Member = new ClaimMember
                            {
                                FirstName = "Ann",
                                LastName = "Williams"
                            },
                            Totals = new ClaimAmount
                            {
                                MemberResponsibility = 20.24m,
                                Net = 517.87m
                            },
                            ServicingProvider = new ProviderContract
                            {
                                Name = "Tom R. Mercer, OD"
                            },
                            ServiceDate = DateTime.Parse("4/12/2017"),
                            Status = "Pending",
                            IsComplete = false
                        });
                        // Second slot: complete, with lower totals than the first case's matching
                        // slot.
                        claims.Add(new ClaimHeader
                        {
                            Member = new ClaimMember
                            {
                                FirstName = "Ann",
                                LastName = "Williams"
                            },
                            Totals = new ClaimAmount
                            {
                                MemberResponsibility = 25.24m,
                                Net = 618.87m
                            },
                            ServicingProvider = new ProviderContract
                            {
                                Name = "Lakeview Medical Center"
                            },
                            ServiceDate = DateTime.Parse("4/12/2017"),
                            Status = "Complete",
                            IsComplete = true
                        });
                        // Third slot: complete. Its Net of 621.87 matches the fourth slot, while
                        // MemberResponsibility differs.
                        claims.Add(new ClaimHeader
                        {
                            Member = new ClaimMember
                            {
                                FirstName = "Ann",
                                LastName = "Williams"
                            },
                            Totals = new ClaimAmount
                            {
                                MemberResponsibility = 30.24m,
                                Net = 621.87m
                            },
                            ServicingProvider = new ProviderContract
                            {
                                Name = "Frank T. Caldwell, MD"
                            },
                            ServiceDate = DateTime.Parse("4/12/2017"),
                            Status = "Complete",
                            IsComplete = true
                        });
                        // Fourth slot: the same totals and provider as the first case's fourth
                        // slot. Only the member name differs.
                        claims.Add(new ClaimHeader
                        {
                            Member = new ClaimMember
                            {
                                FirstName = "Ann",
                                LastName = "Williams"
                            },
                            Totals = new ClaimAmount
                            {
                                MemberResponsibility = 136.24m,
                                Net = 621.87m
                            },
                            ServicingProvider = new ProviderContract
                            {
                                Name = "Paul R. Mercer, OD"
                            },
                            ServiceDate = DateTime.Parse("4/12/2017"),
                            Status = "Pending",
                            IsComplete = false
                        });
                    }
                    // Ends the second case.
                    break;
                // Third member: Net stays 621.87 on all four slots, while MemberResponsibility is
                // 345.24, 221.24, 611.24 and 20.24. Each pass adds 1197.96, so the list sums to
                // 11979.60, the largest of the four cases.
                case "94000000003":
                    // The ten passes again give 40 claims.
                    for (var x = 0; x < 10; x++)
                    {
                        // The first slot carries the identifying fields, with MemberResponsibility
                        // 345.24 against Net 621.87.
                        claims.Add(new ClaimHeader
                        {
                            Id = 1,
                            Number = "12345",
                            BenefitPlanInformation = "Benefit Plan Information",
                            ShowEob = ShowEob.Eob,
                            Details = new List<ClaimDetail>
                            {
                                new ClaimDetail
                                {
                                    Id = 10
                                }
                            },
                            Member = new ClaimMember
                            {
                                FirstName = "Rebecca",
                                LastName = "Williams"
                            },
                            Totals = new ClaimAmount
                            {
                                MemberResponsibility = 345.24m,
                                Net = 621.87m
                            },
                            ServicingProvider = new ProviderContract
                            {
                                Name = "Paul R. Mercer, OD"
                            },
                            ServiceDate = DateTime.Parse("4/12/2017"),
                            Status = "Pending",
                            IsComplete = false
                        });
                        // Complete claim with MemberResponsibility 221.24.
                        claims.Add(new ClaimHeader
                        {                            
                            Member = new ClaimMember
                            {
                                FirstName = "Rebecca",
                                LastName = "Williams"
                            },
                            Totals = new ClaimAmount
                            {
                                MemberResponsibility = 221.24m,
                                Net = 621.87m
                            },
                            ServicingProvider = new ProviderContract
                            {
                                Name = "Lakeview Medical Center"
                            },
                            ServiceDate = DateTime.Parse("4/12/2017"),
                            Status = "Complete",
                            IsComplete = true
                        });
                        // Complete claim where MemberResponsibility, 611.24, comes within 10.63 of
                        // Net, 621.87.
                        claims.Add(new ClaimHeader
                        {                            
                            Member = new ClaimMember
                            {
                                FirstName = "Rebecca",
                                LastName = "Williams"
                            },
                            Totals = new ClaimAmount
                            {
                                MemberResponsibility = 611.24m,
                                Net = 621.87m
                            },
                            ServicingProvider = new ProviderContract
                            {
                                Name = "Henry T. Caldwell, MD"
                            },
                            ServiceDate = DateTime.Parse("4/12/2017"),
                            Status = "Complete",
                            IsComplete = true
                        });
                        // Pending claim with the smallest responsibility in this case, 20.24.
                        claims.Add(new ClaimHeader
                        {                            
                            Member = new ClaimMember
                            {
                                FirstName = "Rebecca",
                                LastName = "Williams"
                            },
                            Totals = new ClaimAmount
                            {
                                MemberResponsibility = 20.24m,
                                Net = 621.87m
                            },
                            ServicingProvider = new ProviderContract
                            {
                                Name = "Paul R. Mercer, OD"
                            },
                            ServiceDate = DateTime.Parse("4/12/2017"),
                            Status = "Pending",
                            IsComplete = false
                        });
                    }
                    // Ends the third case.
                    break;
                // Fourth member: Net is 300.87 and 302.87 in the first two slots and 621.87 in the
                // last two. MemberResponsibility is 16.24, 221.24, 136.24 and 136.24, so each pass
                // adds 509.96 and the 40 claims sum to 5099.60.
                case "94000000004":
                    // The same ten-pass loop yields 40 claims.
                    for (var x = 0; x < 10; x++)
                    {
                        // The first slot has the lowest amounts in this case, with 16.24 of a
                        // 300.87 Net.
                        claims.Add(new ClaimHeader
                        {
                            Id = 1,
                            Number = "12345",
                            BenefitPlanInformation = "Benefit Plan Information",
                            ShowEob = ShowEob.Eob,
                            Details = new List<ClaimDetail>
                            {
                                new ClaimDetail
                                {
                                    Id = 10
                                }
                            },
                            Member = new ClaimMember
                            {
                                FirstName = "Justin",
                                LastName = "Williams"
                            },
                            Totals = new ClaimAmount
                            {
                                MemberResponsibility = 16.24m,
                                Net = 300.87m
                            },
                            ServicingProvider = new ProviderContract
                            {
                                Name = "Paul R. Mercer, OD"
                            },
                            ServiceDate = DateTime.Parse("4/12/2017"),
                            Status = "Pending",
                            IsComplete = false
                        });
                        // Complete claim with 221.24 of a 302.87 Net.
                        claims.Add(new ClaimHeader
                        {
                            Member = new ClaimMember
                            {
                                FirstName = "Justin",
                                LastName = "Williams"
                            },
                            Totals = new ClaimAmount
                            {
                                MemberResponsibility = 221.24m,
                                Net = 302.87m
                            },
                            ServicingProvider = new ProviderContract
                            {
                                Name = "Lakeview Medical Center"
                            },
                            ServiceDate = DateTime.Parse("4/12/2017"),
                            Status = "Complete",
                            IsComplete = true
                        });
                        // From this slot on, the totals return to the first case's values of
                        // 136.24 and 621.87.
                        claims.Add(new ClaimHeader
                        {
                            Member = new ClaimMember
                            {
                                FirstName = "Justin",
                                LastName = "Williams"
                            },
                            Totals = new ClaimAmount
                            {
                                MemberResponsibility = 136.24m,
                                Net = 621.87m
                            },
                            ServicingProvider = new ProviderContract
                            {
                                Name = "Henry T. Caldwell, MD"
                            },
                            ServiceDate = DateTime.Parse("4/12/2017"),
                            Status = "Complete",
                            IsComplete = true
                        });
                        // Pending claim identical in amounts and provider to the first case's
                        // fourth slot.
                        claims.Add(new ClaimHeader
                        {
                            Member = new ClaimMember
                            {
                                FirstName = "Justin",
                                LastName = "Williams"
                            },
                            Totals = new ClaimAmount
                            {
                                MemberResponsibility = 136.24m,
                                Net = 621.87m
                            },
                            ServicingProvider = new ProviderContract
                            {
                                Name = "Paul R. Mercer, OD"
                            },
                            ServiceDate = DateTime.Parse("4/12/2017"),
                            Status = "Pending",
                            IsComplete = false
                        });
                    }
                    // Ends the last case. With no default branch, any other member number leaves
                    // the list empty.
                    break;
            }

            // NumberOfRecords is copied from claims.Count, so it is always 40 or 0 and never
            // differs from the number of claims returned.
            var response = new Errorable<ClaimResponse>(new ClaimResponse
            {
                Claims = claims,
                NumberOfRecords = claims.Count
            });

            // The failure alternative wraps a new, empty ClaimResponse whose Claims this code
            // never sets. No optional arguments are passed, so MockTask's own defaults apply.
            return await MockHelpers.MockTask(response, new Errorable<ClaimResponse>(new ClaimResponse())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            });
        }

        /// <summary>
        /// Ignores all three arguments. Any claim Id, including one not returned by Search, gets
        /// the same header.
        /// </summary>
        public async virtual Task<Errorable<ClaimHeader>> Detail(string accessToken, string memberNumber, int claimId)
        {
            // The header sets member, totals, provider and service date only. Id, Number, Status,
            // IsComplete and Details are left at their defaults. Its totals, 136.24 and 621.87,
            // match the first case's claims.
            var response = new Errorable<ClaimHeader>(new ClaimHeader
            {
                Member = new ClaimMember
                {
                    FirstName = "Matthew",
                    LastName = "Williams"
                },
                Totals = new ClaimAmount
                {
                    MemberResponsibility = 136.24m,
                    Net = 621.87m
                },
                ServicingProvider = new ProviderContract
                {
                    Name = "Doctor A. Person, OD"
                },
                ServiceDate = DateTime.Parse("4/12/2017")
            });

            // Same failure pattern as Search: an empty header with the shared mock error text.
            return await MockHelpers.MockTask(response, new Errorable<ClaimHeader>(new ClaimHeader())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            });
        }

        /// <summary>
        /// Ignores the token and the request. No file is produced.
        /// </summary>
        public async virtual Task<Errorable<DownloadFileResult>> GetEob(string accessToken, EobRequest request)
        {
            // The success value's DownloadFileResult never has FilePath set here, whereas
            // FileService sets it to the downloaded file's path.
            var successResult = new Errorable<DownloadFileResult>(new DownloadFileResult());

            // Uses the same user-facing error text as the other mock methods.
            var failResult = new Errorable<DownloadFileResult>(new DownloadFileResult())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            // Only successMinDelaySeconds is given, set to 1 by name. Every other MockTask
            // parameter keeps its default.
            return await MockHelpers.MockTask(successResult, failResult, successMinDelaySeconds: 1);
        }
    }
}
