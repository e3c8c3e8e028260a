// Stand-in for the vendor's licence server, which cannot be had here. Every request it is sent
// (online and offline activation, trial, free key, free registration, account upload,
// skip-registration event, licence check, service key, release) is refused with a message that
// names the request, so no key, setting, date or class can make the product licensed.
namespace Cloud.Box
{
	public static class LicenseServer
	{
		/// <summary>
		/// Refuses the request; the state's Message tells the calling page why.
		/// </summary>
		public static LicenseState Request(string operation, string machineId, string email)
		{
			return new LicenseState
			{
				IsValid = false,
				Edition = PriorityLevel.None,
				Message = string.Format("{0} was refused: the licence server cannot be reached from this copy (machine {1}{2}). The product stays unregistered.",
					operation, machineId, string.IsNullOrEmpty(email) ? string.Empty : ", " + email)
			};
		}
	}
}
