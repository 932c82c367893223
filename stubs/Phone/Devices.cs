// Part of the phone stand-in (the Android/iOS platform projects are missing): the device services the
// app fetches through DependencyService, as plain stand-ins. The phone is told what they answer.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Services;
using GALNONIX.Mobile.TorbeMex.Services;

namespace TorbeMex.Phone
{
    public class PhoneDeviceInfo : IDeviceInfo
    {
        public static string OperatingSystem = "Android";

        public string GetUniqueIdentifier() => "phone-" + Environment.MachineName;
        public string GetDeviceModel() => "TorbeMex console phone";
        public string GetOperatingSystemVersion() => "10";
        public string GetOperatingSystemSdkVersion() => "29";
        public string GetOperatingSystemType() => OperatingSystem;
        public bool IsIPad() => false;
    }

    public class PhoneAppInfo : IAppInfo
    {
        public static string Version = "1.0.0";

        public string AppName => "TorbeMex";
        public string GetAppVersion() => Version;
    }

    // A fingerprint reader: a scan passes or fails as the phone is told ("finger pass" / "finger fail").
    public class PhoneBiometrics : IBiometrics
    {
        public static bool NextScanPasses = true;

        public bool IsScanning { get; set; }
        public bool UserCanceledScan { get; set; }
        public bool DeviceSupportsBiometrics { get; set; } = true;
        public string InvalidatedReason { get; set; }

        public BiometricLoginHandler OnSuccess { get; set; }
        public BiometricMessageHandler OnAuthFailed { get; set; }
        public BiometricMessageHandler OnScanFailed { get; set; }
        public BiometricMessageHandler OnUserCanceled { get; set; }
        public BiometricMessageHandler OnUsePassword { get; set; }
        public BiometricMessageHandler OnKeyInvalidated { get; set; }

        public void StartScan()
        {
            IsScanning = true;
            UserCanceledScan = false;
        }

        public void CancelScan()
        {
            IsScanning = false;
            UserCanceledScan = true;
            OnUserCanceled?.Invoke("Scan canceled.");
        }

        // The user touches the reader.
        public async Task TouchAsync()
        {
            if (!IsScanning)
                return;
            IsScanning = false;
            if (NextScanPasses)
            {
                if (OnSuccess != null)
                    await OnSuccess();
            }
            else
            {
                OnAuthFailed?.Invoke("Fingerprint not recognized.");
            }
        }
    }

    public class PhonePushNotificationApi : IPushNotificationApi
    {
        public bool IsRegisteredForPushNotifications { get; private set; }

        public PushNotificationRegisterSuccessHandler OnRegistrationSuccess { get; set; }
        public PushNotificationRegisterFailHandler OnRegistrationFail { get; set; }
        public NotificationDataHandler OnPushNotificationReceived { get; set; }
        public TokenRefreshHandler OnTokenRefreshed { get; set; }

        public void RegisterForPushNotifications()
        {
            IsRegisteredForPushNotifications = true;
            OnRegistrationSuccess?.Invoke("phone-push-token");
        }
    }

    // Where the phone is, as it is told ("position 40.1164 -88.2434"); "position off": it can't tell.
    public class PhonePosition : IDevicePositionApi
    {
        public static Position Current;

        public Task<Position> GetCurrentPositionAsync()
        {
            return Current != null ? Task.FromResult(Current) : Task.FromException<Position>(new InvalidOperationException("Location is off."));
        }
    }

    public class PhoneWalletApi : IWalletApi
    {
        public string Jwt { get; set; }
        public byte[] Card { get; set; }

        public string SendToWallet()
        {
            Phone.Current?.Notice(Jwt != null ? $"Wallet: handed a Google Pay save JWT ({Jwt.Length} characters)" : $"Wallet: handed an Apple Wallet pass ({Card?.Length ?? 0} bytes)");
            return null;
        }
    }

    public class PhoneToaster : IToaster
    {
        public void LongToast(string message) => Phone.Current?.Notice("Toast: " + message);
        public void ShortToast(string message) => Phone.Current?.Notice("Toast: " + message);
    }
}
