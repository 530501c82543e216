/*
 * Inserts one new record and returns the integer identity the database gave it, after checking the
 * licence state for spare capacity. Create always passes false to doCreate, so Create is always
 * subject to that check; only a true flag skips it. doCreate writes the row through an updatable
 * recordset, then runs a second, provider-specific query to read the generated identity back.
 * CloseRs runs on both success and error paths, so each recordset is closed before the method
 * returns or rethrows.
 */
using System;
using Wasabi.Runtime.ADO;
using ObdaLor;

namespace ObdaLor.Licensing
{
    public sealed class NewBug
    {
        public static int Create(Wasabi.Runtime.ADO.Connection db, DateTime dtOpened)
        {
            return doCreate(db, dtOpened, false);
        }


        // the "secret" overload for creating misparents
        private static int doCreate(Wasabi.Runtime.ADO.Connection db, DateTime dtOpened, bool fMisparent)
        {

            // The licence state is read before any database write, so a refusal throws
            // LicenseException with nothing inserted.
            LicenseCounts licenseCounts = LicenseChecker.GetLicenseState(db);
            int hbug = -1;

            if (fMisparent == false && !LicenseChecker.HasAnyCapacity(licenseCounts))
            {
                TraceLogger.Log(1, StringDecoder.Decode("ᒬᓘᓞᓕᓍᒉᓗᓘᓝᒉᓌᓛᓎᓊᓝᓎᒉᓗᓎᓠᒉᓋᓞᓐᒉᓒᓗᒉᓝᓑᓎᒉᒫᓞᓐᒉᓝᓊᓋᓕᓎᒣᒉᒷᓘᓝᒉᓎᓗᓘᓞᓐᓑᒉᓕᓒᓌᓎᓗᓜᓎᓜ"));
                throw new LicenseException(StringDecoder.Decode("ᒬᓘᓞᓕᓍᒉᓗᓘᓝᒉᓌᓛᓎᓊᓝᓎᒉᓗᓎᓠᒉᓋᓞᓐᒉᓒᓗᒉᓝᓑᓎᒉᒫᓞᓐᒉᓝᓊᓋᓕᓎᒣᒉᒷᓘᓝᒉᓎᓗᓘᓞᓐᓑᒉᓕᓒᓌᓎᓗᓜᓎᓜ"));
            }

            RecordSet rs = null;
            try
            {
                TraceLogger.Log(10, StringDecoder.Decode("ᒬᓛᓎᓊᓝᓒᓗᓐᒉᓗᓎᓠᒉᒫᓞᓐᒉᓔᓎᓢᓜᓎᓝ"));

                rs = new RecordSet(null, null);

                // open the recordset we're going to use to create the new record
                rs.Open(StringDecoder.Decode("ᒼᒮᒵᒮᒬᒽᒉᓒᓡᒫᓞᓐᒕᒉᓏᒸᓙᓎᓗᒕᒉᓍᓝᒸᓙᓎᓗᓎᓍᒉᒯᒻᒸᒶᒉᒫᓞᓐᒉᓀᒱᒮᒻᒮᒉᓒᓡᒫᓞᓐᒉᒦᒉᒙ"), db, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic);
                
                TraceLogger.Log(10, StringDecoder.Decode("ᒪᓍᓍᓒᓗᓐᒉᓗᓎᓠᒉᒫᓞᓐ"));

                // issue the actual creation command
                rs.AddNew();

                // assign the known fields an initial value
                TraceLogger.Log(10, StringDecoder.Decode("ᒼᓎᓝᓝᓒᓗᓐᒉᓏᓒᓎᓕᓍᓜ"));
                // Only these two fields are set here: the first gets the constant 1 and the second
                // gets the passed-in open time.
                rs[StringDecoder.Decode("ᓏᒸᓙᓎᓗ")].Value = 1;
                rs[StringDecoder.Decode("ᓍᓝᒸᓙᓎᓗᓎᓍ")].Value = dtOpened;

                // do the actual insertion
                TraceLogger.Log(10, StringDecoder.Decode("ᒾᓙᓍᓊᓝᓒᓗᓐᒉᓔᓎᓢᓜᓎᓝ"));
                // Update commits the insert, and the identity read below only exists once this has
                // succeeded.
                rs.Update();

                CloseRs(rs);

            }
            catch (Exception e)
            {
                // always be sure to close your recordsets
                CloseRs(rs);

                TraceLogger.Log(1, String.Format(StringDecoder.Decode("ᒬᓘᓞᓕᓍᒉᓗᓘᓝᒉᓌᓛᓎᓊᓝᓎᒉᓗᓎᓠᒉᓋᓞᓐᒉᓒᓗᒉᓝᓑᓎᒉᒫᓞᓐᒉᓝᓊᓋᓕᓎᒣᒉᓤᒙᓦ"), e.Message));
                // A bare throw rethrows the original exception with its stack trace, after the
                // recordset is closed and the error is logged.
                throw;
            }



            // now we need to get the SQL identity of the newly created row
            try
            {
                TraceLogger.Log(10, StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᓒᓗᓐᒉᓗᓎᓠᒉᓋᓞᓐᒉᓒᓍᓎᓗᓝᓒᓝᓢ"));
                TraceLogger.Log(10, String.Format(StringDecoder.Decode("ᒭᓊᓝᓊᓋᓊᓜᓎᒉᓙᓛᓘᓟᓒᓍᓎᓛᒣᒉᓤᒙᓦ"), db.Provider));

                // The insert recordset is already closed, so rs is reused for the identity query.
                // The query text depends on the provider: one form for SQLite, one for MySQL and a
                // third for anything else.
                if (db.IsSqlite)
                {
                    rs = db.Execute(StringDecoder.Decode("ᒼᒮᒵᒮᒬᒽᒉᒵᒪᒼᒽᓈᒲᒷᒼᒮᒻᒽᓈᒻᒸᓀᒲᒭᒑᒒᒉᒪᒼᒉᓒᓡᒫᓞᓐ"));
                }
                else if (db.IsMySQL)
                {
                    rs = db.Execute(StringDecoder.Decode("ᒼᒮᒵᒮᒬᒽᒉᒵᒪᒼᒽᓈᒲᒷᒼᒮᒻᒽᓈᒲᒭᒑᒒᒉᒪᒼᒉᓒᓡᒫᓞᓐ"));
                }
                else
                {
                    rs = db.Execute(StringDecoder.Decode("ᒼᒮᒵᒮᒬᒽᒉᒩᒩᒲᒭᒮᒷᒽᒲᒽᓂᒉᒪᒼᒉᓒᓡᒫᓞᓐ"));
                }
                TraceLogger.Log(10, StringDecoder.Decode("ᒻᓎᓊᓍᓒᓗᓐᒉᓏᓛᓘᓖᒉᓗᓎᓠᒉᓋᓞᓐᒉᓛᓎᓌᓘᓛᓍᓜᓎᓝ"));
                // All three queries are read through the same column name and converted to int.
                // Every path either assigns hbug here or throws, so the initial -1 is never
                // returned.
                hbug = Convert.ToInt32(rs[StringDecoder.Decode("ᓒᓡᒫᓞᓐ")].Value);

                TraceLogger.Log(10, String.Format(StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᓎᓍᒉᓒᓡᒫᓞᓐᒣᒉᓤᒙᓦ"), hbug));

                CloseRs(rs);
            }
            catch (Exception ex)
            {
                CloseRs(rs);

                TraceLogger.Log(1, String.Format(StringDecoder.Decode("ᒬᓘᓞᓕᓍᒉᓗᓘᓝᒉᓏᓒᓗᓍᒉᓒᓍᓎᓗᓝᓒᓝᓢᒉᓘᓏᒉᓗᓎᓠᒉᓋᓞᓐᒉᓒᓗᒉᓝᓑᓎᒉᒫᓞᓐᒉᓝᓊᓋᓕᓎᒣᒉᓤᒙᓦ"), ex.Message));
                throw;
            }
            return hbug;
        }




        // closes the passed in recordset (if provided) no matter what
        private static void CloseRs(RecordSet rs)
        {
            // rs is still null if the RecordSet constructor threw. Any error from Close is
            // swallowed so it cannot replace an exception that is already being handled.
            if (rs != null)
            {
                try
                {
                    rs.Close();
                }
                catch
                {
                }
            }
        }
    }

    public class LicenseException : ApplicationException
    {
        public LicenseException(string message) : base(message)
        {
        }
    }
}
