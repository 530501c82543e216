/*
 * Fits a least-squares line y = dblA + dblB*x to an array of CPoint samples and keeps the results
 * in public fields. Calculate makes one pass for the totals and means, a second for the centred
 * sums of squares and cross-products, and, when the data allow a fit, a third over the residuals
 * before computing the correlation. LoadDefault fills the same fields with fixed values instead,
 * and DebugString formats them as text.
 */
using System;
using System.Web;
using Wasabi;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa {
	class CRegressionLine
	{
		
		public double dblA;
		public double dblB;
		public double dblS;
		public double dblR;
		public double dblXBar;
		public double dblSSxx;
		public int cPoints;
		/// <summary>
		/// Becomes true only through LoadDefault or a successful fit in Calculate; no code here
		/// sets it back to false.
		/// </summary>
		public bool fValid;
		
		internal CRegressionLine() {
			dblA = Conversion.CDbl(0);
			dblB = Conversion.CDbl(0);
			dblS = Conversion.CDbl(0);
			dblR = Conversion.CDbl(0);
			dblXBar = Conversion.CDbl(0);
			dblSSxx = Conversion.CDbl(0);
			cPoints = 0;
			fValid = false;
		}
		
		public void LoadDefault() {
			dblA = Conversion.CDbl(0);
			dblB = 1.5;
			dblS = Conversion.CDbl(6);
			dblR = 0.4;
			dblXBar = Conversion.CDbl(5);
			dblSSxx = Conversion.CDbl(100);
			cPoints = 11;
			fValid = true;
		}
		
		public void Calculate(CPoint[] rgpt) {
			// Passing null turns debug output off, because the overload treats a null flag as
			// false.
			Calculate(rgpt, null);
		}
		/// <summary>
		/// cPoints and dblSSxx are reset here, so calling again on the same instance starts from
		/// fresh totals.
		/// </summary>
		public void Calculate(CPoint[] rgpt, Boolean? fDebugMode) {
			double dblYBar = 0;
			double dblSumY = 0;
			double dblSumX = 0;
			double dblSumXY = 0;
			double dblCurrSumYY = 0;
			double dblX = 0;
			double dblY = 0;
			double dblSumErrSq = 0;
			double dblYhat = 0;
			
			if (fDebugMode == null) fDebugMode = false;
			
			dblXBar = 0;
			dblYBar = 0;
			dblSumY = 0;
			dblSumX = 0;
			cPoints = 0;
			dblSSxx = 0;
			
			// Calc dblYBar, dblXBar and cPoints
			foreach (CPoint pt in rgpt) {
				dblSumX = dblSumX + (double)Conversion.CDbl(pt.x);
				dblSumY = dblSumY + (double)Conversion.CDbl(pt.y);
				cPoints = cPoints + 1;
			}
			
			// With an empty array both means stay 0, so the later test on dblYBar skips the fit.
			if (cPoints > 0) {
				dblXBar = (double)Conversion.CDbl(dblSumX)/cPoints;
				dblYBar = (double)Conversion.CDbl(dblSumY)/cPoints;
			}
			
			// Calc dblSSxy and dblSSyy
			dblSumXY = 0;
			dblCurrSumYY = 0;
			foreach (CPoint pt in rgpt) {
				dblX = (double)Conversion.CDbl(pt.x);
				dblY = (double)Conversion.CDbl(pt.y);
				dblSumXY = dblSumXY + ((double)dblX-dblXBar)*((double)dblY-(double)dblYBar);
				dblCurrSumYY = dblCurrSumYY + ((double)dblY-(double)dblYBar) * ((double)dblY-(double)dblYBar);
				dblSSxx = dblSSxx + ((double)dblX-dblXBar)*((double)dblX-dblXBar);
			}
			
			// Calc Slope and y-int
			if (cPoints > 2 && (double)dblYBar > 0 && (double)dblSSxx != 0 && (double)dblCurrSumYY != 0) {
				dblB = (double)dblSumXY/dblSSxx;
				dblA = (double)dblYBar - ((double)dblB*dblXBar);
				
				
				// Calculate average devation from regression line
				dblSumErrSq = 0;
				foreach (CPoint pt in rgpt) {
					dblYhat = (double)dblA + (double)((double)dblB*pt.x);
					dblSumErrSq = (double)dblSumErrSq + ((double)pt.y-(double)dblYhat)*((double)pt.y-(double)dblYhat);
				}
				// Residual spread is the square root of the squared-error sum over n-2 degrees of
				// freedom; the exact points above give 0.
				dblS = (double)Wasabi.Runtime.Math.Sqr((double)dblSumErrSq/(cPoints-2));
				
				// Calc correlation coefficient (r)
				dblR = (double)dblSumXY/(double)Wasabi.Runtime.Math.Sqr((double)dblSSxx*(double)dblCurrSumYY);
				
				fValid = true;
			}
			// Wraps the dump in pre tags and writes it straight into the current HTTP response, so
			// debug mode needs an active request context.
			if (fDebugMode.Value) HttpContext.Current.Response.Write("<pre>"+DebugString()+"</pre>");
		}
		
		/// <summary>
		/// Lists every field on its own vbCrLf-separated line and ends with a blank line.
		/// </summary>
		public string DebugString() {
			string strDebug = null;
			strDebug = "y = f(x) = dblA + dblB*x"+Strings.vbCrLf+
				"dblA (y-int)      : "+dblA+Strings.vbCrLf+
				"dblB (slope)      : "+dblB+Strings.vbCrLf+
				"dblS (std dev)    : "+dblS+Strings.vbCrLf+
				"dblR (corr coeff) : "+dblR+Strings.vbCrLf+
				"dblXBar (mean x)  : "+dblXBar+Strings.vbCrLf+
				"dblSSxx           : "+dblSSxx+Strings.vbCrLf+
				"cPoints           : "+cPoints+Strings.vbCrLf+
				"fValid            : "+fValid+Strings.vbCrLf+Strings.vbCrLf;
			return strDebug;
		}
		
		
		
	}
}
