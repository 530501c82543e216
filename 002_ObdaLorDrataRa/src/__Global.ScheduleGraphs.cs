/*
 * Builds the XML data, axis fragments and HTML warning blocks behind the ship-date, burn-down,
 * per-user and estimate-improvement graphs. The URL* methods gather report data (a CShipDate
 * history, ship-date and per-user reports, historical estimates) and pass it to an EBS graph
 * class, returning its XMLGraph string, or "" when there is nothing to plot. GetDictPastPoints
 * turns a ship-date history into thinned Low/Mid/High/Official point series, which StretchBounds
 * and PadBounds use to size axes. Warnings reach the output two ways: as coloured text in axis
 * labels through PersonProjectPercentLabel, and as HTML written by DecoratedWarnings and
 * GraphErrors and captured into strings with Response.PictureOf.
 */
namespace ObdaLor.DrataRa {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using Wasabi.Runtime;
    using Wasabi.Runtime.Functional;

    internal partial class __Global : Wasabi.Runtime.GlobalBase {
        /// <summary>
        /// Divisor for thinning the past-point history in GetDictPastPoints: one step of thinning
        /// is added per 50 points, so long histories shrink to roughly 50 older points plus the
        /// newest ten.
        /// </summary>
        public const double PCT_MID = 50;
        /// <summary>
        /// Default light colour for the 5% and 95% lines in XMLConfidenceHistoryData when the
        /// caller passes no nColorLight.
        /// </summary>
        public const int GRAPH_COLOR_LIGHT = 8630740;
        /// <summary>
        /// Text fields used below as line names, label suffixes and message formats;
        /// FB_NO_TIME_ALLOCATED takes the person in {0} and the project in {1}, and the other
        /// NO_TIME/DISTANT formats take only the person.
        /// </summary>
        public string FB_5_PERCENT_CONFIDENCE;
        public string FB_50_PERCENT_CONFIDENCE;
        public string FB_95_PERCENT_CONFIDENCE;
        public string FB_CALCULATED_ON;
        public string FB_CLICK_TO_SEE_ESTIMATE;
        public string FB_CSS_TIMESHEET_EDIT_EM;
        public string FB_DISTANT_FUTURE;
        public string FB_GRAPH_EST_HISTORY_MAY_BE_SKEWED;
        public string FB_GRAPH_NOTE_MOSTLY_ZEROS;
        public string FB_GRAPH_NOTE_WONT_FINISH;
        public string FB_GRAPH_THESE_USERS_WILL_NEVER_FINISH;
        public string FB_GRAPH_THIS_USER_WILL_NEVER_FINISH;
        public string FB_NO_TIME_ALLOCATED;
        public string FB_NO_TIME_ALLOCATED_TO_GLOBAL;
        public string FB_NO_TIME_WORKING;
        public string FB_OFFICIAL_DATE;
        public string FB_SHIP_DATE;

