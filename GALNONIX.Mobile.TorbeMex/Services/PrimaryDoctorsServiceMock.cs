/*
 * Returns a fixed set of two providers in place of the live doctor lookup, ignoring the token and
 * member number. The data is wrapped in a success Errorable and paired with a failure Errorable
 * holding an empty collection. Both go to MockHelpers.MockTask, which picks the result. The sample
 * offices cover several cases a screen has to show: a provider with one office or with three,
 * offices with zero, one or two midlevels, and specialty lists of different lengths.
 */
namespace GALNONIX.Mobile.TorbeMex.Services
{
    using System;
    using Xamarin.Forms;
    using System.Threading.Tasks;
    using GALNONIX.Mobile.Shared.Models;
    using System.Collections.Generic;
    using GALNONIX.Mobile.Shared.Services;
    using GALNONIX.Mobile.Shared.Helpers;
    using System.Collections.ObjectModel;
    using GALNONIX.Api.Providers.Contracts;

    public class PrimaryDoctorsServiceMock : IPrimaryDoctorsService
    {
        public virtual async Task<Errorable<ObservableCollection<GALNONIX.Api.Providers.Contracts.Provider>>> GetMemberDoctorsAsync(string accessToken, string memberNumber)
        {
            // Every office shares coordinates 40/41, distance 10.0 and zip 61036, keeps Line1
            // empty and puts the street in Line2, so lists built from this data cannot be told
            // apart by location.
            var doctors = new Errorable<ObservableCollection<GALNONIX.Api.Providers.Contracts.Provider>>(
                new ObservableCollection<GALNONIX.Api.Providers.Contracts.Provider> {
                    new GALNONIX.Api.Providers.Contracts.Provider { Id = 1, Name = "Alex Example, PhD MD", Offices = new List<GALNONIX.Api.Providers.Contracts.Office> { 
                        new GALNONIX.Api.Providers.Contracts.Office { Address = new GALNONIX.Api.Providers.Contracts.Address {City = "Galena", Coords = new GALNONIX.Api.Providers.Contracts.Coordinates { Latitude = 40, Longitude = 41 }, DistanceFromSearchCoords = 10.0, Line1 = "", Line2 = "100 Sample St Suite 200", State = "IL", Zip = "61036" }, HoursOfOperation = "8am - 6pm", Midlevels = new List<string> { "Doe, Pat, D., CNP" }, Phone = "555-010-7777", Specialties = new List<string> { "Physical/Occupational Therapy", "Occupational Therapy" } },
                        new GALNONIX.Api.Providers.Contracts.Office { Address = new GALNONIX.Api.Providers.Contracts.Address {City = "Chicago", Coords = new GALNONIX.Api.Providers.Contracts.Coordinates { Latitude = 40, Longitude = 41 }, DistanceFromSearchCoords = 10.0, Line1 = "", Line2 = "200 Example Ave", State = "IL", Zip = "61036" }, HoursOfOperation = "8am - 6pm", Midlevels = new List<string> { }, Phone = "555-010-7778", Specialties =new List<string> { "Speech Therapy", "Affiliated Hospitals", "Ct Scanning" } },
                        new GALNONIX.Api.Providers.Contracts.Office { Address = new GALNONIX.Api.Providers.Contracts.Address {City = "Craw", Coords = new GALNONIX.Api.Providers.Contracts.Coordinates { Latitude = 40, Longitude = 41 }, DistanceFromSearchCoords = 10.0, Line1 = "", Line2 = "300 Test Dr", State = "IA", Zip = "61036" }, HoursOfOperation = "8am - 6pm", Midlevels = new List<string> { "Roe, Chris D., CNP (534256)", "Doe, Pat D., CNP (062426)" }, Phone = "555-010-7779", Specialties = new List<string> { "Magnetic Resonance Imaging", "Mammography", "Urgent Care", "Dermatology" } }
                    } },
                    new GALNONIX.Api.Providers.Contracts.Provider { Id = 2, Name = "Sam Lee Placeholder, M.D.", Offices = new List<GALNONIX.Api.Providers.Contracts.Office> { 
                        new GALNONIX.Api.Providers.Contracts.Office { Address = new GALNONIX.Api.Providers.Contracts.Address {City = "Galena", Coords = new GALNONIX.Api.Providers.Contracts.Coordinates { Latitude = 40, Longitude = 41 }, DistanceFromSearchCoords = 10.0, Line1 = "", Line2 = "100 Sample St Suite 200", State = "IL", Zip = "61036" }, HoursOfOperation = "8am - 6pm", Midlevels = new List<string> { "Doe, Pat, D., CNP" }, Phone = "555-010-7777", Specialties = new List<string> { "Physical/Occupational Therapy", "Occupational Therapy" } }
                    } }
                }
                );

            // On the failure path the caller gets an empty, non-null collection together with the
            // error message.
            return await MockHelpers.MockTask(doctors, new Errorable<ObservableCollection<GALNONIX.Api.Providers.Contracts.Provider>>(new ObservableCollection<GALNONIX.Api.Providers.Contracts.Provider> { }) { UserFriendlyError = "There was a mock service error. Please try again." });

        }
    }
}
