/*
 * Builds XML graph descriptions as strings for a charting client: a per-person timeline of
 * simulated finish and delay dates, a burn-down of hours remaining, and a scatter plot of
 * estimated against actual hours with a regression line, plus Xml helpers for CDATA and element
 * markup. Each graph's XMLGraph joins an x-axis, a y-axis, a data set and option fragments into
 * one <array><obj> document, mostly by string concatenation and helpers on __Global.__Current. In
 * the timeline graph, XMLData must run before the x-axis is built, because it finds the latest end
 * date through a ref parameter. A running interval number n ties each group of points to its
 * display style.
 */
#pragma warning disable RS0016

namespace ObdaLor.DrataRa.EBS
{
    using ObdaLor.Core;
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using Wasabi;
    using Wasabi.Runtime;
    using Strings = Wasabi.Runtime.Strings;

    /// <summary>
    /// Holds the report whose timelines are drawn and the fix-for treated as current, which decides
    /// bar colors and tooltip wording.
    /// </summary>
    internal sealed class CUserTimelineGraph
    {
        /// <summary>
        /// Resolved once from the cache in the constructor; later compared by ixFixFor and
        /// ixProject against each simulation's fix-for.
        /// </summary>
        private CFixFor fixforCurrent;
        /// <summary>
        /// Source of the timelines (rgtimeline) and of the warning set passed to every person
        /// label, so labels and point y values come out alike.
        /// </summary>
        private CUserTimelineReport timelineReport;

        public CUserTimelineGraph(CUserTimelineReport timelineReport, int ixFixForCurrent)
        {
            this.timelineReport = timelineReport;
            this.fixforCurrent = __Global.__Current.GetCachedFixFor(ixFixForCurrent);
        }

        /// <summary>
        /// Filters the timelines down to those the viewer may see, then builds data, axes and
        /// options from that same filtered array so rows and points match.
        /// </summary>
        internal string XMLGraph(int ixPersonViewing, ref int nPxHeight)
        {
            // One bar height drives several sizes: y-axis row spacing 29 + 14 = 43, crosshair
            // thickness 29 + 8 = 37, and snap distance 21 in Mouseover.
            int nBarHeight = 29;
            DateTime dtUpper = Information.vbInvalidDate;
            // Keeps a timeline when it has no project (ixProjectPercentTime 0) or when its project
            // is readable by the viewing person.
            CSimulationTimeline[] rgtimelineVisible = Arrays.FilterCSimulationTimeline(this.timelineReport.rgtimeline, new Lambda_XMLGraph_331().__Create(this, ixPersonViewing));
            // dtUpper goes in as vbInvalidDate and comes back as the latest end date among valid
            // simulations, which the x-axis needs as its bound.
            string sData = this.XMLData(this.fixforCurrent, nBarHeight, rgtimelineVisible, ixPersonViewing, ref dtUpper);
            string sXAxis = __Global.__Current.XMLShipDateXAxis(dtUpper, this.fixforCurrent.dt, null);
            // nPxHeight is passed by reference on to XMLPersonYAxis, so any height it sets reaches
            // this method's caller.
            string sYAxis = __Global.__Current.XMLPersonYAxis(this.Labels(rgtimelineVisible), ref nPxHeight, nBarHeight + 14, false);
            string sOptions = __Global.__Current.XMLShowAll(true) + __Global.__Current.XMLPadding(10, 10, 10, 10) + __Global.__Current.XMLBackground(0xffffff) + this.Mouseover(nBarHeight);
            return ("<array><obj>" + sXAxis + sYAxis + sData + sOptions + "</obj></array>");
        }

        /// <summary>
        /// Styles the hover behavior: a white tooltip, a gray horizontal band as thick as a bar
        /// plus 8, and a fully transparent vertical crosshair.
        /// </summary>
        internal string Mouseover(int nBarHeight)
        {
            // Snap distance is half a bar rounded plus 7; for a bar height of 29 that is (29 - 1)
            // / 2 = 14, plus 7 gives 21.
            return ("<obj name='oMouseover'><obj name='oTooltipStyle'>" + __Global.__Current.XMLBackground(0xffffff) + "</obj><obj name='oYCrosshairStyle'>" + __Global.__Current.XMLNumber("nThickness", nBarHeight + 8) + __Global.__Current.XMLNumber("nColor", 0xe9e9e9) + __Global.__Current.XMLBool("fDrawToEdge", true) + "</obj><obj name='oXCrosshairStyle'>" + __Global.__Current.XMLNumber("nAlpha", 0) + "</obj>" + __Global.__Current.XMLNumber("nSnapDistance", Conversion.CLng((double) (((double) (nBarHeight - 1)) / 2.0)) + 7) + __Global.__Current.XMLBool("fMovingLabel", false) + "</obj>");
        }