        /// <summary>
        /// Walks the ship-date history of one fix-for and priority, then appends sdNow as the
        /// newest point. Each step reads three values (and an official value when fxGetOfficial is
        /// given) through the getter functions, so the same method serves ship-date and burn-down
        /// graphs. The result always has "Low", "Mid" and "High" arrays of equal length, plus
        /// "Official" only when fxGetOfficial was passed. Older points are thinned so the arrays
        /// stay short.
        /// </summary>
        internal WasabiDictionary<CPoint[]> GetDictPastPoints(int ixFixFor, int ixPriority, CShipDate sdNow, Function<CShipDate, double> fxGetLow, Function<CShipDate, double> fxGetMid, Function<CShipDate, double> fxGetHigh, [System.Runtime.InteropServices.Optional] Function<CShipDate, double> fxGetOfficial, [System.Runtime.InteropServices.Optional] System.Nullable<bool> fCheckNonZeroBurnDown) {
            // Adds one point per series for sd and returns the running "burn-down has started"
            // flag, which the caller feeds back into the next call so that once a point is kept
            // every later point is kept too.
            Function<CShipDate, System.Collections.ArrayList, System.Collections.ArrayList, System.Collections.ArrayList, System.Collections.ArrayList, bool, bool> fxStash = (CShipDate sd, System.Collections.ArrayList rgLow, System.Collections.ArrayList rgMid, System.Collections.ArrayList rgHigh, System.Collections.ArrayList rgOfficial, bool fNonZeroBurnDown) => {
                bool result;
                double nLow = 0;
                double nMid = 0;
                double nHigh = 0;
                double nOfficial = 0;
                {
                    nLow = fxGetLow(sd);
                    nMid = fxGetMid(sd);
                    nHigh = fxGetHigh(sd);
                    if (null != fxGetOfficial) {
                        nOfficial = fxGetOfficial(sd);
                    }
                    else {
                        nOfficial = System.Convert.ToDouble(null);
                    }
                    // A point is kept when the zero check is off, when an earlier point was
                    // already kept, when nMid is NaN (NaN never equals itself), or when nMid
                    // exceeds 0.0001. With the check on, this drops only the leading run of points
                    // whose middle value is zero or near zero; a zero after the first non-zero
                    // point is still kept.
                    if (false == fCheckNonZeroBurnDown || fNonZeroBurnDown || nMid != nMid || nMid > 0.0001) {
                        fNonZeroBurnDown = true;
                        rgLow.Add(new CPoint(sd.dt, nLow));
                        rgMid.Add(new CPoint(sd.dt, nMid));
                        rgHigh.Add(new CPoint(sd.dt, nHigh));
                        if (null != fxGetOfficial) {
                            rgOfficial.Add(new CPoint(sd.dt, nOfficial));
                        }
                    }
                    // Returning true here switches the zero check off for all later history
                    // points.
                    result = fNonZeroBurnDown;
                }
                return result;
            }
            ;

            if (null == fxGetOfficial) {
                fxGetOfficial = null;
            }
            // fxStash reads fCheckNonZeroBurnDown through the closure when it runs, not when it is
            // created, so this default set after the lambda still applies to every call.
            if (!fCheckNonZeroBurnDown.HasValue) {
                fCheckNonZeroBurnDown = false;
            }
            {
                CShipDate sd;
                System.Collections.ArrayList rgLow;
                System.Collections.ArrayList rgMid;
                System.Collections.ArrayList rgHigh;
                System.Collections.ArrayList rgOfficial;
                int cSteps;
                int iStepMod;
                int iStep;
                int cItem;
                int iLastGood;
                int iStepDirection;
                bool fNonZeroBurnDown;

                fNonZeroBurnDown = false;

                sd = new CShipDate();
                sd.ListForFixFor(ixFixFor, ixPriority);
                rgLow = new System.Collections.ArrayList();
                rgMid = new System.Collections.ArrayList();
                rgHigh = new System.Collections.ArrayList();
                rgOfficial = new System.Collections.ArrayList();
                // Each history point is stashed in the order MoveNext returns them, and the flag
                // carries forward between points.
                while (sd.MoveNext()) {
                    fNonZeroBurnDown = fxStash(sd, rgLow, rgMid, rgHigh, rgOfficial, fNonZeroBurnDown);
                }
                // Passing true forces the current snapshot into the series even when every history
                // point was skipped as near zero, so the arrays always end with the "now" point.
                fxStash(sdNow, rgLow, rgMid, rgHigh, rgOfficial, true);
                cItem = rgLow.Count;
                // cItem / PCT_MID divides by a double, then Conversion.Int truncates. Example: 120
                // points gives 1 + Int(2.4) = 3, so only every third older index survives; with
                // fewer than 50 points iStepMod is 1 and nothing is removed. Since iStepMod is at
                // least 1, the test below always passes.
                iStepMod = 1 + Conversion.Int(cItem / PCT_MID);
                if (iStepMod > 0) {
                    // Walks from the last index down to 0. Going backwards means RemoveAt only
                    // shifts entries that have already been visited, so each index still refers to
                    // the original position when it is tested.
                    for (iStep = rgLow.Count - 1, iLastGood = 0, iStepDirection = -1, cSteps = iStep; iStep > iLastGood - 1 && -1 == iStepDirection || (iStep < iLastGood && -1 != iStepDirection); iStep += iStepDirection) {
                        // The newest ten points (index >= cItem - 10) are always kept; older ones
                        // survive only at indices divisible by iStepMod. For 120 points with
                        // iStepMod 3, indices 0, 3, …, 108 (37 points) plus 110–119 remain, 47 in
                        // all. The same index is removed from every series so they stay aligned.
                        if (iStep < cItem - 10 && 0 != iStep % iStepMod) {
                            rgLow.RemoveAt(iStep);
                            rgMid.RemoveAt(iStep);
                            rgHigh.RemoveAt(iStep);
                            if (null != fxGetOfficial) {
                                rgOfficial.RemoveAt(iStep);
                            }
                        }
                    }
                }
                {
                    // These key names are what XMLConfidenceHistoryData and the graph classes look
                    // up, so renaming one breaks those lookups.
                    var dictResult = new WasabiDictionary<CPoint[]>();
                    dictResult["Low"] = ObdaLor.Core.Arrays.ArrayFromICollectionCPoint(rgLow);
                    dictResult["Mid"] = ObdaLor.Core.Arrays.ArrayFromICollectionCPoint(rgMid);
                    dictResult["High"] = ObdaLor.Core.Arrays.ArrayFromICollectionCPoint(rgHigh);
                    if (null != fxGetOfficial) {
                        dictResult["Official"] = ObdaLor.Core.Arrays.ArrayFromICollectionCPoint(rgOfficial);
                    }
                    return dictResult;
                }
            }
        }

        /// <summary>
        /// Widens the range in place by a fraction of its width, 7% unless dblPad is given.
        /// Example: 100..200 has width 100 and becomes 93..207, or 100..207 with fPadUpperOnly. The
        /// width is taken before either end moves, so both ends use the same amount.
        /// </summary>
        internal void PadBounds(ref double nLower, ref double nUpper, [System.Runtime.InteropServices.Optional] System.Nullable<double> dblPad, [System.Runtime.InteropServices.Optional] System.Nullable<bool> fPadUpperOnly) {
            double dblWin = 0;
            if (!dblPad.HasValue) {
                dblPad = 0.07D;
            }
            if (!fPadUpperOnly.HasValue) {
                fPadUpperOnly = false;
            }
            dblWin = nUpper - nLower;
            nUpper = nUpper + dblWin * dblPad.Value;
            if (!fPadUpperOnly.Value) {
                nLower = nLower - dblWin * dblPad.Value;
            }
        }

