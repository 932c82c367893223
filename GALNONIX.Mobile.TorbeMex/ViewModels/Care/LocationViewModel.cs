/*
 * Turns one ProviderOfficeModel into display-ready bindable fields and two commands, for dialing
 * the office and opening it on a map. A caller sets Office and then calls Translate, which copies
 * the office's values into the bindable properties. Translate reads office.Address without null
 * checks, so Office and its Address must be set first. Setting Office alone does not refresh the
 * derived properties; Translate has to run again after each change.
 */
using System.Windows.Input;
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
  public class LocationViewModel : BaseNavBarViewModel
  {
    private readonly Launcher appLauncher;

    private ProviderOfficeModel office;
    private Address address;
    private string cityStateZip;
    private string phone;
    private string distanceFromCoords;
    private bool hasLine1;
    private bool hasLine2;
    private bool showDistance;

    private ICommand onPhoneClicked;
    private ICommand onMapClicked;

    public LocationViewModel()
        : this(new DependencyServiceWrapper())
    {
    }

    public LocationViewModel(IDependencyService dependencyService)
        : base(dependencyService)
    {
      // The launcher is resolved once here, and both commands use it.
      appLauncher = dependencyService.Get<Launcher>();
    }

    public ProviderOfficeModel Office
    {
      get => this.office;
      set => SetProperty(ref this.office, value);
    }

    public Address Address
    {
      get => this.address;
      set => SetProperty(ref this.address, value);
    }

    public string CityStateZip
    {
      get => this.cityStateZip;
      set => SetProperty(ref this.cityStateZip, value);
    }

    public string Phone
    {
      get => this.phone;
      set => SetProperty(ref this.phone, value);
    }

    public string DistanceFromCoords
    {
      get => this.distanceFromCoords;
      set => SetProperty(ref this.distanceFromCoords, value);
    }

    public bool HasLine1
    {
      get => this.hasLine1;
      set => SetProperty(ref this.hasLine1, value);
    }

    public bool HasLine2
    {
      get => this.hasLine2;
      set => SetProperty(ref this.hasLine2, value);
    }

    public bool ShowDistance
    {
      get => this.showDistance;
      set => SetProperty(ref this.showDistance, value);
    }

    /// <summary>
    /// The command setters are private because only Translate replaces them. Going through
    /// SetProperty raises change notification, so bindings pick up each new instance.
    /// </summary>
    public ICommand OnPhoneClicked
    {
      get => this.onPhoneClicked;
      private set => SetProperty(ref this.onPhoneClicked, value);
    }

    public ICommand OnMapClicked
    {
      get => this.onMapClicked;
      private set => SetProperty(ref this.onMapClicked, value);
    }

    public void Translate()
    {
      this.Address = office.Address;
      this.Phone = office.Phone;
      // For City "Ames", State "IA" and Zip "50010", this gives "Ames, IA 50010".
      this.CityStateZip = office.Address.City + ", " + office.Address.State + " " + office.Address.Zip;
      this.DistanceFromCoords = office.Address.DistanceFromSearchCoords.ToMilesString();
      this.HasLine1 = !string.IsNullOrWhiteSpace(office.Address.Line1);
      this.HasLine2 = !string.IsNullOrWhiteSpace(office.Address.Line2);
      this.ShowDistance = office.ShowDistance;
      // Joins Line1, Line2 and the city line with newlines, so a blank Line2 still leaves an empty
      // middle line. The string is captured now, so the map target does not follow a later Office
      // change until Translate runs again.
      string mapAddress = office.Address.Line1 + "\n" + office.Address.Line2 + "\n" + office.Address.City + ", " + office.Address.State + " " + office.Address.Zip;

      // This command reads this.office.Phone when tapped, so unlike the map command it dials the
      // current Office's phone.
      this.OnPhoneClicked = new Command(() =>
      {
        this.appLauncher.Call(this.office.Phone);
      });

      this.OnMapClicked = new Command(() =>
      {
        this.appLauncher.Map(mapAddress);
      });
    }
  }
}