        /// <summary>
        /// Builds one y-axis label per visible timeline from its person and project, in the same
        /// form the data points use for their y value.
        /// </summary>
        internal CGraphLabel[] Labels(CSimulationTimeline[] rgtimelineVisible)
        {
            ArrayList list = new ArrayList();
            foreach (CSimulationTimeline timeline in rgtimelineVisible)
            {
                list.Add(__Global.__Current.PersonGraphLabel(timeline.ixPerson, timeline.ixProjectPercentTime, this.timelineReport.setwarning));
            }
            // Sort then Reverse yields descending order by whatever comparison CGraphLabel
            // defines; ArrayList.Sort needs the labels to be comparable.
            list.Sort();
            list.Reverse();
            return Arrays.ArrayFromICollectionCGraphLabel(list);
        }

        /// <summary>
        /// Walks every valid simulation of every visible timeline, appending points to listpt and
        /// one display style per non-empty point group to listDisplay.
        /// </summary>
        internal string XMLData(CFixFor fixforCurrent, int nBarHeight, CSimulationTimeline[] rgtimelineVisible, int ixPersonViewing, ref DateTime dtUpper)
        {
            ArrayList listDisplay = new ArrayList();
            ArrayList listpt = new ArrayList();
            // Counts interval groups; it is only incremented after a group actually received
            // points, so display entries and points share dense indices from 0.
            int nInterval = 0;
            foreach (CSimulationTimeline timeline in rgtimelineVisible)
            {
                foreach (CSimulation simulation in (IEnumerable) timeline.rgsim)
                {
                    // Invalid simulations add neither points nor a date bound.
                    if (simulation.fValid)
                    {
                        DateTime[] dtArray = simulation.rgdtEndSorted;
                        // The last element of the sorted end dates is taken as that simulation's
                        // latest; dtUpper keeps the largest seen, starting from the first valid
                        // one.
                        if ((dtUpper == Information.vbInvalidDate) || (dtUpper < dtArray[Information.UBound(dtArray, null)]))
                        {
                            dtUpper = dtArray[Information.UBound(dtArray, null)];
                        }
                        // Delay points for a simulation come first and take the current interval;
                        // their display has no tooltip because each point carries its own.
                        if (this.AddDelayPointsForSim(listpt, simulation.rgdelaySorted, simulation.ixPerson, simulation.ixProjectPercentTime, nInterval, ixPersonViewing))
                        {
                            listDisplay.Add(this.XMLMultiIntervalDisplay(nInterval, 0xd7191c, 0xee9c9d, null));
                            nInterval++;
                        }
                        // End-date points get the next interval, colored and titled by the
                        // simulation's fix-for relative to the current one.
                        if (this.AddEndPointsForSim(listpt, dtArray, simulation.ixPerson, simulation.ixProjectPercentTime, nInterval))
                        {
                            listDisplay.Add(this.XMLMultiIntervalFixForDisplay(nInterval, __Global.__Current.GetCachedFixFor(simulation.ixFixFor), fixforCurrent, ixPersonViewing));
                            nInterval++;
                        }
                    }
                }
            }
            // The no-interval tooltip shows the percent-probability and work-completed captions in
            // gray for stretches not covered by any interval.
            return ("<obj name='rgDataSet'><obj name='" + __Global.__Current.FB_RELEASE_DATE + "'><str name='sType'><![CDATA[multi-interval]]></str><obj name='oData'>" + __Global.__Current.XMLNumber("nBarHeight", nBarHeight) + this.XMLNoIntervalDisplay(0xcccccc, __Global.__Current.FB_PERCENT_PROBABILITY + ": " + __Global.__Current.FB_WORK_COMPLETED) + "<array name='rgIntervalDisplay'>" + Strings.Join(listDisplay, "") + "</array><array name='rgptData'>" + Strings.Join(listpt, "") + "</array></obj></obj></obj>");
        }