        /// <summary>
        /// Widens the bounds to cover the x values of every point in every series.
        /// </summary>
        internal void StretchXValBounds(WasabiDictionary<CPoint[]> dictPts, ref double nLowerOut, ref double nUpperOut) {
            StretchBounds(dictPts, ref nLowerOut, ref nUpperOut, ((CPoint pt) => {
                return pt.x;
            }
            ));
        }

        /// <summary>
        /// Same as StretchXValBounds, but over the y values.
        /// </summary>
        internal void StretchYValBounds(WasabiDictionary<CPoint[]> dictPts, ref double nLowerOut, ref double nUpperOut) {
            StretchBounds(dictPts, ref nLowerOut, ref nUpperOut, ((CPoint pt) => {
                return pt.y;
            }
            ));
        }

        /// <summary>
        /// Visits each point array in the dictionary and folds every non-null point's value, taken
        /// through fxGetVal, into the in/out bounds with dblMin and dblMax. The caller seeds the
        /// bounds. XMLCalcDateXAxis seeds them either with MaxValue/MinValue, so the first point
        /// sets both ends, or with an existing date that the range must include.
        /// </summary>
        internal void StretchBounds(WasabiDictionary<CPoint[]> dictPts, ref double nLowerOut, ref double nUpperOut, Function<CPoint, double> fxGetVal) {
            CPoint[] ptsTemp;
            System.Collections.IEnumerator enumPointSets;
            CPoint pt;
            System.Collections.IEnumerator enumPoints;
            double nValue = 0;
            enumPointSets = dictPts.Items().GetEnumerator();
            while (enumPointSets.MoveNext()) {
                ptsTemp = (CPoint[])enumPointSets.Current;
                enumPoints = ptsTemp.GetEnumerator();
                while (enumPoints.MoveNext()) {
                    pt = (CPoint)enumPoints.Current;
                    if (null != pt) {
                        nValue = fxGetVal(pt);
                        nLowerOut = dblMin(nValue, nLowerOut);
                        nUpperOut = dblMax(nValue, nUpperOut);
                    }
                }
            }
        }

        /// <summary>
        /// Emits an rgDataSet object holding the 50%, 5%, 95% and optional official lines, in that
        /// order, each rendered by fxLine. The dictionary must contain "Mid", "Low" and "High". The
        /// three style objects are shared and changed between the fxLine calls. The mid line gets
        /// the dark colour and larger sizes (4 and 5), then low and high share the light colour at
        /// sizes 2 and 4. Any reordering of these steps changes which style each line gets.
        /// </summary>
        internal string XMLConfidenceHistoryData(WasabiDictionary<CPoint[]> dictPts, Function<CPoint[], string, string, CDisplayStyle, CDisplayStyle, CDisplayStyle, string> fxLine, [System.Runtime.InteropServices.Optional] string sXMLOfficial, [System.Runtime.InteropServices.Optional] System.Nullable<int> nColorDark, [System.Runtime.InteropServices.Optional] System.Nullable<int> nColorLight) {
            string sType;
            CDisplayStyle styleNoLine;
            CDisplayStyle styleDotType;
            CDisplayStyle styleOthers;
            string sMidLine;
            string sLowLine;
            string sHighLine;
            string sXMLIV;
            if (null == sXMLOfficial) {
                sXMLOfficial = "";
            }
            if (!nColorDark.HasValue) {
                nColorDark = 2915254;
            }
            if (!nColorLight.HasValue) {
                nColorLight = GRAPH_COLOR_LIGHT;
            }
            sType = "both";
            styleNoLine = new CDisplayStyle();
            styleNoLine.fVisible = false;
            styleOthers = new CDisplayStyle();
            styleOthers.nAlpha = 100;
            styleDotType = new CDisplayStyle();
            styleDotType.nAlpha = 100;
            styleDotType.nColor = 16777215;
            styleDotType.sType = "circle";
            styleDotType.oBorderStyle = new CDisplayStyle();
            styleDotType.oBorderStyle.nAlpha = 100;
            styleDotType.oBorderStyle.fVisible = true;
            styleOthers.nColor = nColorDark.Value;
            styleOthers.nSize = 4;
            styleDotType.oBorderStyle.nColor = nColorDark.Value;
            styleDotType.nSize = 5;
            sMidLine = fxLine(dictPts["Mid"], FB_50_PERCENT_CONFIDENCE, sType, styleNoLine, styleOthers, styleDotType);
            styleOthers.nColor = nColorLight.Value;
            styleOthers.nSize = 2;
            styleDotType.oBorderStyle.nColor = nColorLight.Value;
            styleDotType.nSize = 4;
            sLowLine = fxLine(dictPts["Low"], FB_5_PERCENT_CONFIDENCE, sType, styleNoLine, styleOthers, styleDotType);
            sHighLine = fxLine(dictPts["High"], FB_95_PERCENT_CONFIDENCE, sType, styleNoLine, styleOthers, styleDotType);
            // A caller-supplied sXMLOfficial takes precedence; the official line is built from the
            // points only when none was passed and the series exists.
            if ("" == sXMLOfficial && dictPts.Exists("Official")) {
                styleOthers.nColor = 11197866;
                styleOthers.nSize = 2;
                styleDotType.oBorderStyle.nColor = 11197866;
                styleDotType.nSize = 4;
                sXMLOfficial = fxLine(dictPts["Official"], FB_OFFICIAL_DATE, sType, styleNoLine, styleOthers, styleDotType);
            }
            sXMLIV = "<obj name='rgDataSet'>" + sMidLine + sLowLine + sHighLine + sXMLOfficial + "</obj>";
            return sXMLIV;
        }

