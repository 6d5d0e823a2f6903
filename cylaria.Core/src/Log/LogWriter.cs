/*
 * Logs a visitor's address in SYS_ClientLog. CheckIP first counts the address's rows for today and
 * inserts a new row only when that count is zero.
 */
using System;
using cylaria.Core;

namespace cylaria.Log
{
	/// <summary>
	/// Records the visitors of the portal in SYS_ClientLog, each address once a day.
	/// </summary>
	public class LogWriter
	{
		public static LogWriter Load()
		{
			return new LogWriter();
		}

		public void CheckIP(string ip)
		{
			DateTime today = DateTime.Today;
			DataParameter[] param = new DataParameter[3];
			param[0] = new DataParameter("@IP", ip);
			param[1] = new DataParameter("@From", today);
			param[2] = new DataParameter("@To", today.AddDays(1));
			object count = DataFactory.ExecuteScalar("SELECT COUNT(IP) FROM SYS_ClientLog WHERE (IP = @IP) AND (LogDate >= @From) AND (LogDate < @To)", param);
			// Today's range runs from midnight to midnight.
			if (Convert.ToInt32(count) > 0) return;
			param = new DataParameter[2];
			// The row stores the full current time, not only the date.
			param[0] = new DataParameter("@LogDate", DateTime.Now);
			param[1] = new DataParameter("@IP", ip);
			DataFactory.Execute("INSERT INTO SYS_ClientLog (LogDate, IP) VALUES (@LogDate, @IP)", param);
		}
	}
}