        /// <summary>
        /// Adds sampled delay points for one simulation, tagged with nInterval, and returns true
        /// only if at least one was added so the caller can skip empty groups.
        /// </summary>
        internal bool AddDelayPointsForSim(ArrayList listpt, CDelay[] rgdelay, int ixPerson, int ixProject, int nInterval, int ixPersonViewing)
        {
            bool fAdded = false;
            CGraphFormat[] rgFormat = null;
            // The y value is the same person/project label used on the axis, so each point lands
            // on its person's row; rgFormat is only filled by the call.
            string sPersonY = __Global.__Current.PersonProjectPercentLabel(ixPerson, ixProject, this.timelineReport.setwarning, ref rgFormat);
            fAdded = false;
            int nUpper = Information.UBound(rgdelay, null);
            // Samples every seventh entry: with 100 delays (UBound 99) it visits indices 0, 7, 14,
            // ... 98, fifteen in all.
            for (int index = 0; index <= nUpper; index += 7)
            {
                CDelay delay = rgdelay[index];
                if (delay.nReason != DelayReason.NoDelay)
                {
                    DateTime dt = delay.dt;
                    // z is the sample's position within the sorted array as a fraction of the last
                    // index; index 14 of 0..99 gives 14 / 99, about 0.14.
                    double dblZ = ((double) index) / Conversion.CDbl(Information.UBound(rgdelay, null));
                    string sTooltip = __Global.__Current.FB_PERCENT_PROBABILITY + ": ";
                    CFixFor cachedFixFor = __Global.__Current.GetCachedFixFor(delay.ixFixForDelaying);
                    // Names the delaying fix-for only if the viewer may read it; otherwise a
                    // generic another-milestone caption is used.
                    string sFixFor = cachedFixFor.IsReadableByPerson(ixPersonViewing) ? cachedFixFor.sFixFor : __Global.__Current.FB_ANOTHER_MILESTONE;
                    // Only hard start dates and strict dependencies get extra text; any other
                    // non-zero reason leaves the tooltip as just the probability prefix.
                    switch (delay.nReason)
                    {
                        case DelayReason.HardStartDate:
                            sTooltip = sTooltip + __Global.__Current.Swap1(__Global.__Current.FB_WAITING_FOR_START_DATE, sFixFor);
                            break;

                        case DelayReason.StrictDependency:
                            sTooltip = sTooltip + __Global.__Current.Swap1(__Global.__Current.FB_WAITING_FOR_COMPLETION, sFixFor);
                            break;
                    }
                    listpt.Add(this.XMLMultiIntervalPoint(nInterval, dt, sPersonY, dblZ, sTooltip));
                    fAdded = true;
                }
            }
            return fAdded;
        }

        /// <summary>
        /// Same sampling as the delay method, but over end dates, without per-point tooltips, and
        /// skipping entries equal to vbInvalidDate.
        /// </summary>
        internal bool AddEndPointsForSim(ArrayList listpt, DateTime[] rgdtEnd, int ixPerson, int ixProject, int nInterval)
        {
            bool fAdded = false;
            CGraphFormat[] rgFormat = null;
            string sPersonY = __Global.__Current.PersonProjectPercentLabel(ixPerson, ixProject, this.timelineReport.setwarning, ref rgFormat);
            fAdded = false;
            int nUpper = Information.UBound(rgdtEnd, null);
            for (int index = 0; index <= nUpper; index += 7)
            {
                if (rgdtEnd[index] != Information.vbInvalidDate)
                {
                    DateTime dtX = rgdtEnd[index];
                    double dblZ = ((double) index) / Conversion.CDbl(Information.UBound(rgdtEnd, null));
                    listpt.Add(this.XMLMultiIntervalPoint(nInterval, dtX, sPersonY, dblZ, null));
                    fAdded = true;
                }
            }
            return fAdded;
        }

        /// <summary>
        /// Three wordings: unreadable fix-for gives the unavailable caption; same project names
        /// just the fix-for; another project names the fix-for and its project.
        /// </summary>
        internal string XMLMultiIntervalTooltip(CFixFor fixfor, CFixFor fixforCurrent, int ixPersonViewing)
        {
            string str = fixfor.IsReadableByPerson(ixPersonViewing) ? ((fixfor.ixProject != fixforCurrent.ixProject) ? __Global.__Current.Swap2(__Global.__Current.FB_WORKING_ON_FIXFOR_PROJECT, fixfor.sFixFor, __Global.__Current.GetProjectName(fixfor.ixProject)) : __Global.__Current.Swap1(__Global.__Current.FB_WORKING_ON_FIXFOR, fixfor.sFixFor)) : __Global.__Current.FB_UNAVAILABLE;
            return (__Global.__Current.FB_PERCENT_PROBABILITY + ": " + str);
        }

