using ObdaLor.DrataRa;

namespace ObdaLor.DrataRa
{
    internal partial class __Global : global::Wasabi.Runtime.GlobalBase
    {
        internal string TestCSSScrubber()
        {
            CCSSScrubber objSS = default(CCSSScrubber);
            string strSelector = default(string);
            string strInput = default(string);
            string strResult1 = default(string);
            string strResult1_Actual = default(string);
            string strInput2 = default(string);
            string strResult2 = default(string);
            string strResult2_Actual = default(string);
            string strInput3 = default(string);
            string strResultOK = default(string);
            string strResult3_Actual = default(string);
            string strInputDefaultWikiStyle = default(string);
            string strResultDefaultWikiStyle = default(string);
            string strResultDefaultWikiStyle_Actual = default(string);
            string strInputOldWikiStyle = default(string);
            string strResultOldWikiStyle = default(string);
            string strResultOldWikiStyle_Actual = default(string);
            string strInputAtRule = default(string);
            string strResultAtRule = default(string);
            string strResultAtRule_Actual = default(string);
            string TestCSSScrubberRet = default(string);
            TestCSSScrubberRet = Wasabi.Runtime.Conversion.CStr((object)false);
            objSS = new CCSSScrubber();
            strSelector = "#containerTest"; // the container id unique to each wiki
            // test PrependSelector simple
            strInput = @"
		.foo {background-color: black; color:blue;}
		bar, bar.foo {
			font-weight: bold;
		}
	";
            // input
            strResult1 = @"
		#containerTest .foo {background-color: black; color:blue;}
		#containerTest bar,#containerTest  bar.foo {
			font-weight: bold;
		}
	";
            // expected result
            strResult1_Actual = objSS.PrependSelector(strInput, strSelector); // actual result
            if (strResult1_Actual != strResult1)
            {
                return TestCSSScrubberRet;
            }
            // test PrependSelector with comments
            strInput2 = @"
		.foo {background-color: black; color:blue;}
		/* foo selector { foo styles } 
		bar select 
		*/
		bar, bar.foo {
			font-weight: bold;
		}
	";
            // input
            strResult2 = @"
		#containerTest .foo {background-color: black; color:blue;}
		/* foo selector { foo styles } 
		bar select 
		*/
		#containerTest bar,#containerTest  bar.foo {
			font-weight: bold;
		}
	";
            // expected result
            strResult2_Actual = objSS.PrependSelector(strInput2, strSelector); // actual result
            if (strResult2_Actual != strResult2)
            {
                return TestCSSScrubberRet;
            }
            strInput3 = @"
		div,b,strong,i,em,foo , bar{vertical-align:top}
		#id
		{
			url('');
		}
	";
            // input
            strResultOK = @"
		#containerTest div,#containerTest b,#containerTest strong,#containerTest i,#containerTest em,#containerTest foo ,#containerTest  bar{vertical-align:top}
		#containerTest #id
		{
			url('');
		}
	";
            // expected result
            strResult3_Actual = objSS.PrependSelector(strInput3, strSelector); // actual result
            if (strResult3_Actual != strResultOK)
            {
                return TestCSSScrubberRet;
            }
            // input: default wiki style
            strInputDefaultWikiStyle = @"
/* Customize the styles of an entire Wiki by editing this stylesheet. */


/* --------------------------------------------------------------------------------
    Browser Reset
    Resets predefined styles for all browsers
----------------------------------------------------------------------------------*/
/* http://developer.yahoo.com/yui/reset/ */
div,dl,dt,dd,ul,ol,li,h1,h2,h3,h4,h5,h6,pre,form,fieldset,input,textarea,p,blockquote,th,td {
    margin:0;
    padding:0;
}
table {
    border-collapse:collapse;
    border-spacing:0;
}
fieldset,img {
    border:0;
}
address,caption,cite,code,dfn,em,strong,th,var {
    font-style:normal;
    font-weight:normal;
}
ol,ul {
    list-style:none;
}
caption,th {
    text-align:left;
}
h1,h2,h3,h4,h5,h6 {
    font-size:100%;
    font-weight:normal;
}
q:before,q:after {
    content:'';
}
abbr,acronym { border:0;
}


/* --------------------------------------------------------------------------------
    Original Wiki Styles
----------------------------------------------------------------------------------*/
/* Font Families */
    span.Arial { font-family: Arial, Helvetica, sans-serif }
    span.Georgia { font-family: Georgia, Times New Roman, Times, serif }
    span.Courier { font-family: Courier, Courier New, monospace }
    span.Console { font-family: Lucida Console, Monaco, monospace }
    
    /*span.ArialBlack { font-family: Arial Black, Gadget, sans-serif }
    span.Helvetica { font-family: Helvetica, Arial, sans-serif }
    span.Comic { font-family: Comic Sans MS, cursive }
    span.Impact { font-family: Impact, Charcoal, sans-serif }
    span.Palatino { font-family: Palatino Linotyle, Book Antiqua, Palatino, serif }
    span.Tahoma { font-family: Tahoma, Geneva, sans-serif }
    span.Times { font-family: Times New Roman, Times, serif }
    span.Verdana { font-family: Verdana, Geneva, sans-serif }*/
    
/* Font Sizes */
    span.LudicruousHuge { font-size: 128px }
    span.OutrageouslyHuge { font-size: 64px }
    span.VeryBig { font-size: 26px }
    span.Big { font-size: 20px }
    span.Small { font-size: 12px }
    span.VerySmall { font-size: 10px }
    span.Microscopic { font-size: 6px }
    
/* Paragraph Styles */
    /* Example: p.ExtraPadding { padding: 25px; } */
    p.Quote {
        margin:1.5em 35px .5em 35px !important;
        padding:8px 25px 0 25px;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=22&sFileName=open_quote.gif) no-repeat 0 0;
    }
    p.QuoteSource {
        margin:.5em 35px 1.5em 35px !important;
        padding:0 25px 0 25px;
        font-style:italic;
        font-size:0.9em !important;
    }
    p.Code {
        margin:1.5em 10px;
        padding:1.5em;
        display:block;
        color:#fff;
        border:1px solid #999;
        background-color:#333;
    }
    
/* Heading Styles */
    /* Example: h1.HugeBlue { font-size:100px; color: blue; } */
    h2.blue_line {
        display:block;
        margin:0 0 20px 0 !important;
        padding:35px 0 5px 0 !important;
        border-bottom:3px solid #b2cbd9;
    }
    
/* Image Styles */
    img.FloatLeft { float: left; padding: 0 5px 0 0; }
    img.FloatRight { float: right; padding: 0 0 0 5px; }
    
