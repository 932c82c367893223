/*
 * Biometric scan contract: StartScan and CancelScan drive a scan, and state flags report its
 * progress. Callers assign the handlers: a success handler returns a Task, and each failure,
 * cancel or fallback handler receives a message string.
 */
using System.Threading.Tasks;

namespace GALNONIX.Mobile.Shared.Services
{
	public interface IBiometrics
	{
		void StartScan();
		void CancelScan();

		bool IsScanning { get; set; }
		bool UserCanceledScan { get; set; }
		bool DeviceSupportsBiometrics { get; set; }

		string InvalidatedReason { get; set; }

		BiometricLoginHandler OnSuccess { get; set; }
		BiometricMessageHandler OnAuthFailed { get; set; }
		BiometricMessageHandler OnScanFailed { get; set; }
		BiometricMessageHandler OnUserCanceled { get; set; }
		BiometricMessageHandler OnUsePassword { get; set; }
		BiometricMessageHandler OnKeyInvalidated { get; set; }
	}

	public delegate Task BiometricLoginHandler();

	public delegate void BiometricMessageHandler(string message);
}