        /// <summary>
        /// Picks a fixed color pair by three cases checked in order: the current fix-for itself,
        /// another fix-for of the same project, or one from a different project.
        /// </summary>
        internal string XMLMultiIntervalFixForDisplay(int nInterval, CFixFor fixfor, CFixFor fixforCurrent, int ixPersonViewing)
        {
            int nColor = 0;
            int nColorAlt = 0;
            if (fixfor.ixFixFor == fixforCurrent.ixFixFor)
            {
                nColor = 0x2c7bb6;
                nColorAlt = 0xa4c6e0;
            }
            else if (fixfor.ixProject == fixforCurrent.ixProject)
            {
                nColor = 0xabd7e7;
                nColorAlt = 0xdbeff6;
            }
            else
            {
                nColor = 0xfdae61;
                nColorAlt = 0xffdcbb;
            }
            return this.XMLMultiIntervalDisplay(nInterval, nColor, nColorAlt, this.XMLMultiIntervalTooltip(fixfor, fixforCurrent, ixPersonViewing));
        }

        /// <summary>
        /// Emits one interval style entry keyed by n; the sTooltip element is omitted entirely when
        /// no tooltip is given.
        /// </summary>
        internal string XMLMultiIntervalDisplay(int nInterval, int nColor, int nColorAlt, [Optional] string sTooltip)
        {
            return ("<obj><num name='n'>" + nInterval + "</num><num name='nColor'>" + nColor + "</num><num name='nColorAlt'>" + nColorAlt + "</num>" + ((sTooltip != null) ? ("<str name='sTooltip'>" + __Global.__Current.XMLCData(sTooltip) + "</str>") : "") + "</obj>");
        }

        /// <summary>
        /// Style and text for regions that fall between intervals, emitted once per data set.
        /// </summary>
        internal string XMLNoIntervalDisplay(int nColor, string sTooltip)
        {
            return ("<obj name='oTooltipNoInterval'>" + __Global.__Current.XMLNumber("nColor", nColor) + __Global.__Current.XMLString("sTooltip", sTooltip) + "</obj>");
        }

        /// <summary>
        /// x is the date as milliseconds since the epoch via CTZmsSinceEpochFromUTC; y is a
        /// category label in CDATA; n links the point to its interval style.
        /// </summary>
        internal string XMLMultiIntervalPoint(int nInterval, DateTime dtX, string sPersonY, double dblZ, [Optional] string sTooltip)
        {
            return ("<obj><num name='x'>" + Conversion.CStr(__Global.__Current.CTZmsSinceEpochFromUTC(dtX)) + "</num><str name='y'>" + __Global.__Current.XMLCData(sPersonY) + "</str><num name='z'>" + __Global.__Current.EscapeForSerialization(dblZ) + "</num><num name='n'>" + nInterval + "</num>" + ((sTooltip != null) ? ("<str name='sTooltip'>" + __Global.__Current.XMLCData(sTooltip) + "</str>") : "") + "</obj>");
        }

        /// <summary>
        /// Captures the graph and the viewer so the filter predicate can be passed as a delegate;
        /// __Create must run before the returned function is called.
        /// </summary>
        internal sealed class Lambda_XMLGraph_331
        {
            private CUserTimelineGraph __this;
            private int ixPersonViewing;

            internal Wasabi.Runtime.Functional.Function<CSimulationTimeline, bool> __Create(CUserTimelineGraph __this, int ixPersonViewing)
            {
                this.__this = __this;
                this.ixPersonViewing = ixPersonViewing;
                return new Wasabi.Runtime.Functional.Function<CSimulationTimeline, bool>(this.__Run);
            }

            private bool __Run(CSimulationTimeline t)
            {
                // The check on ixProjectPercentTime comes first, so the project lookup only
                // happens for non-zero indices.
                return ((t.ixProjectPercentTime == 0) || __Global.__Current.GetCachedProject(t.ixProjectPercentTime).IsReadableByPerson(this.ixPersonViewing));
            }
        }
    }
}

namespace ObdaLor.DrataRa.EBS
{
    using System;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using Wasabi.Runtime;