/* Table Styles */
    table.TwoColLayout {
        width:99.5%;
        border-collapse:collapse;
        border-spacing:0;
    }
    table.TwoColLayout td {
        width:50%;
        vertical-align:top;
    }
    
    table.ContentGroup {
        width:99.5%;
        border-collapse:collapse;
        border-spacing:0;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=14&sFileName=content_bg.png) repeat-x 0 0;
    }
    table.ContentGroup td {
        width:auto;
        min-height:196px;
        padding-bottom:25px;
        vertical-align:top;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=14&sFileName=content_bg.png) repeat-x 0 0;
    }
    table.ContentGroup td.leftSide{
        padding:0;
        width:35px;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=13&sFileName=content_left.png) no-repeat 0 0;
    }
    table.ContentGroup td.rightSide{
        padding:0;
        width:35px;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=12&sFileName=content_right.png) no-repeat 100% 0;
    }    
    
    table.Basic { BORDER-COLLAPSE: collapse }
    table.Basic TR TD { border:1px solid black; }
    table.Basic TR TH { border:1px solid black; background-color: #B3EEEE; }
    
    table.LightBlue { BORDER-COLLAPSE: collapse; }

    table.LightBlue th {
        font: bold 12px Arial, Helvetica, Verdana, sans-serif;
        color: black;
        border: 1px solid black;
        background-color: #99C1E9;
        text-transform: uppercase;
        text-align: center;
        padding: 4px;
    }

    table.LightBlue td {
        color: black;
        border: 1px solid black;
        background-color: #D6E6F6;
        padding: 4px;
        text-align: left;
    }

    table.YellowHighlight { BORDER-COLLAPSE: collapse; }

    table.YellowHighlight th {
        font: bold 12px Arial, Helvetica, Verdana, sans-serif;
        color: black;
        border: 2px solid white;
        background-color: #E9FDD6;
        text-transform: uppercase;
        text-align: center;
        padding: 4px;
    }

    table.YellowHighlight td {
        color: black;
        border: 2px solid white;
        background-color: #FDFDD6;
        padding: 4px;
        text-align: left;
    }

    table.DarkBold { BORDER-COLLAPSE: collapse;    }

    table.DarkBold th {
        font: bold 14px Arial, Helvetica, Verdana, sans-serif;
        color: white;
        border: 1px solid black;
        background-color: black;
        text-transform: uppercase;
        text-align: center;
        padding: 4px;
    }

    table.DarkBold td {
        font-weight: bold;
        color: #9BADBA;
        border: 1px solid black;
        background-color: #053353;
        padding: 4px;
        text-align: left;
    }

    table td.Header { font-size: 20px; }
    table td.Highlight { background-color: yellow; }

    h1 { margin: 0; padding: 0; font-family: Verdana,Arial; color: rgb(66,97,132); }
    
/* Palette Colors */
    span.color10          { color:            rgb(255,255,255) }
    span.color10_highlight { background-color: rgb(255,255,255) }

    span.color11          { color:            rgb(0,0,0) }
    span.color11_highlight { background-color: rgb(0,0,0) }

    span.color12          { color:            rgb(250,243,232) }
    span.color12_highlight { background-color: rgb(250,243,232) }

    span.color13          { color:            rgb(31,73,125) }
    span.color13_highlight { background-color: rgb(31,73,125) }

    span.color14          { color:            rgb(92,131,180) }
    span.color14_highlight { background-color: rgb(92,131,180) }

    span.color15          { color:            rgb(192,80,77) }
    span.color15_highlight { background-color: rgb(192,80,77) }

    span.color16          { color:            rgb(157,187,97) }
    span.color16_highlight { background-color: rgb(157,187,97) }

    span.color17          { color:            rgb(128,102,160) }
    span.color17_highlight { background-color: rgb(128,102,160) }

    span.color18          { color:            rgb(75,172,198) }
    span.color18_highlight { background-color: rgb(75,172,198) }

    span.color19          { color:            rgb(245,157,86) }
    span.color19_highlight { background-color: rgb(245,157,86) }

    span.color20          { color:            rgb(216,216,216) }
    span.color20_highlight { background-color: rgb(216,216,216) }

    span.color21          { color:            rgb(127,127,127) }
    span.color21_highlight { background-color: rgb(127,127,127) }

    span.color22          { color:            rgb(187,182,174) }
    span.color22_highlight { background-color: rgb(187,182,174) }

    span.color23          { color:            rgb(199,209,222) }
    span.color23_highlight { background-color: rgb(199,209,222) }

    span.color24          { color:            rgb(214,224,236) }
    span.color24_highlight { background-color: rgb(214,224,236) }

    span.color25          { color:            rgb(239,211,210) }
    span.color25_highlight { background-color: rgb(239,211,210) }

    span.color26          { color:            rgb(230,238,215) }
    span.color26_highlight { background-color: rgb(230,238,215) }

    span.color27          { color:            rgb(223,216,231) }
    span.color27_highlight { background-color: rgb(223,216,231) }

    span.color28          { color:            rgb(210,234,240) }
    span.color28_highlight { background-color: rgb(210,234,240) }

    span.color29          { color:            rgb(252,230,212) }
    span.color29_highlight { background-color: rgb(252,230,212) }

    span.color30          { color:            rgb(191,191,191) }
    span.color30_highlight { background-color: rgb(191,191,191) }

    span.color31          { color:            rgb(114,114,114) }
    span.color31_highlight { background-color: rgb(114,114,114) }

    span.color32          { color:            rgb(162,157,150) }
    span.color32_highlight { background-color: rgb(162,157,150) }

    span.color33          { color:            rgb(143,164,190) }
    span.color33_highlight { background-color: rgb(143,164,190) }

    span.color34          { color:            rgb(173,193,217) }
    span.color34_highlight { background-color: rgb(173,193,217) }

    span.color35          { color:            rgb(223,167,166) }
    span.color35_highlight { background-color: rgb(223,167,166) }

    span.color36          { color:            rgb(206,221,176) }
    span.color36_highlight { background-color: rgb(206,221,176) }

    span.color37          { color:            rgb(191,178,207) }
    span.color37_highlight { background-color: rgb(191,178,207) }

    span.color38          { color:            rgb(165,213,226) }
    span.color38_highlight { background-color: rgb(165,213,226) }

    span.color39          { color:            rgb(250,206,170) }
    span.color39_highlight { background-color: rgb(250,206,170) }

    span.color40          { color:            rgb(165,165,165) }
    span.color40_highlight { background-color: rgb(165,165,165) }

    span.color41          { color:            rgb(89,89,89) }
    span.color41_highlight { background-color: rgb(89,89,89) }

    span.color42          { color:            rgb(125,121,116) }
    span.color42_highlight { background-color: rgb(125,121,116) }

    span.color43          { color:            rgb(87,118,157) }
    span.color43_highlight { background-color: rgb(87,118,157) }

    span.color44          { color:            rgb(132,162,198) }
    span.color44_highlight { background-color: rgb(132,162,198) }

    span.color45          { color:            rgb(207,123,121) }
    span.color45_highlight { background-color: rgb(207,123,121) }

    span.color46          { color:            rgb(181,204,136) }
    span.color46_highlight { background-color: rgb(181,204,136) }

    span.color47          { color:            rgb(159,140,183) }
    span.color47_highlight { background-color: rgb(159,140,183) }

    span.color48          { color:            rgb(120,192,212) }
    span.color48_highlight { background-color: rgb(120,192,212) }

    span.color49          { color:            rgb(247,181,128) }
    span.color49_highlight { background-color: rgb(247,181,128) }

    span.color50          { color:            rgb(140,140,140) }
    span.color50_highlight { background-color: rgb(140,140,140) }

    span.color51          { color:            rgb(63,63,63) }
    span.color51_highlight { background-color: rgb(63,63,63) }

    span.color52          { color:            rgb(87,85,81) }
    span.color52_highlight { background-color: rgb(87,85,81) }

    span.color53          { color:            rgb(23,54,93) }
    span.color53_highlight { background-color: rgb(23,54,93) }

    span.color54          { color:            rgb(69,98,135) }
    span.color54_highlight { background-color: rgb(69,98,135) }

    span.color55          { color:            rgb(144,60,57) }
    span.color55_highlight { background-color: rgb(144,60,57) }

    span.color56          { color:            rgb(117,140,72) }
    span.color56_highlight { background-color: rgb(117,140,72) }

    span.color57          { color:            rgb(96,76,120) }
    span.color57_highlight { background-color: rgb(96,76,120) }

    span.color58          { color:            rgb(56,129,148) }
    span.color58_highlight { background-color: rgb(56,129,148) }

    span.color59          { color:            rgb(183,117,64) }
    span.color59_highlight { background-color: rgb(183,117,64) }

    span.color60          { color:            rgb(127,127,127) }
    span.color60_highlight { background-color: rgb(127,127,127) }

    span.color61          { color:            rgb(38,38,38) }
    span.color61_highlight { background-color: rgb(38,38,38) }

    span.color62          { color:            rgb(62,60,58) }
    span.color62_highlight { background-color: rgb(62,60,58) }

    span.color63          { color:            rgb(15,36,62) }
    span.color63_highlight { background-color: rgb(15,36,62) }

    span.color64          { color:            rgb(46,65,90) }
    span.color64_highlight { background-color: rgb(46,65,90) }

    span.color65          { color:            rgb(96,40,38) }
    span.color65_highlight { background-color: rgb(96,40,38) }

    span.color66          { color:            rgb(78,93,48) }
    span.color66_highlight { background-color: rgb(78,93,48) }

    span.color67          { color:            rgb(64,51,80) }
    span.color67_highlight { background-color: rgb(64,51,80) }

    span.color68          { color:            rgb(37,86,99) }
    span.color68_highlight { background-color: rgb(37,86,99) }

    span.color69          { color:            rgb(122,78,43) }
    span.color69_highlight { background-color: rgb(122,78,43) }


/* --------------------------------------------------------------------------------
    General Styles
----------------------------------------------------------------------------------*/
/* links */
#container a {
    color:#176a9a;
    text-decoration:underline;
}
    #container a:hover {
        color:#fff;
        text-decoration:none;
        background-color:#ffa800;
    }
#container a img, #container a img:hover {
    border-width:0;
}


/* headings */
#container h1 {
    margin:0 35px 20px 35px;
    padding:35px 0 5px 0;
    color:#000;
    font-size:2.2em;
    line-height:1.2em;
    font-weight:bold;
    letter-spacing:-0.05em;
    font-family:Georgia, ""Times New Roman"", Times, serif;
    border-bottom:3px solid #b2cbd9;
}
#container h2 {
    margin:0.5em 35px;
    padding:0;
    font-size:1.8em;
    line-height:1.2em;
    font-weight:bold;
    color:#000;
    letter-spacing:-.03em;
    font-family:Georgia, ""Times New Roman"", Times, serif;
}
#container h3 {
    margin:1em 35px;
    color:#000;
    font-weight:bold;
    font-size:1.6em;
    line-height:1.2em;
    letter-spacing:-.05em;
    font-family:Georgia, ""Times New Roman"", Times, serif;
}
#container h4 {
    margin:1em 35px;
    color:#000;
    font-weight:bold;
    font-size:1.4em;
    line-height:1.2em;
    font-family:Georgia, ""Times New Roman"", Times, serif;
}
#container h5 {
    margin:1em 35px;
    color:#000;
    font-weight:bold;
    font-size:1.2em;
    line-height:1.2em;
    font-family:Georgia, ""Times New Roman"", Times, serif;
}
#container h6 {
    margin:1em 35px;
    color:#000;
    font-weight:bold;
    font-size:1em;
    line-height:1.2em;
    font-family:Georgia, ""Times New Roman"", Times, serif;
}


/* text blocks */
#container p {
    font-size:1.4em;
    line-height:1.6em;
    margin:1.5em 35px;
}
#container blockquote {
    font-size:1.4em;
    margin:0.8em 70px;
}
    #container blockquote p {
        font-size:1em;
        margin:0;
    }

/* phrase elements */
#container em { font-style:italic; }
#container strong { font-weight:bold; }
#container code, #container samp {
    margin:1.5em 10px;
    font-size:1.4em;
    line-height:1.6em;
    padding:1.5em;
    display:block;
    color:#fff;
    border:1px solid #999;
    background-color:#333;
}

