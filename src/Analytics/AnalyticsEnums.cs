/*
 * Three analytics enums: outcomes of recording an event, logging verbosity, and user gender.
 */
namespace Analytics
{
	public enum EventRecordStatus
	{
		Failed,
		Recorded,
		UniqueCountExceeded,
		ParamsCountExceeded,
		LogCountExceeded,
		LoggingDelayed
	}

	public enum LogLevel
	{
		None,
		CriticalOnly,
		Debug,
		All
	}

	public enum UserGender
	{
		None,
		Male,
		Female
	}
}
