namespace Drevo
{
	/// <summary>
	/// Codes of relatives: the user's own code.
	/// </summary>
	public enum CODES
	{
		GERMA = 1
	}

	/// <summary>
	/// The "spouse" setting: none, a husband or a wife.
	/// </summary>
	public enum SPOUSE
	{
		N = 0,
		MALE = 1,
		FEMALE = 2
	}

	/// <summary>
	/// Which date of an event AndroidViewsHelper.SetDates writes.
	/// </summary>
	public enum EVENTS_DATES_TYPES
	{
		FROM_DATE = 1,
		TO_DATE = 2,
		DEFAULT_DATE = 3
	}

	/// <summary>
	/// Date masks that SetDates writes: a whole date, or a month and year without the day.
	/// </summary>
	public enum MASKS
	{
		DAY = 0,
		MONTH = 1
	}
}