/* word clarifyers */
#container acronym, #container abbr { speak:normal; cursor:help; border-bottom:1px dotted #aaa; }
#container abbr.initialism { speak:spell-out; }
#container abbr.truncation { speak:normal; }


/* lists */
#container ol, #container ul {
    margin:1.5em 35px;
}
    #container ol ol, #container ul ul {
        margin:.5em 2.5em;
    }
    #container ol li ol, #container ul li ul {
        margin:.5em 0;
    }
    #container li {
        margin:.5em 1.5em;
        font-size:1.4em;
        line-height:1.2em;
    }
        #container ol li { list-style:decimal; }
        #container ol ol li { list-style:lower-alpha; }
        #container ol ol ol li { list-style:lower-roman; }
        #container ol ol ol ol li { list-style:decimal; }
        #container ol ol ol ol ol li { list-style:lower-alpha; }
        #container ol ol ol ol ol ol li { list-style:lower-roman; }
            
        #container ul li {    list-style:disc; }
        #container ul ul li { list-style:circle; }
        #container ul ul ul li { list-style:square }
        #container ul ul ul ul li { list-style:disc; }
        #container ul ul ul ul ul li { list-style:circle; }
        #container ul ul ul ul ul ul li { list-style:square; }
    #container li li {
        margin:.5em 0 .5em 2.5em;
        font-size:1em;
    }
#container dl {
    margin:1.5em 0;
}
    #container dt {
        font-size:1.4em;
        line-height:1.6em;
        font-weight:bold;
    }
    #container dd {
        font-size:1.4em;
        line-height:1.6em;
        padding:0 0 0 2em;
    }
    
/* horizontal rule */
#container hr {
    margin:0 35px;
}
    
#container .clearfix:after {
    content:""."";
    display:block;
    height:0;
    clear:both;
    visibility:hidden;
}
#container .clearfix {display:inline-block;}
/* Hide from IE Mac \*/
#container .clearfix {display:block;}
/* End hide from IE Mac */

/* Hides from IE-mac \*/
* html #container .clearfix {height:1%;}
/* End hide from IE-mac */


/* --------------------------------------------------------------------------------
    Layout Styles
----------------------------------------------------------------------------------*/
#container {
    color:#000;
    word-spacing:2px;
    font:normal 62.5%/200% Arial, Helvetica, sans-serif;
}
#container p#wikiname {
    margin:0.5em 0 0;
    padding:0;
    color:#000;
    font-size:4em;
    font-weight:normal;
    line-height:1.2em;
    letter-spacing:-0.03em;
    font-family:Arial, Helvetica, sans-serif;;
    border-bottom:3px solid #e9f0f6;
}
#container p#tagline {
    margin:0;
    padding-bottom:30px;
    font-style:italic;
    font-size:1.6em;
    font-family:Georgia, ""Times New Roman"", Times, serif;
}

/* sidebar */
#container #sidebar {
    float:right;
    width:263px;
}
#container .sidebar_group {
    background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=11&sFileName=nav_bg.png) repeat-y 0 0;
}
#container .sidebar_group_inner {
    padding:0 0 15px 0;
    background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=10&sFileName=nav_bottom.png) no-repeat 0 100%;
}
#container .sidebar_group ul {
    margin:0;
    padding:10px 25px;
    background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=8&sFileName=nav_top.png) no-repeat 0 0;
}
#container .sidebar_group ul li {
    margin:1em 0;
    list-style:none;
    font-size:1.4em;
    line-height:1.2em;
}
#container .sidebar_group ul li a {
    display:block;
    padding-left:25px;
    text-decoration:none;
    background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=15&sFileName=bullets.gif) no-repeat 0 3px;
}
    /* holly hack \*/
      * html #container .sidebar_group ul li a { height: 1%; }
      /* */

    #container .sidebar_group ul li a:hover {
        text-decoration:none;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=15&sFileName=bullets.gif) no-repeat -350px 3px;
    }

#container .sidebar_group ul li a span {
    text-decoration:underline;
    background-color:transparent;
}
    #container .sidebar_group ul li a:hover span {
        text-decoration:none;
        background-color:#ffa800;
    }
#container .nav_title {
    margin:0;
    padding:15px 25px 0 25px;
    font-weight:bold;
    font-size:1.8em;
    font-family:Georgia, ""Times New Roman"", Times, serif;
    background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=9&sFileName=nav_title_top.png) no-repeat 0 0;
}


/* subscribe */
#container #subscribe_wrapper {
    margin:0;
    padding:0;
    background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=16&sFileName=blue_btn_bg.png) repeat-y 0 0;
}
    #container span#subscribe_inner {
        display:block;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=17&sFileName=blue_btn_bottom.png) no-repeat 0 100%;
    }
    #container span#containerSubscribe {
        display:block;
        padding:18px 30px;
        color:#fff;
        font-size:1em !important;
        line-height:1.3em;
        font-family:Georgia, ""Times New Roman"", Times, serif;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=18&sFileName=blue_btn_top.png) no-repeat 0 0;
    }
    #container a#linkUnsubscribe,
    #container a#linkSubscribe {
        color:#fff;
        font-size:1.3em;
        font-weight:bold;
        text-decoration:none;
        border-color:#fff;
    }
    #container a#linkUnsubscribe:hover,
    #container a#linkSubscribe:hover {
        color:#00fcff;
        background-color:transparent;
    }


/* content */
#container #content_body {
    margin-right:265px;
    font-size:1.4em;
    font-family:Arial, Helvetica, sans-serif;
}
#container #content_body p,
#container #content_body li,
#container #content_body dd,
#container #content_body dt,
#container #content_body blockquote {
    font-size:1em;
    line-height:1.5em;
}
#container .content_group {
    background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=14&sFileName=content_bg.png) repeat-x 0 0;
}
    #container .content_group_inner {
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=13&sFileName=content_left.png) no-repeat 0 0;
    }
    #container .content_group_inner2 {
        min-height:196px;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=12&sFileName=content_right.png) no-repeat 100% 0;
    }

#container p#copyright {
    font-size:0.9em;
    margin:5em 0 1.5em 0;
}";
            strResultDefaultWikiStyle = @"
/* Customize the styles of an entire Wiki by editing this stylesheet. */


/* --------------------------------------------------------------------------------
    Browser Reset
    Resets predefined styles for all browsers
----------------------------------------------------------------------------------*/
/* http://developer.yahoo.com/yui/reset/ */
#containerTest div,#containerTest dl,#containerTest dt,#containerTest dd,#containerTest ul,#containerTest ol,#containerTest li,#containerTest h1,#containerTest h2,#containerTest h3,#containerTest h4,#containerTest h5,#containerTest h6,#containerTest pre,#containerTest form,#containerTest fieldset,#containerTest input,#containerTest textarea,#containerTest p,#containerTest blockquote,#containerTest th,#containerTest td {
    margin:0;
    padding:0;
}
#containerTest table {
    border-collapse:collapse;
    border-spacing:0;
}
#containerTest fieldset,#containerTest img {
    border:0;
}
#containerTest address,#containerTest caption,#containerTest cite,#containerTest code,#containerTest dfn,#containerTest em,#containerTest strong,#containerTest th,#containerTest var {
    font-style:normal;
    font-weight:normal;
}
#containerTest ol,#containerTest ul {
    list-style:none;
}
#containerTest caption,#containerTest th {
    text-align:left;
}
#containerTest h1,#containerTest h2,#containerTest h3,#containerTest h4,#containerTest h5,#containerTest h6 {
    font-size:100%;
    font-weight:normal;
}
#containerTest q:before,#containerTest q:after {
    content:'';
}
#containerTest abbr,#containerTest acronym { border:0;
}


/* --------------------------------------------------------------------------------
    Original Wiki Styles
----------------------------------------------------------------------------------*/
/* Font Families */
    #containerTest span.Arial { font-family: Arial, Helvetica, sans-serif }
    #containerTest span.Georgia { font-family: Georgia, Times New Roman, Times, serif }
    #containerTest span.Courier { font-family: Courier, Courier New, monospace }
    #containerTest span.Console { font-family: Lucida Console, Monaco, monospace }
    
    /*span.ArialBlack { font-family: Arial Black, Gadget, sans-serif }
    span.Helvetica { font-family: Helvetica, Arial, sans-serif }
    span.Comic { font-family: Comic Sans MS, cursive }
    span.Impact { font-family: Impact, Charcoal, sans-serif }
    span.Palatino { font-family: Palatino Linotyle, Book Antiqua, Palatino, serif }
    span.Tahoma { font-family: Tahoma, Geneva, sans-serif }
    span.Times { font-family: Times New Roman, Times, serif }
    span.Verdana { font-family: Verdana, Geneva, sans-serif }*/
    
/* Font Sizes */
    #containerTest span.LudicruousHuge { font-size: 128px }
    #containerTest span.OutrageouslyHuge { font-size: 64px }
    #containerTest span.VeryBig { font-size: 26px }
    #containerTest span.Big { font-size: 20px }
    #containerTest span.Small { font-size: 12px }
    #containerTest span.VerySmall { font-size: 10px }
    #containerTest span.Microscopic { font-size: 6px }
    