        /// <summary>
        /// Wraps the text and colour ranges from PersonProjectPercentLabel into a graph label whose
        /// click target is the estimator page for that person.
        /// </summary>
        internal CGraphLabel PersonGraphLabel(int ixPerson, int ixProjectPercentTime, ObdaLor.DrataRa.EBS.CSetCWarning setwarning) {
            CGraphFormat[] rgformat = null;
            string sLabel;
            CGraphLabel label;
            sLabel = PersonProjectPercentLabel(ixPerson, ixProjectPercentTime, setwarning, ref rgformat);
            label = new CGraphLabel(sLabel, rgformat, FB_CLICK_TO_SEE_ESTIMATE, @"default.asp?pg=pgEstimator&ixPerson=" + ixPerson);
            return label;
        }

        /// <summary>
        /// Builds a person's axis label: their raw name, one warning note and, when a project is
        /// given, a second line with that project's percent of their time. rgformat receives the
        /// coloured character ranges, measured with Strings.Len as the label grows. Only warnings
        /// whose ixPerson matches are considered. A MostlyZeros warning sets fMostlyZero, and any
        /// other reason counts as "won't finish".
        /// </summary>
        internal string PersonProjectPercentLabel(int ixPerson, int ixProjectPercentTime, ObdaLor.DrataRa.EBS.CSetCWarning setwarning, ref CGraphFormat[] rgformat) {
            string sLabel;
            System.Collections.ArrayList rgformatTemp;
            bool fMostlyZero;
            bool fCantFinish;
            ObdaLor.DrataRa.EBS.CWarning warn;
            System.Collections.IEnumerator enumWarnings;
            string sWarn;
            CGraphFormat formatWarning;
            string sTemp;
            CGraphFormat formatForProject;
            string label;
            sLabel = GetPersonRawName(ixPerson);
            rgformatTemp = new System.Collections.ArrayList();
            fMostlyZero = false;
            fCantFinish = false;
            enumWarnings = setwarning.ToArray().GetEnumerator();
            while (enumWarnings.MoveNext()) {
                warn = (ObdaLor.DrataRa.EBS.CWarning)enumWarnings.Current;
                if (warn.ixPerson == ixPerson) {
                    if (warn.nReason == ObdaLor.DrataRa.EBS.WarningReason.MostlyZeros) {
                        fMostlyZero = true;
                    }
                    else {
                        fCantFinish = true;
                    }
                }
            }
            // "Won't finish" wins over "mostly zeros", so only one note is appended. Its colour
            // range starts at 0 and covers the name too. Example: a 3-character name and a
            // 10-character sWarn give a range of 0 to 13. The mostly-zeros note adds no format
            // entry.
            if (fCantFinish) {
                sWarn = " " + FB_GRAPH_NOTE_WONT_FINISH;
                formatWarning = new CGraphFormat(0, Strings.Len(sLabel) + Strings.Len(sWarn));
                formatWarning.nColor = 14096668;
                rgformatTemp.Add(formatWarning);
                sLabel = sLabel + sWarn;
            }
            else if (fMostlyZero) {
                sLabel = sLabel + " " + FB_GRAPH_NOTE_MOSTLY_ZEROS;
            }
            // The project line starts with a line feed. Its format range begins at the current
            // label length, so it covers only the appended text. Example: a 13-character label
            // followed by a 12-character sTemp gives 13 to 25.
            if (ixProjectPercentTime > 0) {
                sTemp = Strings.FormatString("{0}{1} ({2}%)", Strings.vbLf, GetCachedProject(ixProjectPercentTime).sProject, GetWorkingScheduleFor(ixPerson).ProjectPercentTime(ixProjectPercentTime));
                formatForProject = new CGraphFormat(Strings.Len(sLabel), Strings.Len(sLabel) + Strings.Len(sTemp));
                formatForProject.nColor = 6710886;
                rgformatTemp.Add(formatForProject);
                sLabel = sLabel + sTemp;
            }
            rgformat = ObdaLor.Core.Arrays.ArrayFromICollectionCGraphFormat(rgformatTemp);
            label = sLabel;
            return label;
        }

        /// <summary>
        /// Mouse-over settings for a graph: a tooltip offset 10 below the pointer, both crosshairs
        /// hidden by alpha 0, and a label that does not follow the cursor.
        /// </summary>
        internal string XMLNormalMouseover() {
            string result;
            result = "<obj name='oMouseover'><obj name='oTooltipStyle'>" + XMLBackground(16777215) + XMLNumber("nXOffset", 0) + XMLNumber("nYOffset", 10) + "</obj><obj name='oYCrosshairStyle'>" + XMLNumber("nAlpha", 0) + "</obj><obj name='oXCrosshairStyle'>" + XMLNumber("nAlpha", 0) + "</obj>" + XMLBool("fMovingLabel", false) + "</obj>";
            return result;
        }

