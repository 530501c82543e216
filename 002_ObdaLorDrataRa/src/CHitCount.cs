/*
 * Pairs a hit count with a flag telling whether that count is exact. The constructor sets both
 * values once, and the properties only read them afterwards.
 */
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
	{
	internal class CHitCount
		{
		/* constructors */
		internal CHitCount(int c, bool fExact)
			{
			this.m_c = c;
			this.m_fExact = fExact;
			}

		/* public properties */
		public int c
			{
			get
				{
				int retval = 0;

				retval = this.m_c;

				return retval;
				}
			}

		public bool fExact
			{
			get
				{
				bool retval = false;

				retval = this.m_fExact;

				return retval;
				}
			}

		/* private members */

		private int m_c = 0;
		/// <summary>
		/// Both initializers are overwritten by the constructor, which is the only code that writes
		/// these fields.
		/// </summary>
		private bool m_fExact = false;
		}
	}