/* Paragraph Styles */
    /* Example: p.ExtraPadding { padding: 25px; } */
    #containerTest p.Quote {
        margin:1.5em 35px .5em 35px !important;
        padding:8px 25px 0 25px;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=22&sFileName=open_quote.gif) no-repeat 0 0;
    }
    #containerTest p.QuoteSource {
        margin:.5em 35px 1.5em 35px !important;
        padding:0 25px 0 25px;
        font-style:italic;
        font-size:0.9em !important;
    }
    #containerTest p.Code {
        margin:1.5em 10px;
        padding:1.5em;
        display:block;
        color:#fff;
        border:1px solid #999;
        background-color:#333;
    }
    
/* Heading Styles */
    /* Example: h1.HugeBlue { font-size:100px; color: blue; } */
    #containerTest h2.blue_line {
        display:block;
        margin:0 0 20px 0 !important;
        padding:35px 0 5px 0 !important;
        border-bottom:3px solid #b2cbd9;
    }
    
/* Image Styles */
    #containerTest img.FloatLeft { float: left; padding: 0 5px 0 0; }
    #containerTest img.FloatRight { float: right; padding: 0 0 0 5px; }
    
/* Table Styles */
    #containerTest table.TwoColLayout {
        width:99.5%;
        border-collapse:collapse;
        border-spacing:0;
    }
    #containerTest table.TwoColLayout td {
        width:50%;
        vertical-align:top;
    }
    
    #containerTest table.ContentGroup {
        width:99.5%;
        border-collapse:collapse;
        border-spacing:0;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=14&sFileName=content_bg.png) repeat-x 0 0;
    }
    #containerTest table.ContentGroup td {
        width:auto;
        min-height:196px;
        padding-bottom:25px;
        vertical-align:top;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=14&sFileName=content_bg.png) repeat-x 0 0;
    }
    #containerTest table.ContentGroup td.leftSide{
        padding:0;
        width:35px;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=13&sFileName=content_left.png) no-repeat 0 0;
    }
    #containerTest table.ContentGroup td.rightSide{
        padding:0;
        width:35px;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=12&sFileName=content_right.png) no-repeat 100% 0;
    }    
    
    #containerTest table.Basic { BORDER-COLLAPSE: collapse }
    #containerTest table.Basic TR TD { border:1px solid black; }
    #containerTest table.Basic TR TH { border:1px solid black; background-color: #B3EEEE; }
    
    #containerTest table.LightBlue { BORDER-COLLAPSE: collapse; }

    #containerTest table.LightBlue th {
        font: bold 12px Arial, Helvetica, Verdana, sans-serif;
        color: black;
        border: 1px solid black;
        background-color: #99C1E9;
        text-transform: uppercase;
        text-align: center;
        padding: 4px;
    }

    #containerTest table.LightBlue td {
        color: black;
        border: 1px solid black;
        background-color: #D6E6F6;
        padding: 4px;
        text-align: left;
    }

    #containerTest table.YellowHighlight { BORDER-COLLAPSE: collapse; }

    #containerTest table.YellowHighlight th {
        font: bold 12px Arial, Helvetica, Verdana, sans-serif;
        color: black;
        border: 2px solid white;
        background-color: #E9FDD6;
        text-transform: uppercase;
        text-align: center;
        padding: 4px;
    }

    #containerTest table.YellowHighlight td {
        color: black;
        border: 2px solid white;
        background-color: #FDFDD6;
        padding: 4px;
        text-align: left;
    }

    #containerTest table.DarkBold { BORDER-COLLAPSE: collapse;    }

    #containerTest table.DarkBold th {
        font: bold 14px Arial, Helvetica, Verdana, sans-serif;
        color: white;
        border: 1px solid black;
        background-color: black;
        text-transform: uppercase;
        text-align: center;
        padding: 4px;
    }

    #containerTest table.DarkBold td {
        font-weight: bold;
        color: #9BADBA;
        border: 1px solid black;
        background-color: #053353;
        padding: 4px;
        text-align: left;
    }

    #containerTest table td.Header { font-size: 20px; }
    #containerTest table td.Highlight { background-color: yellow; }

    #containerTest h1 { margin: 0; padding: 0; font-family: Verdana,Arial; color: rgb(66,97,132); }
    
/* Palette Colors */
    #containerTest span.color10          { color:            rgb(255,255,255) }
    #containerTest span.color10_highlight { background-color: rgb(255,255,255) }

    #containerTest span.color11          { color:            rgb(0,0,0) }
    #containerTest span.color11_highlight { background-color: rgb(0,0,0) }

    #containerTest span.color12          { color:            rgb(250,243,232) }
    #containerTest span.color12_highlight { background-color: rgb(250,243,232) }

    #containerTest span.color13          { color:            rgb(31,73,125) }
    #containerTest span.color13_highlight { background-color: rgb(31,73,125) }

    #containerTest span.color14          { color:            rgb(92,131,180) }
    #containerTest span.color14_highlight { background-color: rgb(92,131,180) }

    #containerTest span.color15          { color:            rgb(192,80,77) }
    #containerTest span.color15_highlight { background-color: rgb(192,80,77) }

    #containerTest span.color16          { color:            rgb(157,187,97) }
    #containerTest span.color16_highlight { background-color: rgb(157,187,97) }

    #containerTest span.color17          { color:            rgb(128,102,160) }
    #containerTest span.color17_highlight { background-color: rgb(128,102,160) }

    #containerTest span.color18          { color:            rgb(75,172,198) }
    #containerTest span.color18_highlight { background-color: rgb(75,172,198) }

    #containerTest span.color19          { color:            rgb(245,157,86) }
    #containerTest span.color19_highlight { background-color: rgb(245,157,86) }

    #containerTest span.color20          { color:            rgb(216,216,216) }
    #containerTest span.color20_highlight { background-color: rgb(216,216,216) }

    #containerTest span.color21          { color:            rgb(127,127,127) }
    #containerTest span.color21_highlight { background-color: rgb(127,127,127) }

    #containerTest span.color22          { color:            rgb(187,182,174) }
    #containerTest span.color22_highlight { background-color: rgb(187,182,174) }

    #containerTest span.color23          { color:            rgb(199,209,222) }
    #containerTest span.color23_highlight { background-color: rgb(199,209,222) }

    #containerTest span.color24          { color:            rgb(214,224,236) }
    #containerTest span.color24_highlight { background-color: rgb(214,224,236) }

    #containerTest span.color25          { color:            rgb(239,211,210) }
    #containerTest span.color25_highlight { background-color: rgb(239,211,210) }

    #containerTest span.color26          { color:            rgb(230,238,215) }
    #containerTest span.color26_highlight { background-color: rgb(230,238,215) }

    #containerTest span.color27          { color:            rgb(223,216,231) }
    #containerTest span.color27_highlight { background-color: rgb(223,216,231) }

    #containerTest span.color28          { color:            rgb(210,234,240) }
    #containerTest span.color28_highlight { background-color: rgb(210,234,240) }

    #containerTest span.color29          { color:            rgb(252,230,212) }
    #containerTest span.color29_highlight { background-color: rgb(252,230,212) }

    #containerTest span.color30          { color:            rgb(191,191,191) }
    #containerTest span.color30_highlight { background-color: rgb(191,191,191) }

    #containerTest span.color31          { color:            rgb(114,114,114) }
    #containerTest span.color31_highlight { background-color: rgb(114,114,114) }

    #containerTest span.color32          { color:            rgb(162,157,150) }
    #containerTest span.color32_highlight { background-color: rgb(162,157,150) }

    #containerTest span.color33          { color:            rgb(143,164,190) }
    #containerTest span.color33_highlight { background-color: rgb(143,164,190) }

    #containerTest span.color34          { color:            rgb(173,193,217) }
    #containerTest span.color34_highlight { background-color: rgb(173,193,217) }

    #containerTest span.color35          { color:            rgb(223,167,166) }
    #containerTest span.color35_highlight { background-color: rgb(223,167,166) }

    #containerTest span.color36          { color:            rgb(206,221,176) }
    #containerTest span.color36_highlight { background-color: rgb(206,221,176) }

    #containerTest span.color37          { color:            rgb(191,178,207) }
    #containerTest span.color37_highlight { background-color: rgb(191,178,207) }

    #containerTest span.color38          { color:            rgb(165,213,226) }
    #containerTest span.color38_highlight { background-color: rgb(165,213,226) }

    #containerTest span.color39          { color:            rgb(250,206,170) }
    #containerTest span.color39_highlight { background-color: rgb(250,206,170) }

    #containerTest span.color40          { color:            rgb(165,165,165) }
    #containerTest span.color40_highlight { background-color: rgb(165,165,165) }

    #containerTest span.color41          { color:            rgb(89,89,89) }
    #containerTest span.color41_highlight { background-color: rgb(89,89,89) }

    #containerTest span.color42          { color:            rgb(125,121,116) }
    #containerTest span.color42_highlight { background-color: rgb(125,121,116) }

    #containerTest span.color43          { color:            rgb(87,118,157) }
    #containerTest span.color43_highlight { background-color: rgb(87,118,157) }

    #containerTest span.color44          { color:            rgb(132,162,198) }
    #containerTest span.color44_highlight { background-color: rgb(132,162,198) }

    #containerTest span.color45          { color:            rgb(207,123,121) }
    #containerTest span.color45_highlight { background-color: rgb(207,123,121) }

    #containerTest span.color46          { color:            rgb(181,204,136) }
    #containerTest span.color46_highlight { background-color: rgb(181,204,136) }

    #containerTest span.color47          { color:            rgb(159,140,183) }
    #containerTest span.color47_highlight { background-color: rgb(159,140,183) }

    #containerTest span.color48          { color:            rgb(120,192,212) }
    #containerTest span.color48_highlight { background-color: rgb(120,192,212) }

    #containerTest span.color49          { color:            rgb(247,181,128) }
    #containerTest span.color49_highlight { background-color: rgb(247,181,128) }

    #containerTest span.color50          { color:            rgb(140,140,140) }
    #containerTest span.color50_highlight { background-color: rgb(140,140,140) }

    #containerTest span.color51          { color:            rgb(63,63,63) }
    #containerTest span.color51_highlight { background-color: rgb(63,63,63) }

    #containerTest span.color52          { color:            rgb(87,85,81) }
    #containerTest span.color52_highlight { background-color: rgb(87,85,81) }

    #containerTest span.color53          { color:            rgb(23,54,93) }
    #containerTest span.color53_highlight { background-color: rgb(23,54,93) }

    #containerTest span.color54          { color:            rgb(69,98,135) }
    #containerTest span.color54_highlight { background-color: rgb(69,98,135) }

    #containerTest span.color55          { color:            rgb(144,60,57) }
    #containerTest span.color55_highlight { background-color: rgb(144,60,57) }

    #containerTest span.color56          { color:            rgb(117,140,72) }
    #containerTest span.color56_highlight { background-color: rgb(117,140,72) }

    #containerTest span.color57          { color:            rgb(96,76,120) }
    #containerTest span.color57_highlight { background-color: rgb(96,76,120) }

    #containerTest span.color58          { color:            rgb(56,129,148) }
    #containerTest span.color58_highlight { background-color: rgb(56,129,148) }

    #containerTest span.color59          { color:            rgb(183,117,64) }
    #containerTest span.color59_highlight { background-color: rgb(183,117,64) }

    #containerTest span.color60          { color:            rgb(127,127,127) }
    #containerTest span.color60_highlight { background-color: rgb(127,127,127) }

    #containerTest span.color61          { color:            rgb(38,38,38) }
    #containerTest span.color61_highlight { background-color: rgb(38,38,38) }

    #containerTest span.color62          { color:            rgb(62,60,58) }
    #containerTest span.color62_highlight { background-color: rgb(62,60,58) }

    #containerTest span.color63          { color:            rgb(15,36,62) }
    #containerTest span.color63_highlight { background-color: rgb(15,36,62) }

    #containerTest span.color64          { color:            rgb(46,65,90) }
    #containerTest span.color64_highlight { background-color: rgb(46,65,90) }

    #containerTest span.color65          { color:            rgb(96,40,38) }
    #containerTest span.color65_highlight { background-color: rgb(96,40,38) }

    #containerTest span.color66          { color:            rgb(78,93,48) }
    #containerTest span.color66_highlight { background-color: rgb(78,93,48) }

    #containerTest span.color67          { color:            rgb(64,51,80) }
    #containerTest span.color67_highlight { background-color: rgb(64,51,80) }

    #containerTest span.color68          { color:            rgb(37,86,99) }
    #containerTest span.color68_highlight { background-color: rgb(37,86,99) }

    #containerTest span.color69          { color:            rgb(122,78,43) }
    #containerTest span.color69_highlight { background-color: rgb(122,78,43) }