    /// <summary>
    /// Turns a dictionary of named point series into a burn-down graph with a date x-axis and an
    /// hours-remaining y-axis.
    /// </summary>
    internal sealed class CBurnDownGraph
    {
        internal string XMLGraph(WasabiDictionary<CPoint[]> dictPts, DateTime dtOfficial)
        {
            string sXAxis = __Global.__Current.XMLCalcDateXAxis(dictPts, dtOfficial, "");
            string sYAxis = this.XMLYAxis(dictPts);
            // XMLLine is handed in as a callback, so XMLConfidenceHistoryData decides which series
            // are drawn and with which styles; the two numbers are fixed colors passed along.
            string sData = __Global.__Current.XMLConfidenceHistoryData(dictPts, new Wasabi.Runtime.Functional.Function<CPoint[], string, string, CDisplayStyle, CDisplayStyle, CDisplayStyle, string>(this.XMLLine), null, 0xfc9432, 0xf9b16d);
            string sOptions = __Global.__Current.XMLShowAll(true) + __Global.__Current.XMLLockAspectRatio(true) + __Global.__Current.XMLPadding(10, 10, 10, 10) + __Global.__Current.XMLNormalMouseover();
            return ("<array><obj>" + sXAxis + sYAxis + sData + sOptions + "</obj></array>");
        }

        /// <summary>
        /// Converts one series into scatter-plot XML; null entries in rgPts produce no point
        /// element and stay null in the string array.
        /// </summary>
        internal string XMLLine(CPoint[] rgPts, string sName, string sDisplayType, CDisplayStyle oDropshadowStyle, CDisplayStyle oLineStyle, CDisplayStyle oPointStyle)
        {
            // Sized to UBound + 1, one slot per input point, so slot i matches rgPts[i].
            string[] rgsPoints = new string[1 + Information.UBound(rgPts, null)];
            int nLower = Information.LBound(rgPts, null);
            int nUpper = Information.UBound(rgPts, null);
            for (int i = nLower; i <= nUpper; i++)
            {
                CPoint point = rgPts[i];
                if (point != null)
                {
                    // Invariant culture keeps '.' as the decimal separator whatever the server
                    // locale, so the client parses numbers the same way.
                    rgsPoints[i] = "<obj><num name='x'>" + Convert.ToString(point.x, CultureInfo.InvariantCulture) + "</num><num name='y'>" + Convert.ToString(point.y, CultureInfo.InvariantCulture) + "</num></obj>";
                }
            }
            string sPoints = Strings.Join(rgsPoints, "");
            return ("<obj name='" + sName + "'><bool name='fHideXAxisTooltip' val='true'/>" + __Global.__Current.XMLScatterPlotData(sPoints, sDisplayType, oDropshadowStyle, oLineStyle, oPointStyle) + "</obj>");
        }

        /// <summary>
        /// Starts both bounds at 0, widens them to cover all series values, then pads them by 0.05
        /// before building the axis.
        /// </summary>
        internal string XMLYAxis(WasabiDictionary<CPoint[]> dictPts)
        {
            double dblLowerBound = Conversion.CDbl(0);
            double dblUpperBound = Conversion.CDbl(0);
            __Global.__Current.StretchYValBounds(dictPts, ref dblLowerBound, ref dblUpperBound);
            __Global.__Current.PadBounds(ref dblLowerBound, ref dblUpperBound, new double?(0.05), new bool?(true));
            // If the upper bound is still 0 after padding, the axis falls back to -0.02 to 0.5 so
            // it still has a non-zero span.
            if (dblUpperBound == 0.0)
            {
                dblUpperBound = 0.5;
                dblLowerBound = -0.02;
            }
            return ("<obj name='oYAxis'>" + __Global.__Current.XMLNumericAxis(dblLowerBound, dblUpperBound, __Global.__Current.FB_HOURS_REMAINING, __Global.__Current.FB_GRAPH_HOURS_REMAINING_JPEG, 2, true, __Global.__Current.FB_GRAPH_HOURS_REMAINING_JPEG_WIDTH, __Global.__Current.FB_GRAPH_HOURS_REMAINING_JPEG_HEIGHT, null) + "</obj>");
        }
    }
}

namespace ObdaLor.DrataRa.EBS
{
    using ObdaLor.Core;
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using Wasabi;
    using Wasabi.Runtime;
    using Strings = Wasabi.Runtime.Strings;

