/*
 * Serves attach.asp, an HTML page whose script works on parent.document, so it only functions
 * inside another page. It loads the language given by the lang parameter, includes the Misc and
 * Attach script packages, and emits script that builds a MultiSelector over the parent's
 * files_list and File1 elements. FB_ATTACH_FILE and FB_ATTACH_ANOTHER are written into that script
 * so the parent's attachText label changes when no file is left or another file is added.
 */
using Wasabi.Runtime;


namespace ObdaLor.DrataRa
{
partial class __Global : GlobalBase
{
    [WebEntryPointAttribute("attach.asp")]
        internal void StartAttach()
        {
            string sLang = null;

            Response.Expires = 5256000;
            Response.ContentType = "text/html;charset=utf-8";

            sLang = Request["lang"];
            LoadLanguageExplicit(sLang, sLang);

            Response.Write("<html>\r\n" +
"		<body topmargin=\"0\" leftmargin=\"0\" rightmargin=\"0\" bottommargin=\"0\" scroll=\"no\">\r\n" +
"			");
            JSPackageTag("Misc");

            JSPackageTag("Attach");

            // initMSel builds the selector only once and returns early if the parent lacks
            // files_list or File1. resetMSel clears it, so the next click rebuilds it against the
            // parent's current elements.
            Response.Write("\r\n" +
"			<script language=\"javascript\">\r\n" +
"				var mSel;\r\n" +
"				function initMSel()\r\n" +
"				{\r\n" +
"					if (mSel) return;\r\n" +
"					// Make sure we have the necessary elements in the parent document\r\n" +
"					if (!parent.document || !parent.document.getElementById('files_list') || !parent.document.getElementById('File1')) return; \r\n" +
"					mSel = new MultiSelector(parent.document, parent.document.getElementById('files_list'));\r\n" +
"					mSel.fxOnNoFiles = function() { parent.document.getElementById('attachText').innerHTML = \"");
            // Written raw into a double-quoted JavaScript string, so this text must not contain an
            // unescaped double quote or the emitted script breaks.
            Response.Write(FB_ATTACH_FILE);
            Response.Write("\"; };\r\n" +
"					mSel.fxOnAddFile = function() { parent.document.getElementById('attachText').innerHTML = \"");
            Response.Write(FB_ATTACH_ANOTHER);
            Response.Write("\";\r\n" +
"									parent.document.getElementById('idAttachFile').focus(); };\r\n" +
"					mSel.fxAfterShowInput = function() { parent.document.getElementById('fIEFileBrowse').value = 0; };\r\n" +
"					mSel.addElement( parent.document.getElementById('File1') );\r\n" +
"				}\r\n" +
"				function resetMSel()\r\n" +
"				{\r\n" +
"					mSel = null;\r\n" +
"				}\r\n" +
"			</script>\r\n" +
"			<a href=\"javascript:void 0;\" id=\"clickMSel\" onclick=\"initMSel(); mSel.attachAnother(this); return false;\"> </a>\r\n" +
"		</body>\r\n" +
"	</html>");
        }
    internal void attach_was()
    {
    }
}
}