        /// <summary>
        /// The x axis runs from now to dtUpper, with dtUpper falling back to now when it is
        /// invalid. An official date still in the future pushes the upper end out to include it and
        /// is drawn as an extra line. A past official date is reset to invalid, which makes
        /// XMLAxisLine emit nothing. Only the upper end is padded, so the axis starts exactly at
        /// now.
        /// </summary>
        internal string XMLShipDateXAxis(System.DateTime dtUpper, System.DateTime dtOfficial, [System.Runtime.InteropServices.Optional] System.Nullable<bool> fShowTitle) {
            System.DateTime dtUtcNow;
            double nLower = 0;
            double nUpper = 0;
            string sXML;
            if (!fShowTitle.HasValue) {
                fShowTitle = true;
            }
            dtUtcNow = Dates.UTCNow();
            if (dtUpper == Information.vbInvalidDate) {
                dtUpper = dtUtcNow;
            }
            if (dtOfficial < dtUtcNow) {
                dtOfficial = Information.vbInvalidDate;
            }
            else {
                dtUpper = DateMax(dtUpper, dtOfficial);
            }
            nLower = CTZmsSinceEpochFromUTC(dtUtcNow);
            nUpper = CTZmsSinceEpochFromUTC(dtUpper);
            PadBounds(ref nLower, ref nUpper, fPadUpperOnly : true);
            // fShowTitle controls only the title text; the axis label FB_SHIP_DATE is passed
            // either way.
            sXML = "<obj name='oXAxis'>" + XMLDateAxis(nLower, nUpper, FB_SHIP_DATE, fShowTitle.Value ? (FB_SHIP_DATE + ":") : "") + XMLString("sLabelAlign", "left") + XMLAxisLine(dtOfficial) + "</obj>";
            return sXML;
        }

        /// <summary>
        /// nPxHeight is raised, never lowered, to 50 pixels per label plus 50. Example: 4 labels
        /// (UBound 3) need 50 * 4 + 50 = 250, so a passed height of 200 becomes 250. Gridlines are
        /// hidden by giving them alpha 0, and nMinLabelSize is written only when it is positive.
        /// </summary>
        internal string XMLPersonYAxis(CGraphLabel[] rglabel, ref int nPxHeight, [System.Runtime.InteropServices.Optional] System.Nullable<int> nMinSize, [System.Runtime.InteropServices.Optional] System.Nullable<bool> fShowGridline) {
            int nPxPerItem;
            int nPxFudge;
            string sTitle;
            string sDesc;
            string sXML;
            if (!nMinSize.HasValue) {
                nMinSize = 0;
            }
            if (!fShowGridline.HasValue) {
                fShowGridline = true;
            }
            nPxPerItem = 50;
            nPxFudge = 50;
            sTitle = FB_USER;
            sDesc = "";
            nPxHeight = Wasabi.Runtime.Math.Max(nPxHeight, nPxPerItem * (Information.UBound(rglabel) + 1) + nPxFudge);
            sXML = "<obj name='oYAxis'>" + XMLLabelAxis(rglabel, sTitle, sDesc, false) + XMLString("sLabelAlign", "left") + (!fShowGridline.Value ? ("<obj name='oGridStyle'>" + XMLNumber("nAlpha", 0) + "</obj>") : "") + (nMinSize.Value > 0 ? XMLNumber("nMinLabelSize", nMinSize.Value) : "") + "</obj>";
            return sXML;
        }

        /// <summary>
        /// Wraps the official-date line in an rgExtraLine array, or returns "" for an invalid date
        /// so the axis gets no extra line.
        /// </summary>
        internal string XMLAxisLine(System.DateTime dtOfficial) {
            string sXML;
            if (dtOfficial == Information.vbInvalidDate) {
                sXML = "";
            }
            else
                sXML = "<array name='rgExtraLine'><obj>" + XMLOfficialDateLine(dtOfficial) + "</obj></array>";
            return sXML;
        }

        /// <summary>
        /// Labels the line with the official text followed by the date converted by CTZFromUTC and
        /// written in long date form ("D") in the current UI culture. ixLabelStart is the length of
        /// the prefix plus its space, so the bold text format starts at the date. The line position
        /// "val" is the milliseconds-since-epoch value as a string.
        /// </summary>
        internal string XMLOfficialDateLine(System.DateTime dtOfficial) {
            string sLabel;
            int ixLabelStart;
            System.DateTime dtOff;
            System.Globalization.CultureInfo culture;
            string sXML;
            if (dtOfficial == Information.vbInvalidDate) {
                sXML = "";
            }
            else {
                sLabel = FB_OFFICIAL_DATE + " ";
                ixLabelStart = Strings.Len(sLabel);
                dtOff = CTZFromUTC(dtOfficial);
                culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                sLabel = sLabel + dtOff.ToString("D", culture);
                sXML = XMLString("val", Conversion.CStr(CTZmsSinceEpochFromUTC(dtOfficial))) + XMLBool("fShowLabel", true) + XMLString("sLabel", sLabel) + "<array name='oTextFormat'><obj>" + XMLNumber("ixStart", ixLabelStart) + XMLBool("fBold", true) + "</obj></array><obj name='oLineFormat'>" + XMLNumber("nColor", 11197866) + XMLNumber("nThickness", 2) + "</obj><obj name='oPointFormat'>" + XMLNumber("nColor", 11197866) + XMLNumber("nAlpha", 100) + XMLNumber("nSize", 6) + "</obj>";
            }
            return sXML;
        }

