/*
 * Counts the SYS_ClientLog rows dated within one calendar day; CountClient stays 0 until LoadDate
 * runs.
 */
using System;
using cylaria.Core;

namespace cylaria.Log
{
	/// <summary>
	/// The visitors recorded on one day.
	/// </summary>
	public class ClientCollection
	{
		private int _CountClient = 0;

		public int CountClient
		{
			get { return _CountClient; }
		}

		public void LoadDate(DateTime day)
		{
			DataParameter[] param = new DataParameter[2];
			param[0] = new DataParameter("@From", day.Date);
			// Drops the time of day and ends the range just before the next midnight.
			param[1] = new DataParameter("@To", day.Date.AddDays(1));
			object count = DataFactory.ExecuteScalar("SELECT COUNT(IP) FROM SYS_ClientLog WHERE (LogDate >= @From) AND (LogDate < @To)", param);
			_CountClient = Convert.ToInt32(count);
		}
	}
}
