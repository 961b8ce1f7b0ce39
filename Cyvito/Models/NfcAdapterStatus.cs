namespace Cyvito.Models
{
	/// <summary>
	/// Values are explicit, so reordering members keeps their numbers. Enabled is 0, so an unset
	/// field reads as Enabled.
	/// </summary>
	public enum NfcAdapterStatus
	{
		//
		// Summary:
		//     The device has an NFC hardware and the NFC is enabled
		Enabled = 0,
		//
		// Summary:
		//     The device has an NFC hardware and the NFC is disabled
		Disabled = 1,
		//
		// Summary:
		//     The device doesn't have and NFC hardware
		NoAdapter = 2
	}
}