        [Wasabi.Runtime.PictureAttribute()]
        internal void DecoratedWarnings(ObdaLor.DrataRa.EBS.CWarning[] rgwarning) {
            bool fMostlyZeros;
            ObdaLor.DrataRa.EBS.CWarning warn;
            System.Collections.IEnumerator enumWarnings;
            string sPic;
            if (!(Information.LBound(rgwarning) > Information.UBound(rgwarning))) {
                fMostlyZeros = false;
                enumWarnings = rgwarning.GetEnumerator();
                while (enumWarnings.MoveNext()) {
                    warn = (ObdaLor.DrataRa.EBS.CWarning)enumWarnings.Current;
                    if (warn.nReason == ObdaLor.DrataRa.EBS.WarningReason.MostlyZeros) {
                        fMostlyZeros = true;
                    }
                }
                Response.Write("\r\n\t\t<table>\r\n\t\t");
                if (fMostlyZeros) {
                    Response.Write("\r\n\t\t\t<tr>\r\n\t\t\t\t<td valign=\"top\">");
                    Response.Write(FB_GRAPH_NOTE_MOSTLY_ZEROS);
                    Response.Write("</td>\r\n\t\t\t\t<td>");
                    Response.Write(FB_GRAPH_EST_HISTORY_MAY_BE_SKEWED);
                    Response.Write("</td>\r\n\t\t\t</tr>\r\n\t\t");
                }
                Response.Write("\r\n\t\t");
                sPic = Response.PictureOf<ObdaLor.DrataRa.EBS.CWarning[], string>(GraphErrors, rgwarning, FB_GRAPH_THIS_USER_WILL_NEVER_FINISH);
                Response.Write("\r\n\t\t");
                if (!("" == sPic)) {
                    Response.Write("\r\n\t\t\t<tr>\r\n\t\t\t\t<td valign=\"top\"><span class=\"graphError\">");
                    Response.Write(UnicodeClean(FB_GRAPH_NOTE_WONT_FINISH));
                    Response.Write("</span></td>\r\n\t\t\t\t<td>\r\n\t\t\t\t\t");
                    GraphErrors(rgwarning, FB_GRAPH_THIS_USER_WILL_NEVER_FINISH);
                    Response.Write("\r\n\t\t\t\t</td>\r\n\t\t\t</tr>\r\n\t\t");
                }
                Response.Write("\r\n\t\t");
            }
        }

        [Wasabi.Runtime.PictureAttribute()]
        internal void GraphErrors(ObdaLor.DrataRa.EBS.CWarning[] rgwarning, string sErr) {
            System.Collections.ArrayList rgsErr;
            ObdaLor.DrataRa.EBS.CWarning warn;
            System.Collections.IEnumerator enumWarnings;
            rgsErr = new System.Collections.ArrayList();
            enumWarnings = rgwarning.GetEnumerator();
            while (enumWarnings.MoveNext()) {
                warn = (ObdaLor.DrataRa.EBS.CWarning)enumWarnings.Current;
                switch (warn.nReason) {
                    case ObdaLor.DrataRa.EBS.WarningReason.NoTimeAllocated: {
                            if (warn.ixProject > 0) {
                                rgsErr.Add(Strings.FormatString(FB_NO_TIME_ALLOCATED, GetPersonName(warn.ixPerson), GetCachedProject(warn.ixProject).sProject));
                            }
                            else {
                                rgsErr.Add(Strings.FormatString(FB_NO_TIME_ALLOCATED_TO_GLOBAL, GetPersonName(warn.ixPerson)));
                            }
                        }

                        break;
                    case ObdaLor.DrataRa.EBS.WarningReason.NoWorkingTime: {
                            rgsErr.Add(Strings.FormatString(FB_NO_TIME_WORKING, GetPersonName(warn.ixPerson)));
                        }

                        break;
                    case ObdaLor.DrataRa.EBS.WarningReason.DistantFuture: {
                            rgsErr.Add(Strings.FormatString(FB_DISTANT_FUTURE, GetPersonName(warn.ixPerson)));
                        }

                        break;
                }
            }
            if (rgsErr.Count > 0) {
                Response.Write("\r\n\t\t<span class=\"graphError\"><b>");
                Response.Write(sErr);
                Response.Write("</b>\r\n\t\t<div class=\"graphError\" style=\"margin-left:20px\">\r\n\t\t\t<span class=\"graphError\">");
                Response.Write(Strings.Join(rgsErr.ToArray(typeof (System.String)), "<br />"));
                Response.Write("</span>\r\n\t\t</div>\r\n\t\t");
            }
        }

        /// <summary>
        /// Writes the flash object for the person's estimate-improvement graph, using the XML from
        /// URLEstimateImprovementGraph as its URL argument.
        /// </summary>
        internal void EstimateImprovementGraph(int ixPerson, string sWidth, string sHeight) {
            string sURL;
            sURL = URLEstimateImprovementGraph(ixPerson);
            WriteFlash(GetFlashId(), sURL, sWidth, sHeight);
        }

