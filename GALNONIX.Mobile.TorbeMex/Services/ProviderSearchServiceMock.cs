/*
 * Answers every provider search call from objects built in code, with no network request, and no
 * method here reads the access token. Most methods build a success result plus an error result
 * carrying the same user-friendly message and hand both to MockHelpers.MockTask, which returns the
 * task the caller awaits; ValidateLocation and GetParticipatingNetworks instead always succeed
 * through Task.FromResult. Only the search methods look at their input: SearchV2Async pages 100
 * generated results by request.Skip, and the zip and name searches return entries only for
 * matching or non-empty input. The criteria options and the search coordinates also depend on
 * whether the current clock second is even.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALNONIX.Api.Contracts;
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.Services
{
	/// <summary>
	/// Keeps no fields, so every call builds fresh objects and callers may change what they receive
	/// without affecting later calls.
	/// </summary>
	internal class ProviderSearchServiceMock : IProviderSearchService
	{
		/// <summary>
		/// Ignores both arguments and returns the same provider with three offices whatever address
		/// is requested; all offices share the same coordinates and the same distance of 10.
		/// </summary>
		public Task<Errorable<Provider>> GetByAddress(string accessToken, GetProviderByAddressRequest request)
		{
			var result = new Errorable<Provider>(new Provider
			{
				Id = 1,
				EntityType = "female",
				IsAcceptingNewPatients = true,
				IsTierOne = true,
				Name = "Doe, Jane, MD",
				Npi = "1234567890",
				ProviderNumber = "255185",
				HasTelehealth = true,
				Offices = new List<Office>
				{
					new Office
					{
						Address = new Address
						{
							City = "Galena",
							Coords = new Coordinates
							{
								Latitude = 40,
								Longitude = 41
							},
							DistanceFromSearchCoords = 10,
							Line1 = "",
							Line2 = "1420 Dandar St Suite 200",
							State = "IL",
							Zip = "61036"
						},
						HoursOfOperation = "8am - 6pm",
						Midlevels = new List<string>
						{
							"Smith, Anna, D., CNP"
						},
						Phone = "360-555-0177",
						Specialties = new List<string>
						{
							"Physical/Occupational Therapy",
							"Occupational Therapy"
						}
					},
					new Office
					{
						
						Address = new Address
						{
							City = "Chicago",
							Coords = new Coordinates
							{
								Latitude = 40,
								Longitude = 41
							},
							DistanceFromSearchCoords = 10,
							Line1 = "",
							Line2 = "892 Bloosy Ave",
							State = "IL",
							Zip = "61036"
						},
						HoursOfOperation = "8am - 6pm",
						Midlevels = new List<string>{},
						Phone = "360-555-0178",
						Specialties = new List<string>
						{
							"Speech Therapy",
							"Affiliated Hospitals",
							"Ct Scanning",
							"Occupational Therapy"
						}
					},
					new Office
					{
						Address = new Address
						{
							City = "Craw",
							Coords = new Coordinates
							{
								Latitude = 40,
								Longitude = 41
							},
							DistanceFromSearchCoords = 10,
							Line1 = "",
							Line2 = "4 Loop Dr",
							State = "IA",
							Zip = "61036"
						},
						HoursOfOperation = "8am - 6pm",
						Midlevels = new List<string>
						{
							"Brown, Tom D., CNP (534256)",
							"Smith, Anna D., CNP (062426)"
						},
						Phone = "360-555-0179",
						Specialties = new List<string>
						{
							"Magnetic Resonance Imaging",
							"Mammography",
							"Urgent Care",
							"Dermatology"
						}
					}
				}
			});

			// The second argument is the error outcome: it wraps a null provider, so a caller that
			// gets it must check UserFriendlyError before reading the value.
			return MockHelpers.MockTask(result, new Errorable<Provider>(null)
			{
				UserFriendlyError = "There was a mock service error. Please try again."
			});
		}

		/// <summary>
		/// Returns the same provider as GetByAddress, again ignoring the request, except that the
		/// second office lists three specialties instead of four.
		/// </summary>
		public Task<Errorable<Provider>> GetByNumberAndDirectory(string accessToken, GetProviderByNumberAndDirectoryRequest request)
		{
			var result = new Errorable<Provider>(new Provider
			{
				Id = 1,
				EntityType = "female",
				IsAcceptingNewPatients = true,
				IsTierOne = true,
				Name = "Doe, Jane, MD",
				Npi = "1234567890",
				ProviderNumber = "255185",
				HasTelehealth = true,
				Offices = new List<Office>
				{
					new Office
					{
						Address = new Address
						{
							City = "Galena",
							Coords = new Coordinates
							{
								Latitude = 40,
								Longitude = 41
							},
							DistanceFromSearchCoords = 10,
							Line1 = "",
							Line2 = "1420 Dandar St Suite 200",
							State = "IL",
							Zip = "61036"
						},
						HoursOfOperation = "8am - 6pm",
						Midlevels = new List<string>
						{
							"Smith, Anna, D., CNP"
						},
						Phone = "360-555-0177",
						Specialties = new List<string>
						{
							"Physical/Occupational Therapy",
							"Occupational Therapy"
						}
					},
					new Office
					{

						Address = new Address
						{
							City = "Chicago",
							Coords = new Coordinates
							{
								Latitude = 40,
								Longitude = 41
							},
							DistanceFromSearchCoords = 10,
							Line1 = "",
							Line2 = "892 Bloosy Ave",
							State = "IL",
							Zip = "61036"
						},
						HoursOfOperation = "8am - 6pm",
						Midlevels = new List<string> { },
						Phone = "360-555-0178",
						Specialties = new List<string>
						{
							"Speech Therapy",
							"Affiliated Hospitals",
							"Ct Scanning"
						}
					},
					new Office
					{
						Address = new Address
						{
							City = "Craw",
							Coords = new Coordinates
							{
								Latitude = 40,
								Longitude = 41
							},
							DistanceFromSearchCoords = 10,
							Line1 = "",
							Line2 = "4 Loop Dr",
							State = "IA",
							Zip = "61036"
						},
						HoursOfOperation = "8am - 6pm",
						Midlevels = new List<string>
						{
							"Brown, Tom D., CNP (534256)",
							"Smith, Anna D., CNP (062426)"
						},
						Phone = "360-555-0179",
						Specialties = new List<string>
						{
							"Magnetic Resonance Imaging",
							"Mammography",
							"Urgent Care",
							"Dermatology"
						}
					}
				}
			});

			return MockHelpers.MockTask(result, new Errorable<Provider>(null)
			{
				UserFriendlyError = "There was a mock service error. Please try again."
			});
		}

		/// <summary>
		/// Always succeeds with the same coordinates, whatever location is sent, because it
		/// bypasses MockHelpers.MockTask and has no error outcome.
		/// </summary>
		public Task<Errorable<Coordinates>> ValidateLocation(string accessToken, GetCoordinatesRequest request)
		{
			return Task.FromResult(new Errorable<Coordinates>(new Coordinates(1.234m, 4.321m)));
		}

		public Task<Errorable<CriteriaOptions>> GetCriteriaOptionsAsync(string accessToken, GetCriteriaParameters parameters)
		{
			// ShowTierOneOption is true only when the current second is even, so a call at second
			// 14 shows the tier-one option and one at second 15 hides it. Only the primary care
			// type sets isAvailableInTierOne; the other three take the default of false.
			var criteriaOptions = new CriteriaOptions
			{
				ExternalDirectory = new ExternalDirectory { Name = "External Directory 1", IsPrimary = false, Url = "http://mockedExternalDirectoryUrl" },
				IsNonNetwork = false,
				ProviderTypes = new List<ProviderTypeOption>
				{
					GetProviderTypeOption(
						name: "Hospital",
						providerType: ProviderType.Hospitals,
						specialties: getSpecialty("Affiliated Hospitals", isAvailableInTierOne: false, showInDirectory: true)),
					GetProviderTypeOption(
						name: "Facility/Center/Clinic",
						providerType: ProviderType.FacilityOrCenterOrClinic,
						specialties: new[]
						{
							getSpecialty("Adult Day Care", isAvailableInTierOne: false, showInDirectory: true),
							getSpecialty("Ambulance", isAvailableInTierOne: false, showInDirectory: true),
							getSpecialty("Extended Care", isAvailableInTierOne: false, showInDirectory: true),
							getSpecialty("Endoscopy Center", isAvailableInTierOne: true, showInDirectory: true),
							getSpecialty("Ambulance", isAvailableInTierOne: false, showInDirectory: true),
							getSpecialty("Dialysis Centers", isAvailableInTierOne: false, showInDirectory: true),
							getSpecialty("Audiology", isAvailableInTierOne: false, showInDirectory: true)
						}),
					GetProviderTypeOption(
						name: "Physician (Primary Care Physician)",
						providerType: ProviderType.PhysicianPrimaryCare,
						isAvailableInTierOne: true,
						specialties: new[]
						{
							getSpecialty("Adolesecent Medicine", isAvailableInTierOne: false, showInDirectory: false),
							getSpecialty("Family Practice", isAvailableInTierOne: false, showInDirectory: true),
							getSpecialty("General Practice", isAvailableInTierOne: false, showInDirectory: true),
							getSpecialty("Geriatrics Pcp", isAvailableInTierOne: true, showInDirectory: true),
							getSpecialty("Nurse Practitioner", isAvailableInTierOne: false, showInDirectory: true),
							getSpecialty("Pediatrics", isAvailableInTierOne: false, showInDirectory: true),
							getSpecialty("Pharmacist", isAvailableInTierOne: false, showInDirectory: true)
						}),
					GetProviderTypeOption(
						name: "Physician (Specialty)",
						providerType: ProviderType.PhysicianSpecialty,
						specialties: new[]
						{
							getSpecialty("Allergy/Immunology", isAvailableInTierOne: false, showInDirectory: false),
							getSpecialty("Cardiac Electrophysiology", isAvailableInTierOne: false, showInDirectory: true),
							getSpecialty("Cardiology", isAvailableInTierOne: false, showInDirectory: true),
							getSpecialty("Cardiothoracic Surgery", isAvailableInTierOne: false, showInDirectory: true),
							getSpecialty("Cardiovascular Surgery", isAvailableInTierOne: false, showInDirectory: true),
							getSpecialty("Geriatrics", isAvailableInTierOne: false, showInDirectory: true),
							getSpecialty("Colon", isAvailableInTierOne: false, showInDirectory: true),
							getSpecialty("Endocrinology", isAvailableInTierOne: false, showInDirectory: true)
						})
				},
				ShowTierOneOption = DateTime.Now.Second % 2 == 0
			};

			// On the error outcome the options are null, unlike the list methods below, whose
			// error outcomes carry empty lists.
			return MockHelpers.MockTask(new Errorable<CriteriaOptions>(criteriaOptions), new Errorable<CriteriaOptions>(null)
			{
				UserFriendlyError = "There was a mock service error. Please try again."
			});

			// Declared after the return statement yet usable above it, because C# local functions
			// are in scope throughout their enclosing method.
			Specialty getSpecialty(string name, bool isAvailableInTierOne, bool showInDirectory)
			{
				return new Specialty
				{
					Name = name,
					IsAvailableInTierOne = isAvailableInTierOne,
					ShowInDirectory = showInDirectory
				};
			}
		}

		/// <summary>
		/// Builds 100 results and returns one page of them; request.Skip is read directly, so the
		/// request must not be null.
		/// </summary>
		public Task<Errorable<SearchResponseV2>> SearchV2Async(string accessToken, SearchRequestV2 request)
		{
			// Each office comes from a local function rather than a shared variable, so every
			// result gets its own Office instance.
			Office getOffice1()
			{
				return new Office
				{
					Address = new Address
					{
						City = "Morton",
						Coords = new Coordinates
						{
							Latitude = 40,
							Longitude = 41
						},
						DistanceFromSearchCoords = 10,
						Line1 = "Lakeside At Morton",
						Line2 = "100 N Main Ave",
						State = "IL",
						Zip = "61550-1426"
					},
					HoursOfOperation = "8am - 6pm",
					Midlevels = new List<string>
					{
						"Smith, Anna, D., CNP"
					},
					Phone = "(309) 555-0124",
					Specialties = new List<string>
					{
						"Physical/Occupational Therapy",
						"Occupational Therapy",
						"Speech Therapy",
						"Affiliated Hospitals",
						"Ct Scanning",
						"Magnetic Resonance Imaging",
						"Mammography",
						"Urgent Care",
						"Dermatology"
					}
				};
			}

			Office getOffice2()
			{
				return new Office
				{
					Address = new Address
					{
						City = "Pekin",
						Coords = new Coordinates
						{
							Latitude = 40,
							Longitude = 41
						},
						DistanceFromSearchCoords = 10,
						Line1 = "Lakeside At Pekin",
						Line2 = "200 Oak St",
						State = "IL",
						Zip = "61554-3822"
					},
					HoursOfOperation = "8am - 6pm",
					Midlevels = new List<string>
					{
						
					},
					Phone = "(309) 555-0116",
					Specialties = new List<string>
					{
						"Magnetic Resonance Imaging",
						"Mammography",
						"Urgent Care",
						"Dermatology"
					}
				};
			}

			Office getOffice3()
			{
				return new Office
				{
					Address = new Address
					{
						City = "Peoria",
						Coords = new Coordinates
						{
							Latitude = 40,
							Longitude = 41
						},
						DistanceFromSearchCoords = 10,
						Line1 = "Lakeside Clinic At Peoria",
						Line2 = "300 N Elm Ave",
						State = "IL",
						Zip = "61615-1410"
					},
					HoursOfOperation = "8am - 6pm",
					Midlevels = new List<string>
					{
						
					},
					Phone = "(309) 555-0110",
					Specialties = new List<string>
					{
						"Physical/Occupational Therapy"
					}
				};
			}

			// Filled in groups of four: a male provider at the first office, a female provider at
			// the second, a result with no Gender set at the third, and one with no Distance set
			// at the third.
			var providerSearchResults = new List<ProviderSearchResultV2>();
			// Index runs 1, 5, 9 … 97, which is 25 passes of four results, giving ids 1 to 100
			// with no gaps or repeats.
			for (int index = 1; index < 100; index += 4)
			{
				providerSearchResults.AddRange(new[]
				{
					new ProviderSearchResultV2
					{
						// The directory id, provider id and provider number all equal the same
						// running number, so for index 5 the four results use 5, 6, 7 and 8.
						ProviderAddressDirectoryId = index,
						ProviderId = index,
						ProviderNumber = index.ToString(),
						Distance = 12,
						Gender = Gender.Male,
						HasMultipleOffices = true,
						TermDate = DateTime.Today.AddDays(100),
						IsAcceptingNewPatients = true,
						IsTierOne = false,
						Name = "Adams, John, MD (" + index + ")",
						Office = getOffice1()
					},
					new ProviderSearchResultV2
					{
						ProviderAddressDirectoryId = index + 1,
						ProviderId = index + 1,
						ProviderNumber = (index + 1).ToString(),
						Distance = 16,
						Gender = Gender.Female,
						HasMultipleOffices = true,
						TermDate = DateTime.Today.AddDays(100),
						IsAcceptingNewPatients = false,
						IsTierOne = true,
						Name = "Baker, Paul, MD (" + (index + 1).ToString() + ")",
						Office = getOffice2()
					},
					new ProviderSearchResultV2
					{
						ProviderAddressDirectoryId = index + 2,
						ProviderId = index + 2,
						ProviderNumber = (index + 2).ToString(),
						Distance = 17,
						HasMultipleOffices = true,
						TermDate = DateTime.Today.AddDays(100),
						IsAcceptingNewPatients = false,
						IsTierOne = false,
						Name = "Riverside P/OT (" + (index + 2).ToString() + ")",
						Office = getOffice3()
					},
					new ProviderSearchResultV2
					{
						ProviderAddressDirectoryId = index + 3,
						ProviderId = index + 3,
						ProviderNumber = (index + 3).ToString(),
						Gender = Gender.Female,
						HasMultipleOffices = true,
						TermDate = DateTime.Today.AddDays(100),
						IsAcceptingNewPatients = true,
						IsTierOne = true,
						Name = "Edward A. Stone (" + (index + 3).ToString() + ")",
						Office = getOffice3()
					}
				});
			}

			// SearchCoordinates is set only on even seconds and null otherwise, so callers see
			// both cases.
			var response = new SearchResponseV2
			{
				SearchCoordinates = DateTime.Now.Second % 2 == 0 ? new Coordinates(10, -10) : null,
				Providers = new Paged<ProviderSearchResultV2>
				{
					Records = providerSearchResults.Skip(request.Skip).Take(SearchRequestV2.Take),
					TotalRecords = providerSearchResults.Count()
				}
			};
			// Records is a deferred Skip/Take over the full list, while TotalRecords is always
			// 100. With Skip 20 the page starts at id 21 and holds at most SearchRequestV2.Take
			// items. The error outcome wraps an empty response rather than null.
			return MockHelpers.MockTask(new Errorable<SearchResponseV2>(response), new Errorable<SearchResponseV2>(new SearchResponseV2())
			{
				UserFriendlyError = "There was a mock service error. Please try again."
			});
		}

		/// <summary>
		/// Returns one city only for input containing "cha"; any other input, including null,
		/// yields an empty list.
		/// </summary>
		public Task<Errorable<List<ZipCityState>>> SearchByZipCityStateAsync(string accessToken, string zipCityState)
		{
			var response = new List<ZipCityState>();
			// string.Contains is case-sensitive, so "champaign" matches but "Champaign" does not.
			// The null-conditional call gives null for null input, and comparing it with true
			// turns that into false.
			if (zipCityState?.Contains("cha") == true)
				response.Add(new ZipCityState()
				{
					City = "Champaign",
					State = "IL",
					Zip = "61820"
				});

			return MockHelpers.MockTask(new Errorable<List<ZipCityState>>(response), new Errorable<List<ZipCityState>>(new List<ZipCityState>())
			{
				UserFriendlyError = "There was a mock service error. Please try again."
			});
		}

		/// <summary>
		/// A null request, null name or empty name yields an empty list; any other name returns the
		/// same three results, whatever its text.
		/// </summary>
		public Task<Errorable<List<SearchByNameResult>>> SearchByPersonNameAsync(string accessToken, SearchByNameRequest request)
		{
			var response = new List<SearchByNameResult>();
			if (request?.Name?.Length > 0)
			{
				// The three results cover the shapes a caller must handle: one id with one number,
				// an empty id list with a single null number, and both lists null.
				response.Add(new SearchByNameResult { Name = "Miller, Laura H., CNP", Ids = new List<int> { 678941}, ProviderNumbers = new List<string>{"228135" } });
				response.Add(new SearchByNameResult { Name = "Nulle, Sam C., MD", Ids = new List<int>(), ProviderNumbers = new List<string> { null } });
				response.Add(new SearchByNameResult { Name = "Nulle, Henry C., MD", Ids = null, ProviderNumbers = null });
			}

			return MockHelpers.MockTask(new Errorable<List<SearchByNameResult>>(response), new Errorable<List<SearchByNameResult>>(new List<SearchByNameResult>())
			{
				UserFriendlyError = "There was a mock service error. Please try again."
			});
		}

		/// <summary>
		/// Follows the same rules as SearchByPersonNameAsync: the same name check and the same
		/// three list shapes, with facility names.
		/// </summary>
		public Task<Errorable<List<SearchByNameResult>>> SearchByFacilityNameAsync(string accessToken, SearchByNameRequest request)
		{
			var response = new List<SearchByNameResult>();
			if (request?.Name?.Length > 0)
			{
				response.Add(new SearchByNameResult { Name = "Riverside At Rantoul", Ids = new List<int> { 44193 }, ProviderNumbers = new List<string> { "353781" } });
				response.Add(new SearchByNameResult { Name = "Nulle Home Health", Ids = new List<int>(), ProviderNumbers = new List<string> { null } });
				response.Add(new SearchByNameResult { Name = "Nulle Rehabilitation Center", Ids = null, ProviderNumbers = null });
			}

			return MockHelpers.MockTask(new Errorable<List<SearchByNameResult>>(response), new Errorable<List<SearchByNameResult>>(new List<SearchByNameResult>())
			{
				UserFriendlyError = "There was a mock service error. Please try again."
			});
		}

		public Task<Errorable<GetParticipatingNetworksResult>> GetParticipatingNetworks(string accessToken,
			GetParticipatingNetworksRequest request)
		{
			var result = new GetParticipatingNetworksResult
			{
				StateDirectories = new List<StateDirectory>
				{
					new StateDirectory
					{
						// Returns six directories: four for IL and two for IA, and the name ALL
						// appears under both states. No error outcome exists, since
						// Task.FromResult is used directly.
						State = "IL",
						Name = "IEX"
					},

					new StateDirectory
					{
						State = "IL",
						Name = "ALL"
					},

					new StateDirectory
					{
						State = "IL",
						Name = "MLS"
					},

					new StateDirectory
					{
						State = "IL",
						Name = "MEX"
					},

					new StateDirectory
					{
						State = "IA",
						Name = "ALL"
					},

					new StateDirectory
					{
						State = "IA",
						Name = "MNH"
					}
				}
			};

			return Task.FromResult(new Errorable<GetParticipatingNetworksResult>(result));
		}

		/// <summary>
		/// Returns three fixed languages; its error outcome carries an empty list rather than null.
		/// </summary>
		public Task<Errorable<List<string>>> GetLanguages(string accessToken)
		{
			var result = new Errorable<List<string>>(new List<string>
			{
				"English", 
				"Spanish",
				"Russian"
			});

			return MockHelpers.MockTask(result, new Errorable<List<string>>(new List<string>())
			{
				UserFriendlyError = "There was a mock service error. Please try again."
			});
		}

		/// <summary>
		/// Because specialties is a params array, the Hospital entry above can pass a single
		/// Specialty, and passing no specialties gives an empty list. The list is null only when
		/// null is passed explicitly.
		/// </summary>
		private static ProviderTypeOption GetProviderTypeOption(string name, ProviderType providerType, bool isAvailableInTierOne = false, params Specialty[] specialties)
		{
			return new ProviderTypeOption
			{
				Name = name,
				IsAvailableInTierOne = isAvailableInTierOne,
				Type = providerType,
				Specialties = specialties?.ToList()
			};
		}
	}
}