    /// <summary>
    /// Plots each historical case as estimated hours (x) against actual elapsed hours (y), with a
    /// fitted regression line clipped to the plot area.
    /// </summary>
    internal sealed class CEstimateImprovementGraph
    {
        internal string XMLGraph(CHistoricalEstimate[] rghe)
        {
            double dblLowerBound = Conversion.CDbl(0);
            // -1 marks "no value yet", so the first case always sets each maximum.
            double dblEstUpperBound = Conversion.CDbl(-1);
            double dblElapsedLowerBound = Conversion.CDbl(0);
            double dblUpperBound = Conversion.CDbl(-1);
            foreach (CHistoricalEstimate he in rghe)
            {
                if ((dblEstUpperBound == -1.0) || (he.hrsEst > dblEstUpperBound))
                {
                    dblEstUpperBound = he.hrsEst;
                }
                if ((dblUpperBound == -1.0) || (he.hrsElapsed > dblUpperBound))
                {
                    dblUpperBound = he.hrsElapsed;
                }
            }
            // A maximum of exactly 0 becomes 2 so the axis has some length.
            if (dblEstUpperBound == 0.0)
            {
                dblEstUpperBound = Conversion.CDbl(2);
            }
            if (dblUpperBound == 0.0)
            {
                dblUpperBound = Conversion.CDbl(2);
            }
            // Both maxima are raised to the larger one so the two axes share a range; with a
            // locked aspect ratio, equal estimate and actual lie on the diagonal.
            if (dblEstUpperBound > dblUpperBound)
            {
                dblUpperBound = dblEstUpperBound;
            }
            if (dblUpperBound > dblEstUpperBound)
            {
                dblEstUpperBound = dblUpperBound;
            }
            // Adds 10% headroom: maxima of 8 and 12 become 12 and 12, then 13.2 each.
            dblEstUpperBound += dblEstUpperBound / 10.0;
            dblUpperBound += dblUpperBound / 10.0;
            string sXAxis = this.XMLXAxis(dblLowerBound, dblEstUpperBound);
            string sYAxis = this.XMLYAxis(dblElapsedLowerBound, dblUpperBound);
            string sData = this.XMLData(rghe, dblLowerBound, dblEstUpperBound, dblElapsedLowerBound, dblUpperBound);
            string sOptions = __Global.__Current.XMLShowAll(true) + __Global.__Current.XMLLockAspectRatio(true) + __Global.__Current.XMLPadding(10, 10, 10, 10) + __Global.__Current.XMLNormalMouseover();
            return ("<array><obj>" + sXAxis + sYAxis + sData + sOptions + "</obj></array>");
        }

        internal string XMLXAxis(double nLower, double nUpper)
        {
            string sTitle = __Global.__Current.FB_ESTIMATED_HOURS;
            string tooltip = __Global.__Current.FB_ESTIMATED_HOURS;
            int? nDecimals = null;
            bool? fOption = null;
            bool? fOptionLast = new bool?(false);
            return ("<obj name='oXAxis'>" + __Global.__Current.XMLNumericAxis(nLower, nUpper, sTitle, tooltip, nDecimals, fOption, null, null, fOptionLast) + "</obj>");
        }

        internal string XMLYAxis(double nLower, double nUpper)
        {
            string sTitle = __Global.__Current.FB_ACTUAL_HOURS;
            return ("<obj name='oYAxis'>" + __Global.__Current.XMLNumericAxis(nLower, nUpper, sTitle, __Global.__Current.FB_GRAPH_ACTUAL_ESTIMATE_JPEG, 2, true, __Global.__Current.FB_GRAPH_ACTUAL_ESTIMATE_JPEG_WIDTH, __Global.__Current.FB_GRAPH_ACTUAL_ESTIMATE_JPEG_HEIGHT, null) + "</obj>");
        }

        internal string XMLData(CHistoricalEstimate[] rghe, double nXLower, double nXUpper, double nYLower, double nYUpper)
        {
            return ("<obj name='rgDataSet'>" + this.XMLScatterPlot(rghe) + this.XMLRegLine(rghe, nXLower, nXUpper, nYLower, nYUpper) + "</obj>");
        }