        /// <summary>
        /// Builds a date x axis that spans every point in dictPts. When an official date is given,
        /// the bounds are seeded with it so the range also covers that date, and XMLAxisLine draws
        /// it. Without one, the bounds start at MaxValue/MinValue so the first point sets both
        /// ends. sTitle defaults to "Calc Date:".
        /// </summary>
        internal string XMLCalcDateXAxis(WasabiDictionary<CPoint[]> dictPts, [System.Runtime.InteropServices.Optional] System.Nullable<System.DateTime> dtOfficial, [System.Runtime.InteropServices.Optional] string sTitle) {
            double nLower = 0;
            double nUpper = 0;
            string sLabel;
            string sXML;
            if (!dtOfficial.HasValue) {
                dtOfficial = Information.vbInvalidDate;
            }
            if (null == sTitle) {
                sTitle = "Calc Date:";
            }
            if (dtOfficial.Value == Information.vbInvalidDate) {
                nLower = double.MaxValue;
                nUpper = double.MinValue;
            }
            else {
                nLower = CTZmsSinceEpochFromUTC(dtOfficial.Value);
                nUpper = nLower;
            }
            StretchXValBounds(dictPts, ref nLower, ref nUpper);
            PadBounds(ref nUpper, ref nLower);
            sLabel = FB_CALCULATED_ON;
            sXML = "<obj name='oXAxis'>" + XMLDateAxis(nLower, nUpper, sLabel, sTitle) + XMLAxisLine(dtOfficial.Value) + XMLString("sLabelAlign", "left") + "</obj>";
            return sXML;
        }

        /// <summary>
        /// Returns "" when the person has no historical estimates (UBound below 0); otherwise
        /// returns the estimate-improvement graph XML.
        /// </summary>
        internal string URLEstimateImprovementGraph(int ixPerson) {
            ObdaLor.DrataRa.EBS.CEstimator estimator;
            ObdaLor.DrataRa.EBS.CHistoricalEstimate[] rgHistoricalEst;
            ObdaLor.DrataRa.EBS.CEstimateImprovementGraph graph;
            string sURL;
            estimator = new ObdaLor.DrataRa.EBS.CEstimator(ixPerson);
            rgHistoricalEst = estimator.GetRgHistoricalEst();
            if (Information.UBound(rgHistoricalEst) < 0) {
                sURL = "";
            }
            else {
                graph = new ObdaLor.DrataRa.EBS.CEstimateImprovementGraph();
                sURL = graph.XMLGraph(rgHistoricalEst);
            }
            return sURL;
        }

        /// <summary>
        /// Plots the history of the low, middle and high ship dates, with the official date scaled
        /// by Dates.MS_TICKS. The zero check is left off, so every history point is eligible,
        /// subject to thinning. sdNow is a snapshot for the current time against the fix-for's
        /// date, and it becomes the newest point.
        /// </summary>
        internal string URLPastShipDatesGraph(int ixFixFor, int ixPriority) {
            Function<CShipDate, double> fxLow;
            Function<CShipDate, double> fxMid;
            Function<CShipDate, double> fxHigh;
            Function<CShipDate, double> fxOfficial;
            CShipDate sdNow;
            WasabiDictionary<CPoint[]> dictPts;
            ObdaLor.DrataRa.EBS.CPastShipDateGraph graph;
            string sURL;
            fxLow = (CShipDate sd) => {
                return sd.nShipDateLow;
            }
            ;
            fxMid = (CShipDate sd) => {
                return sd.nShipDateMid;
            }
            ;
            fxHigh = (CShipDate sd) => {
                return sd.nShipDateHigh;
            }
            ;
            fxOfficial = (CShipDate sd) => {
                return sd.dtTimeOfficial / Dates.MS_TICKS;
            }
            ;
            sdNow = new CShipDate(ixFixFor, ixPriority, Dates.UTCNow(), CFixFor.GetFixFor(ixFixFor).dt);
            dictPts = GetDictPastPoints(ixFixFor, ixPriority, sdNow, fxLow, fxMid, fxHigh, fxOfficial);
            if (null == (object)dictPts) {
                sURL = "";
            }
            else {
                graph = new ObdaLor.DrataRa.EBS.CPastShipDateGraph();
                sURL = graph.XMLGraph(dictPts);
            }
            return sURL;
        }

        /// <summary>
        /// Warning HTML is captured before anything else, so sHTMLWarning is set even when "" is
        /// returned. The loop creates the graph from the whole rgdt for the first date that differs
        /// from dtNow. If the list is empty or every date equals dtNow, the result is "".
        /// </summary>
        internal string URLShipDateGraph(int ixFixFor, int ixPriority, ref string sHTMLWarning) {
            System.DateTime dtNow;
            ObdaLor.DrataRa.EBS.CShipDateReport shipdate;
            CFixFor fixfor;
            System.DateTime dt;
            System.Collections.IEnumerator enumDates;
            ObdaLor.DrataRa.EBS.CShipDateGraph graph;
            string sURL;
            dtNow = Dates.UTCNow();
            shipdate = new ObdaLor.DrataRa.EBS.CShipDateReport(ixFixFor, ixPriority, dtNow);
            sHTMLWarning = Response.PictureOf<ObdaLor.DrataRa.EBS.CWarning[], string>(GraphErrors, shipdate.setwarning.ToArray(), FB_GRAPH_THESE_USERS_WILL_NEVER_FINISH);
            fixfor = new CFixFor();
            fixfor.Load(ixFixFor);
            enumDates = shipdate.rgdt.GetEnumerator();
            while (enumDates.MoveNext()) {
                dt = (System.DateTime)enumDates.Current;
                graph = new ObdaLor.DrataRa.EBS.CShipDateGraph();
                if (!(dt == dtNow)) {
                    sURL = graph.XMLGraph(shipdate.rgdt, fixfor.dt);
                    return sURL;
                }
            }
            sURL = "";
            return sURL;
        }