/* --------------------------------------------------------------------------------
    General Styles
----------------------------------------------------------------------------------*/
/* links */
#containerTest #container a {
    color:#176a9a;
    text-decoration:underline;
}
    #containerTest #container a:hover {
        color:#fff;
        text-decoration:none;
        background-color:#ffa800;
    }
#containerTest #container a img,#containerTest  #container a img:hover {
    border-width:0;
}


/* headings */
#containerTest #container h1 {
    margin:0 35px 20px 35px;
    padding:35px 0 5px 0;
    color:#000;
    font-size:2.2em;
    line-height:1.2em;
    font-weight:bold;
    letter-spacing:-0.05em;
    font-family:Georgia, ""Times New Roman"", Times, serif;
    border-bottom:3px solid #b2cbd9;
}
#containerTest #container h2 {
    margin:0.5em 35px;
    padding:0;
    font-size:1.8em;
    line-height:1.2em;
    font-weight:bold;
    color:#000;
    letter-spacing:-.03em;
    font-family:Georgia, ""Times New Roman"", Times, serif;
}
#containerTest #container h3 {
    margin:1em 35px;
    color:#000;
    font-weight:bold;
    font-size:1.6em;
    line-height:1.2em;
    letter-spacing:-.05em;
    font-family:Georgia, ""Times New Roman"", Times, serif;
}
#containerTest #container h4 {
    margin:1em 35px;
    color:#000;
    font-weight:bold;
    font-size:1.4em;
    line-height:1.2em;
    font-family:Georgia, ""Times New Roman"", Times, serif;
}
#containerTest #container h5 {
    margin:1em 35px;
    color:#000;
    font-weight:bold;
    font-size:1.2em;
    line-height:1.2em;
    font-family:Georgia, ""Times New Roman"", Times, serif;
}
#containerTest #container h6 {
    margin:1em 35px;
    color:#000;
    font-weight:bold;
    font-size:1em;
    line-height:1.2em;
    font-family:Georgia, ""Times New Roman"", Times, serif;
}


/* text blocks */
#containerTest #container p {
    font-size:1.4em;
    line-height:1.6em;
    margin:1.5em 35px;
}
#containerTest #container blockquote {
    font-size:1.4em;
    margin:0.8em 70px;
}
    #containerTest #container blockquote p {
        font-size:1em;
        margin:0;
    }

/* phrase elements */
#containerTest #container em { font-style:italic; }
#containerTest #container strong { font-weight:bold; }
#containerTest #container code,#containerTest  #container samp {
    margin:1.5em 10px;
    font-size:1.4em;
    line-height:1.6em;
    padding:1.5em;
    display:block;
    color:#fff;
    border:1px solid #999;
    background-color:#333;
}

/* word clarifyers */
#containerTest #container acronym,#containerTest  #container abbr { speak:normal; cursor:help; border-bottom:1px dotted #aaa; }
#containerTest #container abbr.initialism { speak:spell-out; }
#containerTest #container abbr.truncation { speak:normal; }


/* lists */
#containerTest #container ol,#containerTest  #container ul {
    margin:1.5em 35px;
}
    #containerTest #container ol ol,#containerTest  #container ul ul {
        margin:.5em 2.5em;
    }
    #containerTest #container ol li ol,#containerTest  #container ul li ul {
        margin:.5em 0;
    }
    #containerTest #container li {
        margin:.5em 1.5em;
        font-size:1.4em;
        line-height:1.2em;
    }
        #containerTest #container ol li { list-style:decimal; }
        #containerTest #container ol ol li { list-style:lower-alpha; }
        #containerTest #container ol ol ol li { list-style:lower-roman; }
        #containerTest #container ol ol ol ol li { list-style:decimal; }
        #containerTest #container ol ol ol ol ol li { list-style:lower-alpha; }
        #containerTest #container ol ol ol ol ol ol li { list-style:lower-roman; }
            
        #containerTest #container ul li {    list-style:disc; }
        #containerTest #container ul ul li { list-style:circle; }
        #containerTest #container ul ul ul li { list-style:square }
        #containerTest #container ul ul ul ul li { list-style:disc; }
        #containerTest #container ul ul ul ul ul li { list-style:circle; }
        #containerTest #container ul ul ul ul ul ul li { list-style:square; }
    #containerTest #container li li {
        margin:.5em 0 .5em 2.5em;
        font-size:1em;
    }
#containerTest #container dl {
    margin:1.5em 0;
}
    #containerTest #container dt {
        font-size:1.4em;
        line-height:1.6em;
        font-weight:bold;
    }
    #containerTest #container dd {
        font-size:1.4em;
        line-height:1.6em;
        padding:0 0 0 2em;
    }
    
/* horizontal rule */
#containerTest #container hr {
    margin:0 35px;
}
    
#containerTest #container .clearfix:after {
    content:""."";
    display:block;
    height:0;
    clear:both;
    visibility:hidden;
}
#containerTest #container .clearfix {display:inline-block;}
/* Hide from IE Mac \*/
#containerTest #container .clearfix {display:block;}
/* End hide from IE Mac */

/* Hides from IE-mac \*/
#containerTest * html #container .clearfix {height:1%;}
/* End hide from IE-mac */


/* --------------------------------------------------------------------------------
    Layout Styles
----------------------------------------------------------------------------------*/
#containerTest #container {
    color:#000;
    word-spacing:2px;
    font:normal 62.5%/200% Arial, Helvetica, sans-serif;
}
#containerTest #container p#wikiname {
    margin:0.5em 0 0;
    padding:0;
    color:#000;
    font-size:4em;
    font-weight:normal;
    line-height:1.2em;
    letter-spacing:-0.03em;
    font-family:Arial, Helvetica, sans-serif;;
    border-bottom:3px solid #e9f0f6;
}
#containerTest #container p#tagline {
    margin:0;
    padding-bottom:30px;
    font-style:italic;
    font-size:1.6em;
    font-family:Georgia, ""Times New Roman"", Times, serif;
}

