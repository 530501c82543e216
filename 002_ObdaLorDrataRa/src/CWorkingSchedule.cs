namespace ObdaLor.DrataRa
{
	using Wasabi.Runtime;
	using Wasabi.Runtime.ADO;

	/// <summary>
	/// A person's working schedule (ixPerson 0 is the site's): working weekdays, the workday and
	/// lunch in UTC hours, and the share of time left to projects without a percentage of their
	/// own. A person with no row of their own works the site's schedule.
	/// </summary>
	internal class CWorkingSchedule
	{
		public int ixWorkingSchedule = -1;
		public int ixPerson = 0;
		/// <summary>Sunday first, as Weekday() - 1.</summary>
		public bool[] rgWorkdays = new bool[] { false, true, true, true, true, true, false };
		public double nWorkdayStarts = 8;
		public double nWorkdayEnds = 17;
		public bool fHasLunch = true;
		public double nLunchStarts = 12;
		public double hrsLunchLength = 1;
		public System.DateTime dtLastUpdated = Dates.UTCNow();
		public bool fAutoClock = false;
		public int nPercentTimeAllOtherProjects = 100;

		private static readonly string[] rgsDayColumns = { "fSunday", "fMonday", "fTuesday", "fWednesday", "fThursday", "fFriday", "fSaturday" };

		/// <summary>
		/// Loads ixPerson's schedule, falling back to the site's and then to the defaults.
		/// </summary>
		internal void Load(int ixPerson = 0)
		{
			RecordSet rs;
			CCmd cmd = __Global.__Current.GetCmd("SELECT * FROM WorkingSchedule WHERE ixPerson = ? OR ixPerson = 0 ORDER BY ixPerson DESC", "I");
			cmd.SetParam(1, ixPerson);
			rs = cmd.Execute();
			this.ixPerson = ixPerson;
			if (!rs.EOF)
			{
				if (Conversion.CLng(rs["ixPerson"].Value) == ixPerson)
					ixWorkingSchedule = Conversion.CLng(rs["ixWorkingSchedule"].Value);
				for (int i = 0; i < 7; i++)
					rgWorkdays[i] = Conversion.CLng(rs[rgsDayColumns[i]].Value) != 0;
				nWorkdayStarts = Conversion.CDbl(rs["nWorkdayStarts"].Value);
				nWorkdayEnds = Conversion.CDbl(rs["nWorkdayEnds"].Value);
				fHasLunch = Conversion.CLng(rs["fHasLunch"].Value) != 0;
				nLunchStarts = Conversion.CDbl(rs["nLunchStarts"].Value);
				hrsLunchLength = Conversion.CDbl(rs["hrsLunchLength"].Value);
				dtLastUpdated = (System.DateTime)rs["dtLastUpdated"].Value;
				fAutoClock = Conversion.CLng(rs["fAutoClock"].Value) != 0;
				nPercentTimeAllOtherProjects = Conversion.CLng(rs["nPercentTimeAllOtherProjects"].Value);
			}
			__Global.__Current.CloseRS(ref rs);
		}

		/// <summary>
		/// Writes this schedule as ixPerson's own row, creating it when it came from the site's.
		/// </summary>
		internal void Save()
		{
			CCmd cmd;
			string sCols = string.Join(", ", rgsDayColumns) + ", nWorkdayStarts, nWorkdayEnds, fHasLunch, nLunchStarts, hrsLunchLength, dtLastUpdated, fAutoClock, nPercentTimeAllOtherProjects";
			if (ixWorkingSchedule == -1)
				cmd = __Global.__Current.GetCmd("INSERT INTO WorkingSchedule (" + sCols + ", ixPerson) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", "IIIIIIIFFIFFDIII");
			else
				cmd = __Global.__Current.GetCmd("UPDATE WorkingSchedule SET " + sCols.Replace(",", " = ?,") + " = ? WHERE ixPerson = ?", "IIIIIIIFFIFFDIII");
			for (int i = 0; i < 7; i++)
				cmd.SetParam(i + 1, rgWorkdays[i] ? 1 : 0);
			cmd.SetParam(8, nWorkdayStarts);
			cmd.SetParam(9, nWorkdayEnds);
			cmd.SetParam(10, fHasLunch ? 1 : 0);
			cmd.SetParam(11, nLunchStarts);
			cmd.SetParam(12, hrsLunchLength);
			cmd.SetParam(13, dtLastUpdated);
			cmd.SetParam(14, fAutoClock ? 1 : 0);
			cmd.SetParam(15, nPercentTimeAllOtherProjects);
			cmd.SetParam(16, ixPerson);
			cmd.ExecuteNonQuery();
			if (ixWorkingSchedule == -1)
				ixWorkingSchedule = 0;
		}

		/// <summary>
		/// Sets the schedule from times in the viewer's time zone and saves it. A workday that
		/// does not end after it starts, or a lunch outside it, is refused with errSchedule set.
		/// </summary>
		internal bool Modify(bool fSunday, bool fMonday, bool fTuesday, bool fWednesday, bool fThursday, bool fFriday, bool fSaturday, double nStarts, double nEnds, bool fLunch, double nLunch, double hrsLunch, bool fClock, ref string errSchedule)
		{
			System.DateTime dtNow = Dates.UTCNow();
			if (nEnds <= nStarts)
			{
				errSchedule = __Global.__Current.FB_WORKDAY_ENDS_AT;
				return false;
			}
			if (fLunch && (nLunch < nStarts || nLunch + hrsLunch > nEnds || hrsLunch < 0))
			{
				errSchedule = __Global.__Current.FB_LUNCH_STARTS_AT;
				return false;
			}
			rgWorkdays = new bool[] { fSunday, fMonday, fTuesday, fWednesday, fThursday, fFriday, fSaturday };
			nWorkdayStarts = __Global.__Current.UTCHoursFromCTZHours(nStarts, dtNow);
			nWorkdayEnds = nWorkdayStarts + (nEnds - nStarts);
			fHasLunch = fLunch;
			nLunchStarts = nWorkdayStarts + (nLunch - nStarts);
			hrsLunchLength = hrsLunch;
			fAutoClock = fClock;
			dtLastUpdated = dtNow;
			Save();
			return true;
		}

		/// <summary>Writes the schedule as a JavaScript object, for the page's scripts.</summary>
		internal void Serialize()
		{
			__Global g = __Global.__Current;
			string[] rgs = new string[7];
			for (int i = 0; i < 7; i++)
				rgs[i] = g.EscapeForSerialization(rgWorkdays[i]);
			g.Response.Write("{rgWorkdays:[" + string.Join(",", rgs) + "],nWorkdayStarts:" + g.EscapeForSerialization(nWorkdayStarts)
				+ ",nWorkdayEnds:" + g.EscapeForSerialization(nWorkdayEnds) + ",fHasLunch:" + g.EscapeForSerialization(fHasLunch)
				+ ",nLunchStarts:" + g.EscapeForSerialization(nLunchStarts) + ",hrsLunchLength:" + g.EscapeForSerialization(hrsLunchLength)
				+ ",dtLastUpdated:" + g.EscapeForSerialization(dtLastUpdated) + "}");
		}

		/// <summary>Whether the weekday named in the site's language (FB_MONDAY...) is worked.</summary>
		internal bool IsWorking(string sDayFB)
		{
			__Global g = __Global.__Current;
			int ix = System.Array.IndexOf(new string[] { g.FB_SUNDAY, g.FB_MONDAY, g.FB_TUESDAY, g.FB_WEDNESDAY, g.FB_THURSDAY, g.FB_FRIDAY, g.FB_SATURDAY }, sDayFB);
			return ix >= 0 && rgWorkdays[ix];
		}

		/// <summary>The percent of the person's time kept for project ixProject (0 for none).</summary>
		internal int ProjectPercentTime(int ixProject)
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT nPercent FROM ProjectPercentTime WHERE ixPerson = ? AND ixProject = ?", "II");
			cmd.SetParam(1, ixPerson);
			cmd.SetParam(2, ixProject);
			return cmd.ExecuteScalarInt32(0);
		}

		internal double HoursPerDay()
		{
			return (nWorkdayEnds - nWorkdayStarts) - (fHasLunch ? hrsLunchLength : 0);
		}

		/// <summary>
		/// Whether the UTC moment falls in working time: a workday, in hours, not at lunch. A workday
		/// whose UTC hours run past midnight is matched from the day before as well.
		/// </summary>
		internal bool UTCIsWorking(System.DateTime dt)
		{
			for (int dDay = 0; dDay <= 1; dDay++)
			{
				double h = dt.TimeOfDay.TotalHours + 24 * dDay;
				if (rgWorkdays[(int)dt.AddDays(-dDay).DayOfWeek] && h >= nWorkdayStarts && h < nWorkdayEnds
					&& !(fHasLunch && h >= nLunchStarts && h < nLunchStarts + hrsLunchLength))
					return true;
			}
			return false;
		}

		private static bool IsHoliday(System.DateTime dt, CHoliday[] rgHolidays)
		{
			foreach (CHoliday h in rgHolidays)
				if (dt >= h.dtHoliday.Date && dt < h.dtHolidayEnd.Date.AddDays(1))
					return true;
			return false;
		}

		/// <summary>
		/// The UTC moment reached after working hrs hours from dtStart, counting only working
		/// time outside the holidays.
		/// </summary>
		internal System.DateTime DtFromRelativeHrs(double hrs, System.DateTime dtStart, CHoliday[] rgHolidays)
		{
			System.DateTime dtDay = dtStart.Date.AddDays(-1);
			double[][] rgSpans;
			double hStart, hEnd;
			if (hrs <= 0 || HoursPerDay() <= 0 || System.Array.IndexOf(rgWorkdays, true) < 0)
				return dtStart;
			rgSpans = fHasLunch
				? new double[][] { new double[] { nWorkdayStarts, nLunchStarts }, new double[] { nLunchStarts + hrsLunchLength, nWorkdayEnds } }
				: new double[][] { new double[] { nWorkdayStarts, nWorkdayEnds } };
			while (true)
			{
				if (rgWorkdays[(int)dtDay.DayOfWeek] && !IsHoliday(dtDay, rgHolidays))
				{
					foreach (double[] span in rgSpans)
					{
						hStart = System.Math.Max(span[0], (dtStart - dtDay).TotalHours);
						hEnd = span[1];
						if (hEnd <= hStart)
							continue;
						if (hEnd - hStart >= hrs)
							return dtDay.AddHours(hStart + hrs);
						hrs -= hEnd - hStart;
					}
				}
				dtDay = dtDay.AddDays(1);
			}
		}
	}
}
