/*
 * Runs counting queries over Bug rows and a token ranking query for an area. GetStat and
 * GetAreaStat each build a parameterized COUNT, read the first column of the first row (or 0 when
 * there is no row) and close the recordset. ListTopClues returns its recordset still open, so the
 * caller must close it.
 */
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Information = Wasabi.Runtime.Information;


namespace ObdaLor.DrataRa {
internal class CStatistics {
public CStatistics() {
}
internal int GetStat(int nStatType, int ixProject, int nDays) {
string sSql = null;
CCmd cmdT = null;
RecordSet rs = null;
int nCountT = 0;
int nRet = 0;
nRet = 0;
    if (!Information.IsNumeric(nStatType)) {
        return nRet;
    }
    if (!Information.IsNumeric(ixProject)) {
        return nRet;
    }
    sSql = "SELECT COUNT(ixBug) ";
    sSql = sSql + "  FROM Bug ";
    sSql = sSql + " WHERE nStatType = ? ";
    sSql = sSql + "   AND ixProject = ? ";
    // An nDays of -1 means no date limit; any other value appends a date-difference condition on
    // Bug.dtOpened, built by the global helper.
    if ( Conversion.CLng(nDays) != Conversion.CLng(-1)) {
    sSql = sSql + " AND " + __Global.__Current.GetDateDiffClause("Bug.dtOpened", nDays, true);
    }
    cmdT = __Global.__Current.GetCmd(sSql, "II");
    cmdT.SetParam(1, nStatType);
    cmdT.SetParam(2, ixProject);
    rs = cmdT.Execute();
    nCountT = 0;
    if (!rs.EOF) {
    nCountT = Conversion.CLng(rs[0].Value);
    }
    __Global.__Current.CloseRS(ref rs);
    nRet = nCountT;
return nRet;
}
internal int GetAreaStat(int nStatType, int ixArea) {
CCmd cmd = null;
CArea areaSected = null;
CArea areaProjectVoid = null;
int ixAreaProjectVoid = 0;
RecordSet rs = null;
int nCountT = 0;
int nRet = 0;
nRet = 0;
    if (!Information.IsNumeric(nStatType)) {
        return nRet;
    }
    if (!Information.IsNumeric(ixArea)) {
        return nRet;
    }
    areaSected = new CArea();
    if (!areaSected.Load(ixArea)) {
        return nRet;
    }
    areaProjectVoid = new CArea();
    // For stat types 2 and 3, the project's area of type 2 supplies the extra exclusion value. If
    // that area or the selected area fails to load, the result is 0.
    if (!areaProjectVoid.LoadSingleFromType(2, areaSected.ixProject)) {
        return nRet;
    }
    ixAreaProjectVoid = areaProjectVoid.ixArea;
    if (nStatType == 2) {
    cmd = __Global.__Current.GetCmd("SELECT COUNT(ixBug) " + 
        "  FROM Bug " +
        " WHERE nStatType <> ? " + 
        "   AND ixOriginalPrediction = ? "   
        + "   AND ixArea <> ? "
        +  "   AND ixArea <> ? ", "IIII");
            
    // Parameter 4 differs by branch, so it is set here; parameters 1 to 3 are shared and set after
    // the branches.
    cmd.SetParam(4, ixAreaProjectVoid);
    } else {
        if (nStatType == 3) {
        cmd = __Global.__Current.GetCmd("SELECT COUNT(ixBug) "
        + "  FROM Bug "
        + " WHERE nStatType<> ? "
        +  "   AND ixOriginalPrediction <> ? "
        +  "   AND ixArea = ? "
        + "   AND ixOriginalPrediction <> ? ", "IIII");
        cmd.SetParam(4, ixAreaProjectVoid);
        } else {
            if (nStatType == 1) {
            cmd = __Global.__Current.GetCmd("SELECT COUNT(ixBug) "
            + "  FROM Bug "
            + " WHERE nStatType <> ? "
            + "   AND ixOriginalPrediction = ? "
            + "   AND ixArea = ? ", "III");
            }
        }
    }
    // Parameter 1 is 0, so every query counts only rows whose nStatType is not 0. Parameters 2 and
    // 3 both receive ixArea, filling the two area placeholders in each query.
    cmd.SetParam(1, 0);
    cmd.SetParam(2, ixArea);
    cmd.SetParam(3, ixArea);
    rs = cmd.Execute();
    nCountT = 0;
    if (!rs.EOF) {
    nCountT = Conversion.CLng(rs[0].Value);
    }
    __Global.__Current.CloseRS(ref rs);
    nRet = nCountT;
return nRet;
}
internal RecordSet ListTopClues(int ixArea) {
string sTop = "";
string sLimit = "";
CCmd cmd = null;
RecordSet rs = null;
rs = null;
    if (!Information.IsNumeric(ixArea)) {
        return rs;
    }
    // MySQL puts the row cap at the end as LIMIT, while other engines put it after SELECT as TOP.
    if (__Global.__Current.g_fMySQL) {
    sLimit = " LIMIT 10 ";
    } else {
    sTop = " TOP 10 ";
    }
  // Only tokens seen more than 9 times with more good than bad counts are kept, ranked by
  // (cGood+1)/(cBad+1); for example, cGood 12 and cBad 3 rank by 13 over 4.
  string SqlStatement =  "SELECT " + sTop + " sToken "
    + "  FROM SorterToken "
    +  "  LEFT JOIN TokenAssociation "
    +  "    ON SorterToken.ixToken = TokenAssociation.ixToken "
    +  " WHERE ixArea = ? "
    +  "   AND (cGood+cBad) > 9 "
    +  "   AND cGood > cBad "
    +  " ORDER BY ((cGood+1) / (cBad+1)) DESC" + sLimit;
    cmd = __Global.__Current.GetCmd(SqlStatement, "I");
    
    cmd.SetParam(1, ixArea);
    rs = cmd.Execute();
return rs;
}
}

}