        /// <summary>
        /// Fits a line to the cases and returns a two-point line series, or an empty string when
        /// the fit is not valid so XMLData appends nothing.
        /// </summary>
        internal string XMLRegLine(CHistoricalEstimate[] rghe, double nXLower, double nXUpper, double nYLower, double nYUpper)
        {
            CRegressionLine line = new CRegressionLine();
            line.Calculate(__Global.__Current.MapHistEstToPoint(rghe), null);
            string sXML = "";
            if (line.fValid)
            {
                double dblSlope = line.dblB;
                double dblIntercept = line.dblA;
                double dblX1 = nXLower;
                double dblY1 = dblIntercept + (dblSlope * dblX1);
                // Clips the left end to the y range by solving x = (y - a) / b; with a = 1, b = 2
                // and x from 0, y1 = 1 stays inside a 0 to 13.2 range.
                if (dblY1 < nYLower)
                {
                    dblY1 = nYLower;
                    dblX1 = (dblY1 - dblIntercept) / dblSlope;
                }
                else if (dblY1 > nYUpper)
                {
                    dblY1 = nYUpper;
                    dblX1 = (dblY1 - dblIntercept) / dblSlope;
                }
                double dblX2 = nXUpper;
                double dblY2 = dblIntercept + (dblSlope * dblX2);
                // Clips the right end the same way: x2 = 11 gives y2 = 23, above 13.2, so y2
                // becomes 13.2 and x2 = (13.2 - 1) / 2 = 6.1.
                if (dblY2 > nYUpper)
                {
                    dblY2 = nYUpper;
                    dblX2 = (dblY2 - dblIntercept) / dblSlope;
                }
                else if (dblY2 < nYLower)
                {
                    dblY2 = nYLower;
                    dblX2 = (dblY2 - dblIntercept) / dblSlope;
                }
                // dblR is rounded to four places and shown on both endpoints under the R-squared
                // caption.
                double dblRSquared = Wasabi.Runtime.Math.Round(line.dblR, 4);
                string sFirstPoint = sXML + "<obj><num name='x'>" + __Global.__Current.EscapeForSerialization(dblX1) + "</num><num name='y'>" + __Global.__Current.EscapeForSerialization(dblY1) + "</num><str name='sTooltip'>" + __Global.__Current.XMLCData(__Global.__Current.FB_R_SQUARED + ": " + dblRSquared) + "</str></obj><obj><num name='x'>" + __Global.__Current.EscapeForSerialization(dblX2) + "</num><num name='y'>" + __Global.__Current.EscapeForSerialization(dblY2);
                sXML = sFirstPoint + "</num><str name='sTooltip'>" + __Global.__Current.XMLCData(__Global.__Current.FB_R_SQUARED + ": " + dblRSquared) + "</str></obj>";
                string sDisplay = "line";
                CDisplayStyle oLineStyle = new CDisplayStyle {
                    nSize = 2,
                    nColor = 0x83b1d4,
                    nAlpha = 100
                };
                CDisplayStyle oPointStyle = new CDisplayStyle {
                    fVisible = false
                };
                // The series hides both axis tooltips and uses a two-pixel line style, while its
                // point style is set invisible.
                sXML = "<obj name='" + __Global.__Current.FB_REGRESSION_LINE + "'><bool name='fHideXAxisTooltip' val='true'/><bool name='fHideYAxisTooltip' val='true'/>" + __Global.__Current.XMLScatterPlotData(sXML, sDisplay, oPointStyle, oLineStyle, null) + "</obj>";
            }
            return sXML;
        }

        /// <summary>
        /// One scatter point per case: tooltip shows the case number and sHref links to default.asp
        /// with the case number as query string.
        /// </summary>
        internal string HistEstToScatter(CHistoricalEstimate he)
        {
            return ("<obj><num name='x'>" + __Global.__Current.EscapeForSerialization(he.hrsEst) + "</num><num name='y'>" + __Global.__Current.EscapeForSerialization(he.hrsElapsed) + "</num><str name='sTooltip'>" + __Global.__Current.XMLCData(__Global.__Current.FB_CASE + ": " + he.ixBug) + "</str><str name='sHref'>" + __Global.__Current.XMLCData("default.asp?" + he.ixBug) + "</str></obj>");
        }