/* sidebar */
#containerTest #container #sidebar {
    float:right;
    width:263px;
}
#containerTest #container .sidebar_group {
    background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=11&sFileName=nav_bg.png) repeat-y 0 0;
}
#containerTest #container .sidebar_group_inner {
    padding:0 0 15px 0;
    background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=10&sFileName=nav_bottom.png) no-repeat 0 100%;
}
#containerTest #container .sidebar_group ul {
    margin:0;
    padding:10px 25px;
    background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=8&sFileName=nav_top.png) no-repeat 0 0;
}
#containerTest #container .sidebar_group ul li {
    margin:1em 0;
    list-style:none;
    font-size:1.4em;
    line-height:1.2em;
}
#containerTest #container .sidebar_group ul li a {
    display:block;
    padding-left:25px;
    text-decoration:none;
    background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=15&sFileName=bullets.gif) no-repeat 0 3px;
}
    /* holly hack \*/
      #containerTest * html #container .sidebar_group ul li a { height: 1%; }
      /* */

    #containerTest #container .sidebar_group ul li a:hover {
        text-decoration:none;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=15&sFileName=bullets.gif) no-repeat -350px 3px;
    }

#containerTest #container .sidebar_group ul li a span {
    text-decoration:underline;
    background-color:transparent;
}
    #containerTest #container .sidebar_group ul li a:hover span {
        text-decoration:none;
        background-color:#ffa800;
    }
#containerTest #container .nav_title {
    margin:0;
    padding:15px 25px 0 25px;
    font-weight:bold;
    font-size:1.8em;
    font-family:Georgia, ""Times New Roman"", Times, serif;
    background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=9&sFileName=nav_title_top.png) no-repeat 0 0;
}


/* subscribe */
#containerTest #container #subscribe_wrapper {
    margin:0;
    padding:0;
    background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=16&sFileName=blue_btn_bg.png) repeat-y 0 0;
}
    #containerTest #container span#subscribe_inner {
        display:block;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=17&sFileName=blue_btn_bottom.png) no-repeat 0 100%;
    }
    #containerTest #container span#containerSubscribe {
        display:block;
        padding:18px 30px;
        color:#fff;
        font-size:1em !important;
        line-height:1.3em;
        font-family:Georgia, ""Times New Roman"", Times, serif;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=18&sFileName=blue_btn_top.png) no-repeat 0 0;
    }
    #containerTest #container a#linkUnsubscribe,#containerTest 
    #container a#linkSubscribe {
        color:#fff;
        font-size:1.3em;
        font-weight:bold;
        text-decoration:none;
        border-color:#fff;
    }
    #containerTest #container a#linkUnsubscribe:hover,#containerTest 
    #container a#linkSubscribe:hover {
        color:#00fcff;
        background-color:transparent;
    }


/* content */
#containerTest #container #content_body {
    margin-right:265px;
    font-size:1.4em;
    font-family:Arial, Helvetica, sans-serif;
}
#containerTest #container #content_body p,#containerTest 
#container #content_body li,#containerTest 
#container #content_body dd,#containerTest 
#container #content_body dt,#containerTest 
#container #content_body blockquote {
    font-size:1em;
    line-height:1.5em;
}
#containerTest #container .content_group {
    background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=14&sFileName=content_bg.png) repeat-x 0 0;
}
    #containerTest #container .content_group_inner {
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=13&sFileName=content_left.png) no-repeat 0 0;
    }
    #containerTest #container .content_group_inner2 {
        min-height:196px;
        background:transparent url(http://discuss.example/default.asp?pg=pgDownload&pgType=pgWikiAttachment&ixAttachment=12&sFileName=content_right.png) no-repeat 100% 0;
    }

#containerTest #container p#copyright {
    font-size:0.9em;
    margin:5em 0 1.5em 0;
}";
            strResultDefaultWikiStyle_Actual = objSS.PrependSelector(strInputDefaultWikiStyle, strSelector);
            // actual result
            if (strResultDefaultWikiStyle_Actual != strResultDefaultWikiStyle)
            {
                return TestCSSScrubberRet;
            }
            // input: OldWikiStyle
            strInputOldWikiStyle = @"
/* Customize the styles of an entire Wiki by editing this stylesheet. */

/* Font Families */
	span.Arial { font-family: Arial, Helvetica, sans-serif }
	span.Helvetica { font-family: Helvetica, Arial, sans-serif }
	span.ArialBlack { font-family: Arial Black, Gadget, sans-serif }
	span.Comic { font-family: Comic Sans MS, cursive }
	span.Courier { font-family: Courier, Courier New, monospace }
	span.Georgia { font-family: Georgia, serif }
	span.Impact { font-family: Impact, Charcoal, sans-serif }
	span.Console { font-family: Lucida Console, Monaco, monospace }
	span.Palatino { font-family: Palatino Linotype, Book Antiqua, Palatino, serif }
	span.Tahoma { font-family: Tahoma, Geneva, sans-serif }
	span.Times { font-family: Times New Roman, Times, serif }
	span.Verdana { font-family: Verdana, Geneva, sans-serif }
	
/* Font Sizes */
	span.LudicrousHuge { font-size: 128px }
	span.OutrageouslyHuge { font-size: 64px }
	span.VeryBig { font-size: 26px }
	span.Big { font-size: 20px }
	span.Small { font-size: 12px }
	span.VerySmall { font-size: 10px }
	span.Microscopic { font-size: 6px }
	
/* Paragraph Styles */
	/* Example: p.ExtraPadding { padding: 25px; } */
	
/* Heading Styles */
	/* Example: h1.HugeBlue { font-size:100px; color: blue; } */
	
/* Image Styles */
	img.FloatLeft { float: left; }
	img.FloatRight { float: right; }
	img.Outset {
		border-top: 1px solid #C7C7C7;
		border-left: 1px solid #C7C7C7;
		border-right: 1px solid #444444;
		border-bottom: 1px solid #444444;
	}
	
