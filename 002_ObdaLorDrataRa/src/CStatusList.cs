/*
 * Builds queries over the Status table and returns the open recordsets, filtered by category. The
 * ixCategory field chooses the filter for ListNow and ListResolved: at -1 every status is listed,
 * otherwise those of that category plus the shared ones with category -1. ListResolved and
 * ListMultipleResolved keep only rows with fResolved = 1, and ListMultipleResolved takes its
 * categories from a comma-separated string instead of the field. Every list is ordered by
 * ixStatus, and the recordset is returned unclosed, so closing it falls to the caller.
 */
using System.Web;
using System;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

//=================================================================================
// Module: statuslist
// Use: listing of statuses a given bug is allowed to have
namespace ObdaLor.DrataRa
{
/// <summary>
    /// Class encalupsating the gerneic bug Status list bits.
    /// </summary>
    class CStatusList
    {
        /// <summary>
        /// -1 means no category filter; any other value adds a filter that still lets category -1
        /// rows through.
        /// </summary>
        public int ixCategory=-1;

        //*-----------------------------------------------------------------------------
        internal CStatusList()
        {
            ixCategory=-1;
            return;
        }


        //*-----------------------------------------------------------------------------
        public Wasabi.Runtime.ADO.RecordSet ListNow() // throws
        {
            string sSQL;
            string sParams;
            CCmd cmd;
            Wasabi.Runtime.ADO.RecordSet rs;

            sSQL = "" +
                "   SELECT ixStatus, " + "\r\n" +
                "          sStatus, " + "\r\n" +
                "          ixCategory, " + "\r\n" +
                "          fWorkDone " + "\r\n" +
                "     FROM Status " + "\r\n"
                ;
            sParams = "";

            // This test and the one before SetParam must agree, so the placeholder count matches
            // the parameter string, which has one letter per placeholder.
            if (this.ixCategory != -1)
            {
                sSQL += "" +
"	  WHERE (ixCategory = ? " + "\r\n" +
"		 OR ixCategory = -1) " + "\r\n"
                    ;
                sParams = "I";
            }

            // ORDER BY goes last, after the optional filter clause.
            sSQL += " ORDER BY ixStatus";

            cmd = __Global.__Current.GetCmd(sSQL, sParams);

            if (this.ixCategory != -1)
            {
                cmd.SetParam(1, this.ixCategory);
            }

            rs = cmd.Execute(null);

            return rs;
        }

        //*-----------------------------------------------------------------------------
        public Wasabi.Runtime.ADO.RecordSet ListResolved() // throws
        {
            string sSQL;
            string sParams;
            CCmd cmd;
            Wasabi.Runtime.ADO.RecordSet rs;

            sSQL = "" +
                "   SELECT ixStatus, " + "\r\n" +
                "          sStatus, " + "\r\n" +
                "          ixCategory, " + "\r\n" +
                "          fWorkDone " + "\r\n" +
                "     FROM Status " + "\r\n" +
                "    WHERE fResolved = 1 " + "\r\n"
                ;
            sParams = "";

            if (this.ixCategory != -1)
            {
                sSQL += "" +
                    "      AND (ixCategory = ? " + "\r\n" +
                    "        OR ixCategory = -1) " + "\r\n"
                    ;
                sParams = "I";
            }

            sSQL += " ORDER BY ixStatus";

            cmd = __Global.__Current.GetCmd(sSQL, sParams);

            if (this.ixCategory != -1)
            {
                cmd.SetParam(1, this.ixCategory);
            }

            rs = cmd.Execute(null);

            return rs;
        }


        //*-----------------------------------------------------------------------------
        public Wasabi.Runtime.ADO.RecordSet ListMultipleResolved(string sMultipleCategories) // throws
        {
            string sSQL;
            string sParams;
            string[] aCategories = null;

            int iCategory;
            int iCategoryMax = 0;

            CCmd cmd;
            Wasabi.Runtime.ADO.RecordSet rs;

            // The clause is left open after ixCategory = -1 so that each requested category can
            // add an OR term; the closing parenthesis comes with ORDER BY.
            sSQL = "" +
                "   SELECT ixStatus, " + "\r\n" +
                "          sStatus, " + "\r\n" +
                "          ixCategory, " + "\r\n" +
                "          fWorkDone " + "\r\n" +
                "     FROM Status " + "\r\n" +
                "    WHERE fResolved = 1 " + "\r\n" +


                "      AND (ixCategory = -1 " + "\r\n";

            sParams = "";

            // With an empty string no terms are added, and only resolved statuses of category -1
            // are returned.
            if (Wasabi.Runtime.Strings.Len(sMultipleCategories) > 0)
            {
                aCategories = Wasabi.Runtime.Strings.Split(sMultipleCategories, ",", null, null);

                // For "3,7" UBound gives 1, so two OR ixCategory = ? terms are added and sParams
                // becomes "II".
                for (iCategory = 0, iCategoryMax = Wasabi.Runtime.Information.UBound(aCategories, null); iCategory <= iCategoryMax; iCategory++)
                {
                    sSQL += "" +
                        "    OR ixCategory = ? " + "\r\n"
                        ;
                    sParams += "I";
                }
            }

            sSQL += " ) ORDER BY ixStatus";

            cmd = __Global.__Current.GetCmd(sSQL, sParams);

            if (Wasabi.Runtime.Strings.Len(sMultipleCategories) > 0)
            {
                // Reuses iCategoryMax from the loop above and binds each entry through CLng in the
                // same order as its placeholder, so 3 and 7 fill parameters 1 and 2.
                for (iCategory = 0; iCategory <= iCategoryMax; iCategory++)
                {
                    cmd.SetParam(iCategory + 1, Wasabi.Runtime.Conversion.CLng(aCategories[iCategory]));
                }
            }

            rs = cmd.Execute(null);

            return rs;
        }

    }
}
