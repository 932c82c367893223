/*
 * Produces fake service results after a delay, with randomly injected failures, for mock services.
 * The first MockTask draws one roll per failure kind against its percent chances, waits, and
 * returns the first outcome that fired in a fixed order. The second MockTask draws a single roll
 * against weights. MockEmptyResponse applies the first form to EmptyResponse. The chances are
 * fractions between 0 and 1, so .01 means about one call in a hundred.
 */
using System;
using System.Threading.Tasks;
using GALNONIX.Mobile.Shared.Models;

namespace GALNONIX.Mobile.Shared.Services
{
    public static class MockHelpers
    {
        public const string MockServiceUserFriendlyError = "There was a mock service error. Please try again.";

        public static async Task<Errorable<T>> MockTask<T>(Errorable<T> successfulServiceResult = null,
                                                           Errorable<T> failedServiceResult = null,
                                                           int minimumDelayInSeconds = 1,
                                                           int? maximumDelayInSeconds = 2,
                                                           double serviceErrorPercentChance = .01,
                                                           double unauthorizedPercentChance = .01,
                                                           double networkErrorPercentChance = .01,
                                                           double genericExceptionPercentChance = 0) where T : class, new()
        {
            // Random.Next excludes its upper bound, hence the +1: with 1 and 2 the delay is 1 or 2
            // whole seconds. With no maximum the delay is exactly the minimum.
            var delay = maximumDelayInSeconds == null ? minimumDelayInSeconds : new Random().Next(minimumDelayInSeconds, maximumDelayInSeconds.Value + 1);
            
            var randomGenerator = new Random();
            // Each failure kind has its own roll, so several can come up on one call; the order of
            // the checks below decides which one is returned.
            var isServiceError = randomGenerator.NextDouble() < serviceErrorPercentChance;
            var isUnauthorized = randomGenerator.NextDouble() < unauthorizedPercentChance;
            var isNetworkError = randomGenerator.NextDouble() < networkErrorPercentChance;
            var isGenericException = randomGenerator.NextDouble() < genericExceptionPercentChance;

            return await Task.Run(() =>
            {
                // The wait blocks a thread-pool thread by calling Wait inside Task.Run.
                Task.Delay(TimeSpan.FromSeconds(delay)).Wait();

                // Checks run as generic exception, then network error, then unauthorized, then
                // service error, then success. The success and service-error results are returned
                // as passed in, so a caller that passes neither gets null.
                if (isGenericException)
                {
                    throw new Exception("Mock generic exception");
                }

                if (isNetworkError)
                {
                    return new Errorable<T>(new T())
                    {
                        UserFriendlyError = "There was a mocked network error. Please try again."
                    };
                }

                if (isUnauthorized)
                {
                    return new Errorable<T>(new T())
                    {
                        IsUnauthorizedError = true,
                        UserFriendlyError = "There was a mocked 'not authorized for this information' error. Please try logging in again."
                    };
                }

                if (isServiceError)
                {
                    return failedServiceResult;
                }

                return successfulServiceResult;
            });
        }

        // The weighted form: badModelWeight, timeoutWeight and unhandledExceptionWeight are the chances of
        // those outcomes; success takes what they leave, and at least successWeight. The trailing params
        // keep the positional calls bound to the form above.
        public static async Task<Errorable<T>> MockTask<T>(Errorable<T> mockReturnValue,
                                                           Errorable<T> errorValue,
                                                           double successWeight = 1,
                                                           double badModelWeight = 0,
                                                           double timeoutWeight = 0,
                                                           double unhandledExceptionWeight = 0,
                                                           int successMinDelaySeconds = 1,
                                                           params object[] unused) where T : class, new()
        {
            // Example: successWeight .5, badModelWeight .2, timeoutWeight .1 and
            // unhandledExceptionWeight .05 give failures .35 and a roll in [0, 1). Below .05
            // throws, .05 to .15 times out, .15 to .35 returns errorValue, and .35 and up returns
            // mockReturnValue. With the defaults, failures is 0 and every call succeeds.
            var failures = badModelWeight + timeoutWeight + unhandledExceptionWeight;
            var roll = new Random().NextDouble() * (Math.Max(successWeight, 1 - failures) + failures);

            // Every outcome, the thrown exception included, waits this same fixed delay, and here
            // the wait is awaited rather than blocking.
            await Task.Delay(TimeSpan.FromSeconds(successMinDelaySeconds));

            if (roll < unhandledExceptionWeight)
            {
                throw new Exception("Mock generic exception");
            }

            if (roll < unhandledExceptionWeight + timeoutWeight)
            {
                return new Errorable<T>(new T())
                {
                    UserFriendlyError = "The request timed out; please try again."
                };
            }

            // Rolls between the end of the timeout band and failures fall in the bad-model band.
            return roll < failures ? errorValue : mockReturnValue;
        }

        public static Task<Errorable<EmptyResponse>> MockEmptyResponse()
        {
            // Waits one or two seconds and fails about one call in a hundred with the service
            // error and one in a hundred with the network error; unauthorized and
            // generic-exception outcomes are off.
            var successfulServiceResult = new Errorable<EmptyResponse>(new EmptyResponse());

            var failedServiceResult = new Errorable<EmptyResponse>(new EmptyResponse())
            {
                UserFriendlyError = MockServiceUserFriendlyError
            };

            return MockTask(
                                   successfulServiceResult, failedServiceResult,
                                   minimumDelayInSeconds: 1,
                                   maximumDelayInSeconds: 2,
                                   serviceErrorPercentChance: .01,
                                   unauthorizedPercentChance: 0,
                                   networkErrorPercentChance: .01,
                                   genericExceptionPercentChance: 0
                               );
        }
    }
}
