/*
 * Holds the bindable PCP office list and a printable address for a page, plus commands that open a
 * map or the phone dialer for the tapped PrintableOffice. CustomLoadAsync only waits one second,
 * so the list is filled by whoever sets PcpOfficeAddresses.
 */
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using GALNONIX.Mobile.TorbeMex.Helpers;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
    public class PCPOfficesPageViewModel : BaseNavBarViewModel
    {
      /// <summary>
      /// The launcher comes from the static DependencyService at field initialization, not from an
      /// injected IDependencyService.
      /// </summary>
      private readonly Launcher launcher = DependencyService.Get<Launcher>();
      private ObservableCollection<PrintableOffice> pcpOfficeAddresses;
      private string printableAddress;

        public ObservableCollection<PrintableOffice> PcpOfficeAddresses
        {
            get => this.pcpOfficeAddresses;
            set => SetProperty(ref this.pcpOfficeAddresses, value);
        }
      
      public string PrintableAddress
      {
        get => this.printableAddress;
        set => SetProperty(ref this.printableAddress, value);
      }

      protected override async Task CustomLoadAsync()
      {
        await Task.Delay(1000);

      }

      /// <summary>
      /// The command parameter is cast with as, so the binding must pass the tapped
      /// PrintableOffice.
      /// </summary>
      public ICommand OnPCPOfficeMapLabelClicked => new Command((Object sender) =>
      {
        var officeLocationTappedWithAddress = sender as PrintableOffice;

        this.launcher.Map(officeLocationTappedWithAddress.PrintableAddress);
      });
  
      /// <summary>
      /// The dialer is opened by building a tel: URI from PrintablePhoneNumber through
      /// Device.OpenUri, not through the launcher.
      /// </summary>
      public ICommand OnPCPOfficePhoneLabelClicked => new Command((Object sender) =>
      {
        var officeLocationTappedWithPhone = sender as PrintableOffice;

        Xamarin.Forms.Device.OpenUri(new Uri("tel:" + officeLocationTappedWithPhone.PrintablePhoneNumber));
      });

      public PCPOfficesPageViewModel()
      {

      }

    }
}