/* Table Styles */
	table.Basic { BORDER-COLLAPSE: collapse }
	table.Basic TR TD { border:1px solid black; }
	table.Basic TR TH { border:1px solid black; background-color: #B3EEEE; }
	
	table.LightBlue { BORDER-COLLAPSE: collapse; }

	table.LightBlue th {
		font: bold 12px Arial, Helvetica, Verdana, sans-serif;
		color: black;
		border: 1px solid black;
		background-color: #99C1E9;
		text-transform: uppercase;
		text-align: center;
		padding: 4px;
	}

	table.LightBlue td {
		color: black;
		border: 1px solid black;
		background-color: #D6E6F6;
		padding: 4px;
		text-align: left;
	}

	table.YellowHighlight { BORDER-COLLAPSE: collapse; }

	table.YellowHighlight th {
		font: bold 12px Arial, Helvetica, Verdana, sans-serif;
		color: black;
		border: 2px solid white;
		background-color: #E9FDD6;
		text-transform: uppercase;
		text-align: center;
		padding: 4px;
	}

	table.YellowHighlight td {
		color: black;
		border: 2px solid white;
		background-color: #FDFDD6;
		padding: 4px;
		text-align: left;
	}

	table.DarkBold { BORDER-COLLAPSE: collapse;	}

	table.DarkBold th {
		font: bold 14px Arial, Helvetica, Verdana, sans-serif;
		color: white;
		border: 1px solid black;
		background-color: black;
		text-transform: uppercase;
		text-align: center;
		padding: 4px;
	}

	table.DarkBold td {
		font-weight: bold;
		color: #9BADBA;
		border: 1px solid black;
		background-color: #053353;
		padding: 4px;
		text-align: left;
	}

	table td.Header { font-size: 20px; }
	table td.Highlight { background-color: yellow; }

	h1 { margin: 0; }
	
/* Palette Colors */
	span.color10           { color:            rgb(255,255,255) }
	span.color10_highlight { background-color: rgb(255,255,255) }

	span.color11           { color:            rgb(0,0,0) }
	span.color11_highlight { background-color: rgb(0,0,0) }

	span.color12           { color:            rgb(250,243,232) }
	span.color12_highlight { background-color: rgb(250,243,232) }

	span.color13           { color:            rgb(31,73,125) }
	span.color13_highlight { background-color: rgb(31,73,125) }

	span.color14           { color:            rgb(92,131,180) }
	span.color14_highlight { background-color: rgb(92,131,180) }

	span.color15           { color:            rgb(192,80,77) }
	span.color15_highlight { background-color: rgb(192,80,77) }

	span.color16           { color:            rgb(157,187,97) }
	span.color16_highlight { background-color: rgb(157,187,97) }

	span.color17           { color:            rgb(128,102,160) }
	span.color17_highlight { background-color: rgb(128,102,160) }

	span.color18           { color:            rgb(75,172,198) }
	span.color18_highlight { background-color: rgb(75,172,198) }

	span.color19           { color:            rgb(245,157,86) }
	span.color19_highlight { background-color: rgb(245,157,86) }

	span.color20           { color:            rgb(216,216,216) }
	span.color20_highlight { background-color: rgb(216,216,216) }

	span.color21           { color:            rgb(127,127,127) }
	span.color21_highlight { background-color: rgb(127,127,127) }

	span.color22           { color:            rgb(187,182,174) }
	span.color22_highlight { background-color: rgb(187,182,174) }

	span.color23           { color:            rgb(199,209,222) }
	span.color23_highlight { background-color: rgb(199,209,222) }

	span.color24           { color:            rgb(214,224,236) }
	span.color24_highlight { background-color: rgb(214,224,236) }

	span.color25           { color:            rgb(239,211,210) }
	span.color25_highlight { background-color: rgb(239,211,210) }

	span.color26           { color:            rgb(230,238,215) }
	span.color26_highlight { background-color: rgb(230,238,215) }

	span.color27           { color:            rgb(223,216,231) }
	span.color27_highlight { background-color: rgb(223,216,231) }

	span.color28           { color:            rgb(210,234,240) }
	span.color28_highlight { background-color: rgb(210,234,240) }

	span.color29           { color:            rgb(252,230,212) }
	span.color29_highlight { background-color: rgb(252,230,212) }

	span.color30           { color:            rgb(191,191,191) }
	span.color30_highlight { background-color: rgb(191,191,191) }

	span.color31           { color:            rgb(114,114,114) }
	span.color31_highlight { background-color: rgb(114,114,114) }

	span.color32           { color:            rgb(162,157,150) }
	span.color32_highlight { background-color: rgb(162,157,150) }

	span.color33           { color:            rgb(143,164,190) }
	span.color33_highlight { background-color: rgb(143,164,190) }

	span.color34           { color:            rgb(173,193,217) }
	span.color34_highlight { background-color: rgb(173,193,217) }

	span.color35           { color:            rgb(223,167,166) }
	span.color35_highlight { background-color: rgb(223,167,166) }

	span.color36           { color:            rgb(206,221,176) }
	span.color36_highlight { background-color: rgb(206,221,176) }

	span.color37           { color:            rgb(191,178,207) }
	span.color37_highlight { background-color: rgb(191,178,207) }

	span.color38           { color:            rgb(165,213,226) }
	span.color38_highlight { background-color: rgb(165,213,226) }

	span.color39           { color:            rgb(250,206,170) }
	span.color39_highlight { background-color: rgb(250,206,170) }

	span.color40           { color:            rgb(165,165,165) }
	span.color40_highlight { background-color: rgb(165,165,165) }

	span.color41           { color:            rgb(89,89,89) }
	span.color41_highlight { background-color: rgb(89,89,89) }

	span.color42           { color:            rgb(125,121,116) }
	span.color42_highlight { background-color: rgb(125,121,116) }

	span.color43           { color:            rgb(87,118,157) }
	span.color43_highlight { background-color: rgb(87,118,157) }

	span.color44           { color:            rgb(132,162,198) }
	span.color44_highlight { background-color: rgb(132,162,198) }

	span.color45           { color:            rgb(207,123,121) }
	span.color45_highlight { background-color: rgb(207,123,121) }

	span.color46           { color:            rgb(181,204,136) }
	span.color46_highlight { background-color: rgb(181,204,136) }

	span.color47           { color:            rgb(159,140,183) }
	span.color47_highlight { background-color: rgb(159,140,183) }

	span.color48           { color:            rgb(120,192,212) }
	span.color48_highlight { background-color: rgb(120,192,212) }

	span.color49           { color:            rgb(247,181,128) }
	span.color49_highlight { background-color: rgb(247,181,128) }

	span.color50           { color:            rgb(140,140,140) }
	span.color50_highlight { background-color: rgb(140,140,140) }

	span.color51           { color:            rgb(63,63,63) }
	span.color51_highlight { background-color: rgb(63,63,63) }

	span.color52           { color:            rgb(87,85,81) }
	span.color52_highlight { background-color: rgb(87,85,81) }

	span.color53           { color:            rgb(23,54,93) }
	span.color53_highlight { background-color: rgb(23,54,93) }

	span.color54           { color:            rgb(69,98,135) }
	span.color54_highlight { background-color: rgb(69,98,135) }

	span.color55           { color:            rgb(144,60,57) }
	span.color55_highlight { background-color: rgb(144,60,57) }

	span.color56           { color:            rgb(117,140,72) }
	span.color56_highlight { background-color: rgb(117,140,72) }

	span.color57           { color:            rgb(96,76,120) }
	span.color57_highlight { background-color: rgb(96,76,120) }

	span.color58           { color:            rgb(56,129,148) }
	span.color58_highlight { background-color: rgb(56,129,148) }

	span.color59           { color:            rgb(183,117,64) }
	span.color59_highlight { background-color: rgb(183,117,64) }

	span.color60           { color:            rgb(127,127,127) }
	span.color60_highlight { background-color: rgb(127,127,127) }

	span.color61           { color:            rgb(38,38,38) }
	span.color61_highlight { background-color: rgb(38,38,38) }

	span.color62           { color:            rgb(62,60,58) }
	span.color62_highlight { background-color: rgb(62,60,58) }

	span.color63           { color:            rgb(15,36,62) }
	span.color63_highlight { background-color: rgb(15,36,62) }

	span.color64           { color:            rgb(46,65,90) }
	span.color64_highlight { background-color: rgb(46,65,90) }

	span.color65           { color:            rgb(96,40,38) }
	span.color65_highlight { background-color: rgb(96,40,38) }

	span.color66           { color:            rgb(78,93,48) }
	span.color66_highlight { background-color: rgb(78,93,48) }

	span.color67           { color:            rgb(64,51,80) }
	span.color67_highlight { background-color: rgb(64,51,80) }

	span.color68           { color:            rgb(37,86,99) }
	span.color68_highlight { background-color: rgb(37,86,99) }

	span.color69           { color:            rgb(122,78,43) }
	span.color69_highlight { background-color: rgb(122,78,43) }";
            strResultOldWikiStyle = @"
/* Customize the styles of an entire Wiki by editing this stylesheet. */

/* Font Families */
	#containerTest span.Arial { font-family: Arial, Helvetica, sans-serif }
	#containerTest span.Helvetica { font-family: Helvetica, Arial, sans-serif }
	#containerTest span.ArialBlack { font-family: Arial Black, Gadget, sans-serif }
	#containerTest span.Comic { font-family: Comic Sans MS, cursive }
	#containerTest span.Courier { font-family: Courier, Courier New, monospace }
	#containerTest span.Georgia { font-family: Georgia, serif }
	#containerTest span.Impact { font-family: Impact, Charcoal, sans-serif }
	#containerTest span.Console { font-family: Lucida Console, Monaco, monospace }
	#containerTest span.Palatino { font-family: Palatino Linotype, Book Antiqua, Palatino, serif }
	#containerTest span.Tahoma { font-family: Tahoma, Geneva, sans-serif }
	#containerTest span.Times { font-family: Times New Roman, Times, serif }
	#containerTest span.Verdana { font-family: Verdana, Geneva, sans-serif }
	
/* Font Sizes */
	#containerTest span.LudicrousHuge { font-size: 128px }
	#containerTest span.OutrageouslyHuge { font-size: 64px }
	#containerTest span.VeryBig { font-size: 26px }
	#containerTest span.Big { font-size: 20px }
	#containerTest span.Small { font-size: 12px }
	#containerTest span.VerySmall { font-size: 10px }
	#containerTest span.Microscopic { font-size: 6px }
	
/* Paragraph Styles */
	/* Example: p.ExtraPadding { padding: 25px; } */
	
/* Heading Styles */
	/* Example: h1.HugeBlue { font-size:100px; color: blue; } */
	
/* Image Styles */
	#containerTest img.FloatLeft { float: left; }
	#containerTest img.FloatRight { float: right; }
	#containerTest img.Outset {
		border-top: 1px solid #C7C7C7;
		border-left: 1px solid #C7C7C7;
		border-right: 1px solid #444444;
		border-bottom: 1px solid #444444;
	}
	
/* Table Styles */
	#containerTest table.Basic { BORDER-COLLAPSE: collapse }
	#containerTest table.Basic TR TD { border:1px solid black; }
	#containerTest table.Basic TR TH { border:1px solid black; background-color: #B3EEEE; }
	
	#containerTest table.LightBlue { BORDER-COLLAPSE: collapse; }

	#containerTest table.LightBlue th {
		font: bold 12px Arial, Helvetica, Verdana, sans-serif;
		color: black;
		border: 1px solid black;
		background-color: #99C1E9;
		text-transform: uppercase;
		text-align: center;
		padding: 4px;
	}

	#containerTest table.LightBlue td {
		color: black;
		border: 1px solid black;
		background-color: #D6E6F6;
		padding: 4px;
		text-align: left;
	}

	#containerTest table.YellowHighlight { BORDER-COLLAPSE: collapse; }

	#containerTest table.YellowHighlight th {
		font: bold 12px Arial, Helvetica, Verdana, sans-serif;
		color: black;
		border: 2px solid white;
		background-color: #E9FDD6;
		text-transform: uppercase;
		text-align: center;
		padding: 4px;
	}

	#containerTest table.YellowHighlight td {
		color: black;
		border: 2px solid white;
		background-color: #FDFDD6;
		padding: 4px;
		text-align: left;
	}

	#containerTest table.DarkBold { BORDER-COLLAPSE: collapse;	}

	#containerTest table.DarkBold th {
		font: bold 14px Arial, Helvetica, Verdana, sans-serif;
		color: white;
		border: 1px solid black;
		background-color: black;
		text-transform: uppercase;
		text-align: center;
		padding: 4px;
	}

	#containerTest table.DarkBold td {
		font-weight: bold;
		color: #9BADBA;
		border: 1px solid black;
		background-color: #053353;
		padding: 4px;
		text-align: left;
	}

	#containerTest table td.Header { font-size: 20px; }
	#containerTest table td.Highlight { background-color: yellow; }

	#containerTest h1 { margin: 0; }
	
