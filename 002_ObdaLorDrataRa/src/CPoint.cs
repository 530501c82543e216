/*
 * Holds one sample point as a public x and y double for the regression.
 */
using System.Web;
using Wasabi;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa {
	class CPoint
	{
		public double x;
		public double y;
		
		internal CPoint(double xInit, double yInit) {
			x = (double)xInit;
			y = (double)yInit;
		}
		
	}
}