        /// <summary>
        /// When the report has no simulations, this returns "" and leaves sHTMLWarnings and
        /// nPxHeight untouched. Otherwise it captures the decorated warnings as HTML and lets the
        /// graph adjust nPxHeight.
        /// </summary>
        internal string URLUserShipDateGraph(int ixFixFor, int ixPriority, ref string sHTMLWarnings, ref int nPxHeight) {
            ObdaLor.DrataRa.EBS.CUserShipDateReport ush;
            ObdaLor.DrataRa.EBS.CUserShipDateGraph graph;
            string sURL;
            ush = new ObdaLor.DrataRa.EBS.CUserShipDateReport(ixFixFor, ixPriority, Dates.UTCNow());
            if (Information.UBound(ush.rgsim) < Information.LBound(ush.rgsim)) {
                sURL = "";
            }
            else {
                sHTMLWarnings = Response.PictureOf<ObdaLor.DrataRa.EBS.CWarning[]>(DecoratedWarnings, ush.setwarning.ToArray());
                graph = new ObdaLor.DrataRa.EBS.CUserShipDateGraph(ush, ixFixFor);
                sURL = graph.XMLGraph(ref nPxHeight);
            }
            return sURL;
        }

        /// <summary>
        /// Same flow as URLUserShipDateGraph, for timelines. ixPersonViewing is handed to the graph
        /// along with the height.
        /// </summary>
        internal string URLUserTimelineGraph(int ixFixFor, int ixPriority, ref string sHTMLWarnings, ref int nPxHeight, int ixPersonViewing) {
            ObdaLor.DrataRa.EBS.CUserTimelineReport rush;
            ObdaLor.DrataRa.EBS.CUserTimelineGraph graph;
            string sURL;
            rush = new ObdaLor.DrataRa.EBS.CUserTimelineReport(ixFixFor, ixPriority, Dates.UTCNow());
            if (Information.UBound(rush.rgtimeline) < Information.LBound(rush.rgtimeline)) {
                sURL = "";
            }
            else {
                sHTMLWarnings = Response.PictureOf<ObdaLor.DrataRa.EBS.CWarning[]>(DecoratedWarnings, rush.setwarning.ToArray());
                graph = new ObdaLor.DrataRa.EBS.CUserTimelineGraph(rush, ixFixFor);
                sURL = graph.XMLGraph(ixPersonViewing, ref nPxHeight);
            }
            return sURL;
        }

        /// <summary>
        /// Burn-down chart over the low, middle and high hrs* values of each ship-date snapshot.
        /// </summary>
        internal string URLBurnDownChart(int ixFixFor, int ixPriority) {
            string sURL;
            sURL = URLBurnDownChartBase(ixFixFor, ixPriority, (CShipDate sd) => {
                return sd.hrsLow;
            }, (CShipDate sd) => {
                return sd.hrsMid;
            }, (CShipDate sd) => {
                return sd.hrsHigh;
            }
            );
            return sURL;
        }

        /// <summary>
        /// Burn-down chart over the remaining-hours values (nHoursRemain*) of each snapshot, rather
        /// than the hrs* values used by URLBurnDownChart.
        /// </summary>
        internal string URLBurnDownThisChart(int ixFixFor, int ixPriority) {
            string sURL;
            sURL = URLBurnDownChartBase(ixFixFor, ixPriority, (CShipDate sd) => {
                return sd.nHoursRemainLow;
            }, (CShipDate sd) => {
                return sd.nHoursRemainMid;
            }, (CShipDate sd) => {
                return sd.nHoursRemainHigh;
            }
            );
            return sURL;
        }

        /// <summary>
        /// Shared body of both burn-down charts. No official series is passed, and the zero check
        /// is on, so history before the first point with a non-zero middle value is dropped. The
        /// current snapshot is still always appended. The fix-for's date is given to the graph
        /// along with the points.
        /// </summary>
        internal string URLBurnDownChartBase(int ixFixFor, int ixPriority, Function<CShipDate, double> fxGetLow, Function<CShipDate, double> fxGetMid, Function<CShipDate, double> fxGetHigh) {
            CShipDate sdNow;
            WasabiDictionary<CPoint[]> dictPts;
            ObdaLor.DrataRa.EBS.CBurnDownGraph graph;
            string sURL;
            sdNow = new CShipDate(ixFixFor, ixPriority, Dates.UTCNow(), CFixFor.GetFixFor(ixFixFor).dt);
            dictPts = GetDictPastPoints(ixFixFor, ixPriority, sdNow, fxGetLow, fxGetMid, fxGetHigh, null, true);
            graph = new ObdaLor.DrataRa.EBS.CBurnDownGraph();
            sURL = graph.XMLGraph(dictPts, GetCachedFixFor(ixFixFor).dt);
            return sURL;
        }

        internal void ebsXML_was() {
        }

        [Wasabi.Runtime.ExecuteAnywhereAttribute()]
        internal int TIMESHEET_EDIT_EM() {
            int nEm;
            nEm = Conversion.CLng(FB_CSS_TIMESHEET_EDIT_EM);
            return nEm;
        }
    }
}