/* Palette Colors */
	#containerTest span.color10           { color:            rgb(255,255,255) }
	#containerTest span.color10_highlight { background-color: rgb(255,255,255) }

	#containerTest span.color11           { color:            rgb(0,0,0) }
	#containerTest span.color11_highlight { background-color: rgb(0,0,0) }

	#containerTest span.color12           { color:            rgb(250,243,232) }
	#containerTest span.color12_highlight { background-color: rgb(250,243,232) }

	#containerTest span.color13           { color:            rgb(31,73,125) }
	#containerTest span.color13_highlight { background-color: rgb(31,73,125) }

	#containerTest span.color14           { color:            rgb(92,131,180) }
	#containerTest span.color14_highlight { background-color: rgb(92,131,180) }

	#containerTest span.color15           { color:            rgb(192,80,77) }
	#containerTest span.color15_highlight { background-color: rgb(192,80,77) }

	#containerTest span.color16           { color:            rgb(157,187,97) }
	#containerTest span.color16_highlight { background-color: rgb(157,187,97) }

	#containerTest span.color17           { color:            rgb(128,102,160) }
	#containerTest span.color17_highlight { background-color: rgb(128,102,160) }

	#containerTest span.color18           { color:            rgb(75,172,198) }
	#containerTest span.color18_highlight { background-color: rgb(75,172,198) }

	#containerTest span.color19           { color:            rgb(245,157,86) }
	#containerTest span.color19_highlight { background-color: rgb(245,157,86) }

	#containerTest span.color20           { color:            rgb(216,216,216) }
	#containerTest span.color20_highlight { background-color: rgb(216,216,216) }

	#containerTest span.color21           { color:            rgb(127,127,127) }
	#containerTest span.color21_highlight { background-color: rgb(127,127,127) }

	#containerTest span.color22           { color:            rgb(187,182,174) }
	#containerTest span.color22_highlight { background-color: rgb(187,182,174) }

	#containerTest span.color23           { color:            rgb(199,209,222) }
	#containerTest span.color23_highlight { background-color: rgb(199,209,222) }

	#containerTest span.color24           { color:            rgb(214,224,236) }
	#containerTest span.color24_highlight { background-color: rgb(214,224,236) }

	#containerTest span.color25           { color:            rgb(239,211,210) }
	#containerTest span.color25_highlight { background-color: rgb(239,211,210) }

	#containerTest span.color26           { color:            rgb(230,238,215) }
	#containerTest span.color26_highlight { background-color: rgb(230,238,215) }

	#containerTest span.color27           { color:            rgb(223,216,231) }
	#containerTest span.color27_highlight { background-color: rgb(223,216,231) }

	#containerTest span.color28           { color:            rgb(210,234,240) }
	#containerTest span.color28_highlight { background-color: rgb(210,234,240) }

	#containerTest span.color29           { color:            rgb(252,230,212) }
	#containerTest span.color29_highlight { background-color: rgb(252,230,212) }

	#containerTest span.color30           { color:            rgb(191,191,191) }
	#containerTest span.color30_highlight { background-color: rgb(191,191,191) }

	#containerTest span.color31           { color:            rgb(114,114,114) }
	#containerTest span.color31_highlight { background-color: rgb(114,114,114) }

	#containerTest span.color32           { color:            rgb(162,157,150) }
	#containerTest span.color32_highlight { background-color: rgb(162,157,150) }

	#containerTest span.color33           { color:            rgb(143,164,190) }
	#containerTest span.color33_highlight { background-color: rgb(143,164,190) }

	#containerTest span.color34           { color:            rgb(173,193,217) }
	#containerTest span.color34_highlight { background-color: rgb(173,193,217) }

	#containerTest span.color35           { color:            rgb(223,167,166) }
	#containerTest span.color35_highlight { background-color: rgb(223,167,166) }

	#containerTest span.color36           { color:            rgb(206,221,176) }
	#containerTest span.color36_highlight { background-color: rgb(206,221,176) }

	#containerTest span.color37           { color:            rgb(191,178,207) }
	#containerTest span.color37_highlight { background-color: rgb(191,178,207) }

	#containerTest span.color38           { color:            rgb(165,213,226) }
	#containerTest span.color38_highlight { background-color: rgb(165,213,226) }

	#containerTest span.color39           { color:            rgb(250,206,170) }
	#containerTest span.color39_highlight { background-color: rgb(250,206,170) }

	#containerTest span.color40           { color:            rgb(165,165,165) }
	#containerTest span.color40_highlight { background-color: rgb(165,165,165) }

	#containerTest span.color41           { color:            rgb(89,89,89) }
	#containerTest span.color41_highlight { background-color: rgb(89,89,89) }

	#containerTest span.color42           { color:            rgb(125,121,116) }
	#containerTest span.color42_highlight { background-color: rgb(125,121,116) }

	#containerTest span.color43           { color:            rgb(87,118,157) }
	#containerTest span.color43_highlight { background-color: rgb(87,118,157) }

	#containerTest span.color44           { color:            rgb(132,162,198) }
	#containerTest span.color44_highlight { background-color: rgb(132,162,198) }

	#containerTest span.color45           { color:            rgb(207,123,121) }
	#containerTest span.color45_highlight { background-color: rgb(207,123,121) }

	#containerTest span.color46           { color:            rgb(181,204,136) }
	#containerTest span.color46_highlight { background-color: rgb(181,204,136) }

	#containerTest span.color47           { color:            rgb(159,140,183) }
	#containerTest span.color47_highlight { background-color: rgb(159,140,183) }

	#containerTest span.color48           { color:            rgb(120,192,212) }
	#containerTest span.color48_highlight { background-color: rgb(120,192,212) }

	#containerTest span.color49           { color:            rgb(247,181,128) }
	#containerTest span.color49_highlight { background-color: rgb(247,181,128) }

	#containerTest span.color50           { color:            rgb(140,140,140) }
	#containerTest span.color50_highlight { background-color: rgb(140,140,140) }

	#containerTest span.color51           { color:            rgb(63,63,63) }
	#containerTest span.color51_highlight { background-color: rgb(63,63,63) }

	#containerTest span.color52           { color:            rgb(87,85,81) }
	#containerTest span.color52_highlight { background-color: rgb(87,85,81) }

	#containerTest span.color53           { color:            rgb(23,54,93) }
	#containerTest span.color53_highlight { background-color: rgb(23,54,93) }

	#containerTest span.color54           { color:            rgb(69,98,135) }
	#containerTest span.color54_highlight { background-color: rgb(69,98,135) }

	#containerTest span.color55           { color:            rgb(144,60,57) }
	#containerTest span.color55_highlight { background-color: rgb(144,60,57) }

	#containerTest span.color56           { color:            rgb(117,140,72) }
	#containerTest span.color56_highlight { background-color: rgb(117,140,72) }

	#containerTest span.color57           { color:            rgb(96,76,120) }
	#containerTest span.color57_highlight { background-color: rgb(96,76,120) }

	#containerTest span.color58           { color:            rgb(56,129,148) }
	#containerTest span.color58_highlight { background-color: rgb(56,129,148) }

	#containerTest span.color59           { color:            rgb(183,117,64) }
	#containerTest span.color59_highlight { background-color: rgb(183,117,64) }

	#containerTest span.color60           { color:            rgb(127,127,127) }
	#containerTest span.color60_highlight { background-color: rgb(127,127,127) }

	#containerTest span.color61           { color:            rgb(38,38,38) }
	#containerTest span.color61_highlight { background-color: rgb(38,38,38) }

	#containerTest span.color62           { color:            rgb(62,60,58) }
	#containerTest span.color62_highlight { background-color: rgb(62,60,58) }

	#containerTest span.color63           { color:            rgb(15,36,62) }
	#containerTest span.color63_highlight { background-color: rgb(15,36,62) }

	#containerTest span.color64           { color:            rgb(46,65,90) }
	#containerTest span.color64_highlight { background-color: rgb(46,65,90) }

	#containerTest span.color65           { color:            rgb(96,40,38) }
	#containerTest span.color65_highlight { background-color: rgb(96,40,38) }

	#containerTest span.color66           { color:            rgb(78,93,48) }
	#containerTest span.color66_highlight { background-color: rgb(78,93,48) }

	#containerTest span.color67           { color:            rgb(64,51,80) }
	#containerTest span.color67_highlight { background-color: rgb(64,51,80) }

	#containerTest span.color68           { color:            rgb(37,86,99) }
	#containerTest span.color68_highlight { background-color: rgb(37,86,99) }

	#containerTest span.color69           { color:            rgb(122,78,43) }
	#containerTest span.color69_highlight { background-color: rgb(122,78,43) }";
            strResultOldWikiStyle_Actual = objSS.PrependSelector(strInputOldWikiStyle, strSelector);
            // actual result
            if (strResultOldWikiStyle_Actual != strResultOldWikiStyle)
            {
                return TestCSSScrubberRet;
            }
            // test PrependSelector with at-rules
            // input: at rules
            // at-rules are valid selectors, but don't count when they are keywords like @media
            strInputAtRule = @"
		span { font-color: blue; }
		@media {
			span { font-weight: bold; }
		}
		span { font-size: 15px; }
		";
            // expected result
            strResultAtRule = @"
		#containerTest span { font-color: blue; }
		@media {
			#containerTest span { font-weight: bold; }
		}
		#containerTest span { font-size: 15px; }
		";
            strResultAtRule_Actual = objSS.PrependSelector(strInputAtRule, strSelector); // actual result
            if (strResultAtRule_Actual != strResultAtRule)
            {
                UnitTestError("testCSSScrubber", "PrependSelector", strInputAtRule, strResultAtRule_Actual, strResultAtRule);
            }
            else
            {
                // success!
                TestCSSScrubberRet = Wasabi.Runtime.Conversion.CStr((object)true);
            }
            return TestCSSScrubberRet;
        }
    }
}