        internal string XMLScatterPlot(CHistoricalEstimate[] rghe)
        {
            // Maps every historical estimate to a point element through HistEstToScatter and joins
            // them with no separator.
            string sPoints = Strings.Join(Arrays.MapCHistoricalEstimateToString(rghe, new Lambda_XMLScatterPlot_332().__Create(this)), "");
            string sDisplay = "point";
            CDisplayStyle oDropshadowStyle = new CDisplayStyle {
                sType = "diamond",
                nSize = 8,
                nColor = 0x2c7bb6,
                nAlpha = 100,
                oBorderStyle = null
            };
            CDisplayStyle oLineStyle = new CDisplayStyle {
                fVisible = false
            };
            // The visible diamond style is passed in the last style position and the hidden style
            // third, so only markers are drawn and no connecting line.
            return ("<obj name='" + __Global.__Current.FB_GRAPH_ESTIMATE_TITLE + "'>" + __Global.__Current.XMLScatterPlotData(sPoints, sDisplay, oLineStyle, null, oDropshadowStyle) + "</obj>");
        }

        internal sealed class Lambda_XMLScatterPlot_332
        {
            private CEstimateImprovementGraph __this;

            internal Wasabi.Runtime.Functional.Function<CHistoricalEstimate, string> __Create(CEstimateImprovementGraph __this)
            {
                this.__this = __this;
                return new Wasabi.Runtime.Functional.Function<CHistoricalEstimate, string>(this.__Run);
            }

            private string __Run(CHistoricalEstimate he)
            {
                return this.__this.HistEstToScatter(he);
            }
        }
    }
}

namespace ObdaLor.Core
{
    using System;
    using System.Runtime.InteropServices;
    using Wasabi;
    using Wasabi.Runtime;

    /// <summary>
    /// Static helpers only; the private constructor stops instances from being created.
    /// </summary>
    public sealed class Xml
    {
        private Xml()
        {
        }

        /// <summary>
        /// Splits every "]]&gt;" so the text cannot close the section early: "a]]&gt;b" becomes
        /// &lt;![CDATA[a]]]]&gt;&lt;![CDATA[&gt;b]]&gt;, which reads back as "a]]&gt;b". The result
        /// also passes through SafeForXML.
        /// </summary>
        public static string CData(string s)
        {
            return ("<![CDATA[" + ObdaLor.DrataRa.__Global.__Current.SafeForXML(Wasabi.Runtime.Strings.Replace(s, "]]>", "]]]]><![CDATA[>", null, null, null)) + "]]>");
        }

        public static string CDataElement(string sName, string sValue)
        {
            return Element(sName, CData(sValue));
        }

        /// <summary>
        /// Same escaping as CData but without the surrounding markers, for callers that write
        /// &lt;![CDATA[ and ]]&gt; themselves.
        /// </summary>
        public static string CDataEncode(string s)
        {
            return ObdaLor.DrataRa.__Global.__Current.SafeForXML(Wasabi.Runtime.Strings.Replace(s, "]]>", "]]]]><![CDATA[>", null, null, null));
        }

        /// <summary>
        /// Neither name nor value is escaped here, so values must already be encoded, for example
        /// by CData as CDataElement does.
        /// </summary>
        public static string Element(string sName, string sValue)
        {
            object[] args = new object[] { sName, sValue };
            return Wasabi.Runtime.Strings.FormatString("<{0}>{1}</{0}>", args);
        }

        /// <summary>
        /// Returns null for an empty message, so callers that concatenate the result add nothing in
        /// that case.
        /// </summary>
        internal static string Error(string sError)
        {
            string str = null;
            if (Wasabi.Runtime.Strings.Len(sError) > 0)
            {
                str = "<sError>" + CData(sError) + "</sError>";
            }
            return str;
        }

        /// <summary>
        /// Same empty-message rule as Error; both the id and the message are CDATA-wrapped inside
        /// an Error element.
        /// </summary>
        internal static string ErrorSpecific(string sError, string sID)
        {
            string str = null;
            if (Wasabi.Runtime.Strings.Len(sError) > 0)
            {
                object[] args = new object[] { CData(sID), CData(sError) };
                str = Wasabi.Runtime.Strings.FormatString("<Error><sId>{0}</sId><sError>{1}</sError></Error>", args);
            }
            return str;
        }

        /// <summary>
        /// Opening and closing tags are built separately, so callers must pair ElementStart and
        /// ElementStop with the same name around nested content.
        /// </summary>
        internal static string ElementStart(string sName)
        {
            return ("<" + sName + ">");
        }

        internal static string ElementStop(string sName)
        {
            return ("</" + sName + ">");
        }
    }
}
