/*
 * Writes a stylesheet as text to the response. GenCSS first loads the requested language, then
 * fills local strings with colors, font lists and ready-made border and declaration fragments. It
 * then streams a long run of CSS rules to Response, splicing those locals in between literal
 * chunks. Two integer widths in em are the only numeric inputs, and the bug-view sizes are worked
 * out from them as the text is written. Output order matters, because later CSS rules override
 * earlier ones of equal specificity, and the final section is wrapped in @media print unless the
 * request sets fForceMediaPrint.
 */
using System;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa {
    internal partial class __Global : GlobalBase {
        [PictureAttribute] internal void GenCSS() {
            // Raw value of the lang query-string parameter. It is read once and passed straight to
            // LoadLanguageExplicit with no checking here, and nothing else in the method reads it.
            String lang;
            // These locals hold CSS text, not numbers. Each one is spliced in verbatim, so it has
            // to be valid in the spot where it lands: a bare color, a font list, a border
            // shorthand or a run of declarations ending in a semicolon.
            String FB_COLOR_PAGE_BG2;
            String FB_COLOR_PAGE_LINK_VISITED;
            String FB_COLOR_PAGE_LINK;
            String FB_COLOR_FAVORITES;

            // Font lists are written after font-family: or after a size in the font shorthand.
            // Each must stay a comma-separated list with multiword names quoted, as 'Times New
            // Roman' is.
            String FB_FONT_FAMILY_SANSERIF;
            String FB_FONT_FAMILY_SERIF;
            String FB_FONT_FAMILY_PLAIN;
            String FB_FONT_FAMILY_PLAIN_BOLD;
            String FB_FONT_FAMILY_UI;
            String FB_FONT_FAMILY_MONOSPACE;
            String FB_FONT_FAMILY_TEXTFIELD;
            String FB_FONT_FAMILY_BUTTON;

            String FB_PANEL_HEADER_COLOR_PAGE_BG;
            String FB_PANEL_HEADER_COLOR;
            String FB_PANEL_HEADER_COLOR_LINK;
            String FB_HIGHLIGHT_COLOR;
            String FB_WELCOME_COLOR_PAGE_BG;
            String FB_WELCOME_COLOR;
            String FB_WELCOME_COLOR_LINK;
            String FB_PANEL_HEADER_BORDER;

            String FB_GRID_ROW_COLOR_PAGE_BG;
            String FB_GRID_ROW_BORDER_COLOR;
            String FB_GRID_ROW_BORDER;
            String FB_GRID_ROW_ALT_COLOR_PAGE_BG;

            String FB_CSS_TABLE_1_BORDER_COLOR;
            String FB_CSS_TABLE_1_COLOR;
            String FB_CSS_TABLE_1_COLOR_BG;
            String FB_CSS_TABLE_1_COLOR_COL;
            String FB_CSS_TABLE_1_COLOR_COL_BG;
            String FB_CSS_TABLE_1_COLOR_ACTIVE;
            String FB_CSS_TABLE_1_COLOR_ACTIVE_BG;
            String FB_CSS_TABLE_1_COLOR_BUTTON;

            String FB_CSS_LINK_COLOR;
            String FB_CSS_LINK_COLOR_VISITED;

            String FB_CSS_SMALL_PRINT_COLOR_PAGE_BG;
            String FB_CSS_SMALL_PRINT_COLOR;

            String FB_CSS_DIVIDER_COLOR;
            String FB_CSS_HEADLINE_COLOR;

            String FB_CSS_TERMINAL_COLOR;
            String FB_CSS_TERMINAL_COLOR_BG;

            String FB_CSS_ERROR_MSG_COLOR;

            String FB_CSS_RULER_DARK_COLOR;
            String FB_CSS_RULER_NONE;
            String FB_CSS_RULER_LIGHT;
            String FB_CSS_FRAME_NONE;
            String FB_CSS_EDITBOX_NONE;

            String bgColor;
            String toolbarBackgroundColor;
            String toolbarBackground;
            String textboxBorder;
            String textboxBorderWhite;
            String buttonBorderDark;
            String toolbarStyle;
            String buttonBorderStyle;

            // These are the only numeric locals. Every em width in the bug view is computed from
            // them as the text is written, so changing either one shifts all of those widths
            // together.
            int bugViewWidth;
            int bugViewSideWidth;
            String FB_CSS_LABEL_COLOR;
            String FB_CSS_GRID_LINK_COLOR_VISITED;
            String FB_CSS_SEE_ALSO_LINK_COLOR_VISITED;
            String FB_CSS_GRID_ATTR_COLOR;

            // The language is loaded before the first Response.Write. FB_LANGUAGE, which is tested
            // near the end to add en-us navigation spacing, is therefore read only after this call
            // has run.
            lang = Request["lang"];
            LoadLanguageExplicit(lang, "en-us");

            // White. FB_WELCOME_COLOR_PAGE_BG is an alias of it, and it is also written directly
            // as the messageBar text color, the messageBar hover background and the popFilterOpt
            // background.
            FB_COLOR_PAGE_BG2 = "rgb(255,255,255)";
            // These two page-link colors are written only into the td.actionButtons borders. The
            // darker visited color goes on the right and bottom edges and the lighter link color
            // on the top and left, which gives the cell a raised edge.
            FB_COLOR_PAGE_LINK_VISITED = "rgb(2,57,83)";
            FB_COLOR_PAGE_LINK = "rgb(46,134,160)";
            // Pale yellow background of firstTimeLogOnTip, ccChargeNoteTip, hoverBugTip,
            // popWarning, helpbox, hotkeyHelper, editSnippetHelper and graphPrintTip.
            FB_COLOR_FAVORITES = "rgb(255,255,179)";

            // FB_FONT_FAMILY_SANSERIF and FB_FONT_FAMILY_TEXTFIELD hold the same list but are
            // separate strings, so editing one leaves the other alone. FB_FONT_FAMILY_BUTTON, by
            // contrast, is an alias of TEXTFIELD and follows it.
            FB_FONT_FAMILY_SANSERIF = "Helvetica,Arial,sans-serif";
            // Despite its name, this list holds only sans-serif faces. It is written for
            // articleBar, skinnyButton, #navTop, the #searchFor box, #belowBanner links and
            // #listNav.
            FB_FONT_FAMILY_SERIF = "Tahoma,Verdana,Helvetica,sans-serif";
            // The only serif list. It is written once, as the font-family of the
            // #www-obdalor-com-dratara rule; much of the other text uses FB_FONT_FAMILY_PLAIN_BOLD
            // instead.
            FB_FONT_FAMILY_PLAIN = "'Cambria',Georgia,'Times New Roman',Times,serif";
            FB_FONT_FAMILY_PLAIN_BOLD = "Verdana,Helvetica,Arial,sans-serif";
            // FB_FONT_FAMILY_UI is an alias of the Verdana list, not a value of its own. Changing
            // PLAIN_BOLD therefore also changes #mainArea, #fbsidebar, ghostFont, headerBar, the
            // snippet classes and popFilterOpt text.
            FB_FONT_FAMILY_UI = FB_FONT_FAMILY_PLAIN_BOLD;
            // The monospace list is used for dialog textareas, textarea.dlg, textarea.bug and
            // textarea.smallBug, and the file-diff add, change and delete cells.
            FB_FONT_FAMILY_MONOSPACE = "Monaco,'Courier New',Courier,monospace";
            FB_FONT_FAMILY_TEXTFIELD = "Helvetica,Arial,sans-serif";
            FB_FONT_FAMILY_BUTTON = FB_FONT_FAMILY_TEXTFIELD;

            // #E0E9F1 is the light panel fill (banner, miniLogOn, chunk tokens,
            // fieldPaletteHeader, discussSearch, articleBar). #B1C9DD is the stronger border and
            // hover shade. FB_HIGHLIGHT_COLOR repeats #B1C9DD as a separate literal, and both hex
            // values also appear as literals inside some rule strings further down, so changing
            // the palette here does not reach those places.
            FB_PANEL_HEADER_COLOR_PAGE_BG = "#E0E9F1";
            FB_PANEL_HEADER_COLOR = "#B1C9DD";
            FB_PANEL_HEADER_COLOR_LINK = "rgb(0,0,0)";
            FB_HIGHLIGHT_COLOR = "#B1C9DD";
            // These welcome colors drive the popup menus. The page background is the popup fill,
            // FB_WELCOME_COLOR_LINK is the link text and FB_WELCOME_COLOR is the hover fill.
            // FB_WELCOME_COLOR is also the hover fill in fieldPaletteContent and
            // a.favoritesHeadline.
            FB_WELCOME_COLOR_PAGE_BG = FB_COLOR_PAGE_BG2;
            FB_WELCOME_COLOR = FB_HIGHLIGHT_COLOR;
            FB_WELCOME_COLOR_LINK = "rgb(0,0,0)";
            // A full border shorthand, 2px solid #B1C9DD, so it must be written after border:,
            // border-top: or border-bottom: and never after a color property. The articleBar and
            // #banner rules write it that way.
            FB_PANEL_HEADER_BORDER = "2px solid " + FB_PANEL_HEADER_COLOR;

            // A neutral palette used by td.appPlanHover, td.appPlanSelected, the .neutral variant
            // of #banner and its nav hovers, and the app-section boxes. It parallels the
            // panel-header palette above, and FB_GRID_ROW_BORDER comes out as 2px solid #D2D1CF.
            FB_GRID_ROW_COLOR_PAGE_BG = "#F8F6F2";
            FB_GRID_ROW_BORDER_COLOR = "#D2D1CF";
            FB_GRID_ROW_BORDER = "2px solid " + FB_GRID_ROW_BORDER_COLOR;
            FB_GRID_ROW_ALT_COLOR_PAGE_BG = "#D2D1CF";

            // Going by where each is written: COLOR_COL (#0F5491) is the general link and
            // button-text color and COLOR_COL_BG (#993388) the visited-link color. COLOR_BG
            // (#666666) is a gray text color for instructions and small print, and COLOR_ACTIVE
            // and COLOR_ACTIVE_BG are the normal and alternate grid-row fills. COLOR_BUTTON
            // (#8FB3D4) borders text fields and the search controls, and BORDER_COLOR becomes
            // FB_CSS_TERMINAL_COLOR.
            FB_CSS_TABLE_1_BORDER_COLOR = "#979797";
            FB_CSS_TABLE_1_COLOR = "#AAB3B6";
            FB_CSS_TABLE_1_COLOR_BG = "#666666";
            FB_CSS_TABLE_1_COLOR_COL = "#0F5491";
            FB_CSS_TABLE_1_COLOR_COL_BG = "#993388";
            FB_CSS_TABLE_1_COLOR_ACTIVE = "#FBFBFB";
            FB_CSS_TABLE_1_COLOR_ACTIVE_BG = "#EBF0F4";
            FB_CSS_TABLE_1_COLOR_BUTTON = "#8FB3D4";

            // No a:link rule uses this red. It reaches the page through FB_CSS_TERMINAL_COLOR_BG
            // and directly as the div.discussReview border, while the visited variant reaches it
            // only through FB_CSS_ERROR_MSG_COLOR.
            FB_CSS_LINK_COLOR = "#FF0000";
            FB_CSS_LINK_COLOR_VISITED = "#D7191C";

            // #F0EDE6 becomes toolbarBackgroundColor below, so it fills toolbars, table header
            // cells and the list-header corners. #F2F0EA, a slightly different shade, is the
            // bug-event footer and bulk-reply token background.
            FB_CSS_SMALL_PRINT_COLOR_PAGE_BG = "#F0EDE6";
            FB_CSS_SMALL_PRINT_COLOR = "#F2F0EA";

            // Aliases rather than new values. The divider is the light panel fill, used for
            // div.emailHeader, and FB_CSS_HEADLINE_COLOR resolves to rgb(0,0,0). Every headline,
            // p.dlg, popup border and td.actionButtons background that takes it is therefore
            // black.
            FB_CSS_DIVIDER_COLOR = FB_PANEL_HEADER_COLOR_PAGE_BG;
            FB_CSS_HEADLINE_COLOR = FB_PANEL_HEADER_COLOR_LINK;

            // FB_CSS_TERMINAL_COLOR (#979797) grays .disabled text and disabled dlgButtons.
            // FB_CSS_TERMINAL_COLOR_BG is the red of .error, errorLabel, errorMessage and the 2px
            // error borders, and FB_CSS_ERROR_MSG_COLOR colors .graphError.
            FB_CSS_TERMINAL_COLOR = FB_CSS_TABLE_1_BORDER_COLOR;
            FB_CSS_TERMINAL_COLOR_BG = FB_CSS_LINK_COLOR;
            FB_CSS_ERROR_MSG_COLOR = FB_CSS_LINK_COLOR_VISITED;

            // bgColor is used only inside FB_CSS_RULER_NONE. Despite its name, that ruler is a
            // visible 1px light border, and RULER_LIGHT is the one built from the dark color.
            bgColor = "#F1E9D6";
            FB_CSS_RULER_DARK_COLOR = "#7E8276";

            FB_CSS_RULER_NONE = "1px solid " + bgColor;
            FB_CSS_RULER_LIGHT = "1px solid " + FB_CSS_RULER_DARK_COLOR;
            // A run of four border declarations, each ending in a semicolon, meant to go where
            // declarations go inside a rule body. The popup menus, messageBar hover, popFilterOpt,
            // editSnippetHelper and .fourBorders write it there. Top and left get the light ruler
            // and right and bottom the dark one, so the frame looks raised; for example it
            // contains border-right: 1px solid #7E8276. The tabs inside it are ordinary CSS
            // whitespace.
            FB_CSS_FRAME_NONE = " border-left:\t\t" + FB_CSS_RULER_NONE + "; border-top:\t\t    " + FB_CSS_RULER_NONE + "; border-right:\t\t" + FB_CSS_RULER_LIGHT + "; border-bottom:\t\t" + FB_CSS_RULER_LIGHT + "; ";
            // Also a declaration run. It is written into the hr rules of .popupMenu and
            // .popFilterOpt and leaves only a 1px #D8D8D8 bottom border, so each hr shows as one
            // light line with 5px side margins.
            FB_CSS_EDITBOX_NONE = " border-style: solid; border-color: #D8D8D8; border-width: 0px 0px 1px 0px; margin-left: 5px; margin-right: 5px; ";

            toolbarBackgroundColor = FB_CSS_SMALL_PRINT_COLOR_PAGE_BG;
            // A background shorthand value (color, image URL, repeat and position), so it is valid
            // only after background:. Every use below writes it there, and written after
            // background-color the whole declaration would be ignored.
            toolbarBackground = toolbarBackgroundColor + " url(" + StaticContentUrl("images/bg3d.gif") + ") repeat-x 0 center";
            // textboxBorder and buttonBorderDark are the light and dark halves of the button bevel
            // below. textboxBorderWhite is the lighter edge of action buttons and the border color
            // of grid cells.
            textboxBorder = "#ADABA8";
            textboxBorderWhite = "#D6D6D6";
            buttonBorderDark = "#8C8B89";
            // A declaration run that starts with a space and ends with "; ", so it can follow
            // another declaration directly. It is written once, into .bugWindowItems
            // .windowHeading.
            toolbarStyle = " background:     " + toolbarBackground + "; color:          black; border-top:     0; border-left:    0; ";
            // A bevel: top and left take the lighter textboxBorder and right and bottom the darker
            // buttonBorderDark. It is written into .dlgButton and .skinnyButton and into
            // a.notify-report-link.
            buttonBorderStyle = " border-top:    1px solid " + textboxBorder + "; border-left:   1px solid " + textboxBorder + "; border-right:  1px solid " + buttonBorderDark + "; border-bottom: 1px solid " + buttonBorderDark + "; ";

// The first output is a bare line break. The CSS rules start with #BugFields, after the numeric
// widths and the late colors are set.
Response.Write("\r\n");
// Both widths are held as ints. Sums below such as bugViewSideWidth - 4.5 mix an int with a double
// literal and so produce a double, while int-only sums stay whole numbers when written.
bugViewWidth = Conversion.Int(FB_CSS_BUG_VIEW_WIDTH_EM);
bugViewSideWidth = Conversion.Int(FB_CSS_BUG_VIEW_SIDE_WIDTH_EM);
// These four colors are set after the first write but before any rule uses them. LABEL_COLOR is
// the dark gray of field labels, GRID_LINK_COLOR_VISITED the case-number link color,
// SEE_ALSO_LINK_COLOR_VISITED the muted date, status and change text, and GRID_ATTR_COLOR the bug
// view's outer border.
FB_CSS_LABEL_COLOR = "rgb(38,38,38)";
FB_CSS_GRID_LINK_COLOR_VISITED = "#39668E";
FB_CSS_SEE_ALSO_LINK_COLOR_VISITED = "#68615E";
FB_CSS_GRID_ATTR_COLOR = "#C7C7C7";
// The bug-view rules begin here. .buttonbar pairs clear: both with overflow: hidden, so its
// floated .nextprev block stays inside the bar instead of spilling below it.
Response.Write("\r\n\r\n\t#BugFields, #BugMeta { margin-left: auto; margin-right: auto; }\r\n\t#BugFields { position: relative; top: -4px; padding-bottom: 7px; }\r\n\t#BugFields .biglist, #BugMeta .biglist { width: 100% }\r\n\r\n    .buttonbar { width: 100%; background: ");
Response.Write(toolbarBackgroundColor);
// Properties written with a leading star, such as *top and *height, are the well-known hack that
// only Internet Explorer 7 and older read; other browsers drop them as invalid. The actionButton2
// inputs lose their border and background, so they look like plain links in
// FB_CSS_TABLE_1_COLOR_COL.
Response.Write("; clear: both; overflow: hidden; padding-top: 1px; }\r\n    .buttonbar .nextprev { float: left; width:60px; margin-left: 0.5em; padding-top:2px; padding-left: 4px; }\r\n\t.buttonbar .nextprev img { padding-top: 1px; }\r\n            .buttonbar .nextprev .starEmpty, .buttonbar .nextprev .starFull { position: relative; *top:-2px; }\r\n                .buttonbar .nextprev .starEmpty img, .buttonbar .nextprev .starFull img { vertical-align: middle; }\r\n            .buttonbar .nextprev #viewPreviousTop { margin-left: 2px; }\r\n    .buttonbar .buttons { margin-left: 50px; text-align: right; margin-right: 1em; *height: 21px; }\r\n\t.buttonbar .buttons input.actionButton2 { border: none; width: auto; background: none; cursor: hand; color: ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL);
Response.Write("; margin-left: 0.5em; font-weight: normal; }\r\n\t.buttonbar .buttons input { outline: none; }\r\n\t.buttonbar .buttons a { border: none; width: auto; background: none; cursor: hand; color: ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL);
Response.Write("; margin-left: 0.5em; font-weight: bold; text-decoration: none; }\r\n\t.buttonbar .buttons a.icon { margin-right: -0.5em; }\r\n\t.buttonbar .buttons a:hover { text-decoration: underline; }\r\n\t.buttonbar .buttons a img { vertical-align: middle; text-decoration: none; padding-right: 0.2em; padding-bottom: 4px; padding-top: 2px; width: 13px; height: 13px; }\r\n\t.buttonbarBottom .buttons { padding-right: 16px; } /* Make space for sizer */\r\n\t.buttonbar { min-height: 20px; }\r\n\r\n    #bugviewContainer { width: 100%; border: 1px solid ");
Response.Write(FB_CSS_GRID_ATTR_COLOR);
Response.Write("; overflow: hidden; background-color: ");
Response.Write(FB_CSS_TABLE_1_COLOR_ACTIVE);
// The container is shifted 7px up and 7px left, and div.bugShadowBottom further down is moved 7px
// right. Changing one offset without the other moves the box relative to its shadow images.
Response.Write("; position:relative; top:-7px; left:-7px;}\r\n    #bugviewContainer .top { clear: both; width: 100%; min-height: 6em; }\r\n\t#bugviewContainer .side { clear: left; float: left; margin-left: 0.4em; margin-right: 0.4em; overflow: hidden; }\r\n    #bugviewContainer .bugevents { margin-right: 0.9em; }\r\n\t#bugviewContainer .fixAlignment { height: 1px; overflow: hidden; visibility: hidden; clear: both; }\r\n    #bugviewContainer .dtRow input { width: ");
// The side-column date inputs are 4.5em narrower than the side width. For example, a side width of
// 20 writes 15.5em, marked !important so it beats other input widths.
Response.Write(bugViewSideWidth - 4.5);
Response.Write("em !important; vertical-align: middle; margin-bottom: 1px; }\r\n    .dtRow img { vertical-align: middle; margin: 0 0 2px 2px; padding: 0; }\r\n    #bugviewContainer .dlgCheckbox div { display: inline; }\r\n    #bugviewContainer .dlgCheckbox input { width: auto !important; vertical-align: middle; }\r\n    \r\n    #bugviewContainer hr { border-left: 0px; border-top: 1px solid ");
Response.Write(textboxBorder);
// The case-number block floats left at a fixed 8.5em height beside the title area. Its links keep
// the same color in the visited state, so the number does not change color after it has been
// opened.
Response.Write("; height: 1px; text-align: left; }\r\n\r\n    #bugviewContainer .top .ixBug { margin-left: 0.4em; height: 8.5em; float: left; color: ");
Response.Write(FB_CSS_GRID_LINK_COLOR_VISITED);
Response.Write("; font-family: ");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write("; padding: 0; }\r\n    #bugviewContainer .top .ixBugNewEmail { height: 6em; }\r\n    #bugviewContainer .top .ixBug a { text-decoration: none; font-weight: bold; color:");
Response.Write(FB_CSS_GRID_LINK_COLOR_VISITED);
Response.Write("; }\r\n    #bugviewContainer .top .ixBug a:visited { color:");
Response.Write(FB_CSS_GRID_LINK_COLOR_VISITED);
// The ixBug1 to ixBug5 classes all give 3.8em, ixBug6 gives 3.5em and ixBug7 gives 3.0em, so only
// the last two shrink the number.
Response.Write("; }\r\n    #bugviewContainer .top .ixBug a:hover { text-decoration: underline; }\r\n    #bugviewContainer .top .ixBug1 { font-size: 3.8em; }\r\n    #bugviewContainer .top .ixBug2 { font-size: 3.8em; }\r\n    #bugviewContainer .top .ixBug3 { font-size: 3.8em; }\r\n    #bugviewContainer .top .ixBug4 { font-size: 3.8em; }\r\n    #bugviewContainer .top .ixBug5 { font-size: 3.8em; }\r\n    #bugviewContainer .top .ixBug6 { font-size: 3.5em; }\r\n    #bugviewContainer .top .ixBug7 { font-size: 3.0em; }\r\n    #bugviewContainer .top .plugins .plugin { float: left; width: 100%; }\r\n\r\n\t#bugviewContainer .top .idTitleProjectAndArea { position:relative; min-height:9em; }\r\n    #bugviewContainer .top .title { font-size: 2.1em; font-family: ");
Response.Write(FB_FONT_FAMILY_SANSERIF);
Response.Write("; letter-spacing: -0.5px; padding: 3px 0; }\r\n    #bugviewContainer .top .subtitle { }\r\n    #bugviewContainer .top .subtitle .fixfor { color: ");
Response.Write(FB_CSS_SEE_ALSO_LINK_COLOR_VISITED);
Response.Write("; }\r\n    #bugviewContainer .top #statusbarspacer { padding-top:1em; }\r\n    #bugviewContainer .top .statusbar { color: ");
Response.Write(FB_CSS_SEE_ALSO_LINK_COLOR_VISITED);
Response.Write("; padding-top:1em; }\r\n    #bugviewContainer .top .statusbar .status { color: #000000; }\r\n    #bugviewContainer .top .plugins.view { width:100%; }\r\n    #bugviewContainer .top .plugins.view label { width: 100%; font-weight: bold; color: ");
Response.Write(FB_CSS_LABEL_COLOR);
Response.Write("; font-size:11px; display: block; background-color: #E9E9E9; border-left: 1px solid #C0C0C0; border-top: 1px solid #C0C0C0; padding: 1px 2px 2px; }\r\n    #bugviewContainer .top .plugins.view .content { font-size: 11px; margin: 1px 0; overflow-x: auto; min-height: 6ex; }\r\n\t#bugviewContainer .bugFields { padding-right: 1em; }\r\n\r\n    ");
// Items 1 and 2 each take 31% plus 2% padding, 33% each, so two fill 66% of the row. Item 3 is
// 100% wide and therefore wraps onto its own line, and item 0 is not displayed.
Response.Write("\r\n    .bugTopItem0 { display: none; }\r\n    .bugTopItem1 { width: 31%; float: left; padding-right: 2%; margin-top: 2px; }\r\n    .bugTopItem2 { width: 31%; float: left; padding-right: 2%; margin-top: 2px; }\r\n    .bugTopItem3 { width: 100%; float: left; margin-top: 2px; } ");
// row2, row3, row4 and rowPlugin are each 31% plus 2% padding, so three of them fit in 99% of a
// line and a fourth wraps. row1 takes 97% on its own.
Response.Write("\r\n\r\n    .top .view .bugClear { padding-top: 0.5em; clear: both; }\r\n\r\n    #bugviewContainer .top .field { float: left; margin-top: 0.5em; }\r\n        #bugviewContainer .top .field label { font-size: 11px; font-weight: bold; }\r\n        #bugviewContainer .top .field .content { font-size: 11px; margin-left: 1ex; margin-right: 2em; display: inline; }\r\n\t#bugviewContainer .top .field .block { display: block; margin-left: 1em; }\r\n\r\n    #bugviewContainer .top select, \r\n\t\t#bugviewContainer .top .bugEditing, \r\n\t\t#bugviewContainer .top .dlg, \r\n\t\t#bugviewContainer .top .wrapper { width: 100%; }\r\n    #bugviewContainer .top .row1 { width: 97%; float: left; margin-right: 0em; }\r\n    #bugviewContainer .top .row2, #bugviewContainer .top .rowPlugin { width: 31%; float: left; padding-right: 2%; margin-top: 2px; }\r\n\r\n    #bugviewContainer .top .row3 { width: 31%; float: left; padding-right: 2%; margin-top: 2px; }\r\n    #bugviewContainer .top .row4 { width: 31%; float: left; padding-right: 2%; margin-top: 2px; } \r\n    #bugviewContainer .top label { font-size: 0.8em; }\r\n    #bugviewContainer .top .row1 .content input { font-weight: bold; font-size: 13px; font-family: ");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(" }\r\n    #bugviewContainer .top .row3 .content { }\r\n    #bugviewContainer .top #elDuplicatesEdit { }\r\n    #bugviewContainer .top .plugins .edit { width:100%; }\r\n    #bugviewContainer .top .dlgCheckbox { margin-top: 1em; margin-bottom: -1em; }\r\n    #bugviewContainer .top .dlgCheckbox .content { margin-left: 1em; }\r\n\r\n    #bugviewContainer .side select,\r\n\t\t#bugviewContainer .side .bugEditing,\r\n\t\t#bugviewContainer .side .dlg,\r\n\t\t#bugviewContainer .side .wrapper { width: ");
// The side column's selects, edit fields and wrappers are 2.4em narrower than the column. For
// example, a side width of 20 writes 17.6em.
Response.Write(bugViewSideWidth - 2.4);
Response.Write("em; }\r\n    #bugviewContainer .side .label { font-weight: bold; color: ");
Response.Write(FB_CSS_LABEL_COLOR);
Response.Write("; }\r\n    #bugviewContainer .side label { font-weight: bold; color: ");
Response.Write(FB_CSS_LABEL_COLOR);
// The parent and child case links get padding-left: 1em with text-indent: -1em. That is a hanging
// indent: the first line starts at the left edge and wrapped lines are indented by 1em.
Response.Write("; font-size:11px; }\r\n    #bugviewContainer .side .content { padding-left: 1em; padding-bottom: 1em; padding-right: 1em; padding-top: 1px; font-size:11px; }\r\n    #bugviewContainer .side .content input.bugEditing,\r\n\t\t#bugviewContainer .side .content select.bugEditing,\r\n\t\t#bugviewContainer .side .content select.dlg { width: 100%; }\r\n    #bugviewContainer .side .block { margin-bottom: 1em; }\r\n    #bugviewContainer .side .dlgCheckbox { margin-bottom: 1em; }\r\n\t#bugviewContainer .side span.children a, #bugviewContainer .side span.parent a { display: block; padding-left: 1em; text-indent: -1em; }\r\n\t#bugviewContainer .side span.children span.subcasesToggle a { display: inline; padding-left: 0; text-indent: 0; }\r\n\r\n    #bugviewContainer .bugevents .bugevent { margin-bottom: 1em; overflow: hidden; }\r\n    #bugviewContainer .bugevents .bugevent .summary .date a { font-size: 10px; text-decoration: none; color: ");
Response.Write(FB_CSS_SEE_ALSO_LINK_COLOR_VISITED);
Response.Write("; }\r\n    #bugviewContainer .bugevents .bugevent .summary .action { color: ");
Response.Write(FB_CSS_LABEL_COLOR);
Response.Write("; font-weight: bold; font-size: 11px;}\r\n    #bugviewContainer .bugevents .bugevent .summary .date { color: ");
Response.Write(FB_CSS_SEE_ALSO_LINK_COLOR_VISITED);
Response.Write("; }\r\n    #bugviewContainer .bugevents .emailHeaderValue { margin-left: ");
// Written as a bare number with em appended, so FB_CSS_EMAIL_HEADER_WIDTH_EM must hold a plain
// number. div.emailHeaderName further down floats left at the same em width, so this margin starts
// the value column exactly where the name column ends.
Response.Write(FB_CSS_EMAIL_HEADER_WIDTH_EM);
Response.Write("em; margin-right: 0em; }\r\n    #bugviewContainer .bugevents .emailHeaderValue select { width: 100%; }\r\n    #bugviewContainer .bugevents .emailHeaderValue>span>input { width: 98%; margin-bottom: 1px; }\r\n    #bugviewContainer .bugevents .bugevent .changes { font-size: 10px; color: ");
Response.Write(FB_CSS_SEE_ALSO_LINK_COLOR_VISITED);
Response.Write("; padding-left: 2em; }\r\n    #bugviewContainer .bugevents .bugevent .footer { border-top: 1px solid ");
Response.Write(textboxBorder);
Response.Write("; background: ");
Response.Write(FB_CSS_SMALL_PRINT_COLOR);
Response.Write("; padding: 0.2em 0 0.2em 0; }\r\n    #bugviewContainer .bugevents .bugevent .footer .actionButton2 { float: left; margin-left: 0.4em; margin-top: 0.2em; }\r\n    #bugviewContainer .bugevents .bugevent .attach { text-align: right; padding-top: 0.4em; }\r\n    #bugviewContainer .bugevents .bugevent .attach img { vertical-align: text-bottom; padding-right: 0.4em; }\r\n    #bugviewContainer .bugevents .bugevent .dropShadow img { *position:static; }\r\n    #bugviewContainer .bugevents .bugevent .body { font-size: 14px; margin:0; padding:0;  }\r\n    #bugviewContainer .bugevents .bugevent .editable { border: 1px solid ");
Response.Write(textboxBorder);
Response.Write("; font-size:12px; overflow: hidden; }\r\n    #bugviewContainer .bugevents .bugevent .body textarea { \r\n\t\tfont-size: 1em; border: 1px solid ");
Response.Write(textboxBorder);
Response.Write("; \r\n\t\twidth: 100%;\r\n\t}\r\n    #bugviewContainer .bugevents .bugevent .body .bugTip { width: ");
// The tip inside an event body fills what is left beside the side column. For example, widths of
// 60 and 20 give 60 - 20 - 2.5 = 37.5em; email bodies reset it to auto just after.
Response.Write(bugViewWidth - bugViewSideWidth - 2.5);
Response.Write("em; }\r\n    #bugviewContainer .bugevents .bugevent .body .emailBody .bugTip { width: auto; }\r\n    #bugviewContainer .bugevents .bugevent .body { margin-top: 2px; margin-bottom: 0.2em; }\r\n    #bugviewContainer .bugevents .bugevent .noteResolvesChildren { padding:0.3em; font-size:11px; font-weight:bold; color:");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
Response.Write("; clear:both; float:left; }\r\n    #bugviewContainer .bugevents .bugevent .noteResolvesChildren #fRecurseBugChildren { position:relative; top:2px; }\r\n\r\n\t/* Horizontal scrolling for wide bugevent text */\r\n    #bugviewContainer .bugevents .bugevent .body, \r\n\t#bugviewContainer .bugevents .bugevent .body .email .emailBody\r\n\t{\r\n\t\tword-wrap: break-word;\r\n\t\toverflow-x: auto;\r\n\t\t* overflow: visible;\r\n\t}\r\n\r\n\t.wideTextareaWrapper\r\n\t{\r\n\t\tpadding-right: 4px;\t/* Account for 2px padding on left and right */\r\n\t\toverflow: hidden;\r\n\t}\r\n\t\r\n\t.wideInputWrapper\r\n\t{\r\n\t\tpadding-right: 6px; /* Account for 2px padding and 1px border on left and right */\r\n\t}\r\n\r\n\t.emailHeaderValue .wideInputWrapper\r\n\t{\r\n\t\toverflow: hidden; /* Addresses a frustrating IE6/7 margin inheritance bug */\r\n\t\tdisplay: block; \r\n\t}\r\n\r\n\r\n\t/* Bug view shadow */\r\n\tdiv.bugShadowBottom { \r\n\t\tbackground: url('");
// The drop shadow is drawn with five images: a repeating bottom edge, a repeating right edge and
// three corners. Each class gets one image, so the shadow needs nested elements that carry all
// five classes.
Response.Write(StaticContentUrl("images/dropBottomRepeat.png"));
Response.Write("') repeat-x bottom right; \r\n\t\tmargin-left:auto; margin-right:auto; position:relative; left: 7px;}\r\n\tdiv.bugShadowRight { background: url('");
Response.Write(StaticContentUrl("images/dropRightRepeat.png"));
Response.Write("') repeat-y bottom right; }\r\n\tdiv.bugShadowBL { background: url('");
Response.Write(StaticContentUrl("images/dropBLCorner.png"));
Response.Write("') no-repeat bottom left; }\r\n\tdiv.bugShadowUR { background: url('");
Response.Write(StaticContentUrl("images/dropURCorner.png"));
Response.Write("') no-repeat top right; }\r\n\tdiv.bugShadowBR { background: url('");
Response.Write(StaticContentUrl("images/dropBRCorner.png"));
// Properties written with a leading underscore, such as _margin-left, are the well-known hack that
// only Internet Explorer 6 and older read. Everything in this block therefore sets fixed em widths
// for that browser alone.
Response.Write("') no-repeat bottom right; }\r\n\r\n\t/* IE6 tweaks */\r\n    #bugviewContainer .top #elDuplicatesEdit { _margin-left: ");
// Dividing by 2.0 instead of 2 keeps the half: a side width of 21 gives 10.5 + 0.4 = 10.9em, where
// integer division would have dropped the .5.
Response.Write(bugViewSideWidth / 2.0 + 0.4);
Response.Write("em; }\r\n    #bugviewContainer .fixAlignment { _clear: none; _height:3px; }\r\n    #bugviewContainer .top .idTitleProjectAndArea { _float:right; _margin-left:0; _width: ");
// For example, widths of 60 and 20 give 60 - 20 - 0.8 = 39.2em for the title, project and area
// block.
Response.Write(bugViewWidth - bugViewSideWidth - 0.8);
Response.Write("em; }\r\n    #bugviewContainer .bugevents .bugevent p.bugEvent { _width: ");
// All operands are ints, so the result is written as a whole number; widths of 60 and 20 give
// 35em.
Response.Write(bugViewWidth - bugViewSideWidth - 5);
Response.Write("em; }\r\n    #bugviewContainer .bugevents .bugevent .dropShadow img { _margin:0; }\r\n\t#bugviewContainer .bugevents .bugevent .emailHeaderValue select { _width: ");
Response.Write(bugViewWidth - bugViewSideWidth - 2.5 - Conversion.CLng(FB_CSS_EMAIL_HEADER_WIDTH_EM) + 2);
Response.Write("em; }\r\n    #bugviewContainer .bugevents .bugevent .body textarea { _width: ");
// Both this textarea width and the div.emailHeader width just after are int-only sums. With 60 and
// 20 they give 36em and 31em.
Response.Write(bugViewWidth - bugViewSideWidth - 4);
Response.Write("em; }\r\n    #bugviewContainer .bugevents #bugviewContainerEdit .bugevent .body { _background: ");
Response.Write(FB_CSS_DIVIDER_COLOR);
Response.Write("; }\r\n\tdiv.bugShadowRight, div.bugShadowBL, div.bugShadowUR, div.bugShadowBR { _position:relative; }\r\n\tdiv.emailHeader { _width: ");
Response.Write(bugViewWidth - bugViewSideWidth - 9);
Response.Write("em; }\r\n\r\n\t#fieldPaletteContainer { padding-top:12px; }\r\n\t#fieldPalette { margin:0 0 6px 2px; border:1px solid ");
Response.Write(FB_PANEL_HEADER_COLOR);
// The palette box and its header share FB_PANEL_HEADER_COLOR for borders and the light panel fill,
// the same pair #banner uses. A header link fills the whole header, because display: block and 4px
// padding make the full strip clickable.
Response.Write("; -moz-border-radius: 4px; -webkit-border-radius: 4px; }\r\n\t\r\n\t#fieldPaletteHeader { color: ");
Response.Write(FB_CSS_LABEL_COLOR);
Response.Write("; font-weight: bold; font-size:11px; background: ");
Response.Write(FB_PANEL_HEADER_COLOR_PAGE_BG);
Response.Write("; *padding-bottom:1px; \r\n\t                      -moz-border-radius-topleft: 4px; -moz-border-radius-topright: 4px;\r\n\t                      -webkit-border-top-left-radius: 4px; -webkit-border-top-right-radius: 4px; }\r\n\t#bugviewContainer #fieldPaletteHeader a { display:block; color: ");
Response.Write(FB_CSS_LABEL_COLOR);
Response.Write("; outline:none; text-decoration:none; padding:4px; }\r\n\t#fieldPaletteContent { border-top:1px solid ");
Response.Write(FB_PANEL_HEADER_COLOR);
Response.Write("; padding:4px 0; }\r\n\t#fieldPaletteContent a img { border: 0; width:16px; height:16px; vertical-align:bottom; position:relative; top:2px; }\r\n\r\n\t#bugviewContainer #fieldPaletteContent a { display:block; outline:none; text-decoration:none; padding:0 5px 4px; color:black; }\r\n\t#bugviewContainer #fieldPaletteContent a:link, #fieldPaletteContent a:visited { color:black;  }\r\n\t#bugviewContainer #fieldPaletteContent a:focus, #fieldPaletteContent a:active, #fieldPaletteContent a:hover { color:black; background-color:");
Response.Write(FB_WELCOME_COLOR);
Response.Write("; }\r\n\t#fieldPaletteContent #sidebar_empty_palette { padding:1px 4px; }\r\n\r\n");
Response.Write("\r\n\r\n/* -- Main listing area -- */\r\n\t");
GenImageSizeRules();
Response.Write("\r\n\r\n\r\nhtml>/**/body\r\n{\r\n\t/* NON-IE ONLY: Keep vertical scrollbar around, regardless of page height */\r\n\toverflow-x: auto;\r\n\toverflow-y: scroll;\r\n}\r\n\r\n#mainArea, #mainAreaContinued\r\n{\r\n\tfont:\t\t\t\t12px ");
Response.Write(FB_FONT_FAMILY_UI);
// #mainArea uses the font shorthand, 12px followed by the UI font list, which also resets
// line-height and weight. min-width keeps the area from shrinking below 575px.
Response.Write(";\r\n\tcolor:\t\t\t\t#000;\r\n\tmargin-left:\t\t12px;\r\n\tmargin-right:\t\t12px;\r\n\tmin-width:\t\t\t575px;\r\n}\r\n\r\n#mainArea\r\n{\r\n\tpadding: 6px 0;\r\n}\r\n\r\n/* -- uvb and vb override browser behavior for coloring visited links using our record of the bugs the user has viewed -- */\r\na.uvb:link, a.uvb:visited, body .favoritesPopup a.uvb:link, body .favoritesPopup a.uvb:visited\r\n{\r\n\tcolor: ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL);
Response.Write(";\r\n}\r\n\r\n");
// Unlike uvb and vb, which pin both link states to one color, uvd keeps the browser's own visited
// state: unvisited uses FB_CSS_TABLE_1_COLOR_COL and visited uses FB_CSS_TABLE_1_COLOR_COL_BG.
Response.Write("\r\na.uvd:link\r\n{\r\n\tcolor: ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL);
Response.Write(";\r\n}\r\n\r\na.uvd:visited\r\n{\r\n\tcolor: ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL_BG);
Response.Write(";\r\n}\r\n\r\na.vb:link, a.vb:visited, body .favoritesPopup a.vb:link, body .favoritesPopup a.vb:visited\r\n{\r\n\tcolor: ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL_BG);
Response.Write(";\r\n}\r\n\r\n.mainArea h2 {\r\n \tfont: bold 14px ");
Response.Write(FB_FONT_FAMILY_TEXTFIELD);
Response.Write(";\r\n\ttext-transform: uppercase;\r\n\tletter-spacing: 0.05em;\r\n\tcolor:\t\t\t");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n\tmargin:\t\t\t1em 0 0.1em 0;\r\n}\r\nh2 span {\r\n text-transform: none;\r\n}\r\n#mainArea ul {\r\n font-size: 13px;\r\n margin: 0 2px;\r\n padding: 0;\r\n}\r\n\r\n#mainArea li {\r\n list-style: none;\r\n}\r\n\r\n/* -- Main area header -- */\r\n#mainArea .head {\r\n color: #919382;\r\n}\r\n#mainArea h1, #mainAreaContinued h1 {\r\n font-size: 18px;\r\n font-weight: normal;\r\n color: ");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n margin: 0;\r\n}\r\n#mainArea .head p {\r\n margin: 0;\r\n}\r\n\r\n/* -- Main area central area -- */\r\n#mainArea #centerArea {\r\n margin-right: 237px;\r\n padding-bottom: 22px;\r\n}\r\n\r\n/* -- Main area right sidebar -- */\r\n#mainArea #rightSide {\r\n width: 160px;\r\n font-size: 11px;\r\n background: #fff;\r\n padding: 0 8px 0 15px;\r\n}\r\n#mainArea #rightSide .userNotice {\r\n color: #919382;\r\n line-height: 1.6;\r\n margin-top: 0;\r\n}\r\n#mainArea #rightSide .userNotice span {\r\n font-weight: bold;\r\n color: #343530;\r\n display: block;\r\n}\r\n#mainArea #rightSide ul {\r\n font-size: 11px;\r\n margin: 4px 0;\r\n}\r\n#mainArea #rightSide ul.highlight {\r\n background: #E9F0F6;\r\n border: solid 1px ");
Response.Write(FB_CSS_TABLE_1_COLOR_BUTTON);
// Sidebar list items use a background image at 4px 6px in place of a bullet, and list-style-image:
// none suppresses the native marker. Highlighted items swap in a different image at 0 3px.
Response.Write(";\r\n border-width: 1px 0;\r\n margin: 8px 0;\r\n padding: 4px 0 8px 0;\r\n}\r\n#mainArea #rightSide li {\r\n list-style: none;\r\n margin: 2px 0;\r\n padding-left: 10px;\r\n list-style-image:\tnone;\r\n background: url(");
Response.Write(StaticContentUrl("images/li-bg.gif"));
Response.Write(") 4px 6px no-repeat;\r\n}\r\n#mainArea #rightSide li.highlight {\r\n list-style-image:\tnone;\r\n list-style: none;\r\n background: url(");
Response.Write(StaticContentUrl("images/li-highlight-bg.gif"));
Response.Write(") 0 3px no-repeat;\r\n}\r\n#mainArea #rightSide .tease {\r\n\t*width: 100%;\r\n\t*padding-left: 4px;\r\n}\r\n\r\n/* -- Main area footer -- */\r\n#pageFooter {\r\n border-top: solid 1px #D6E8EE;\r\n padding: 22px 0 5px 0;\r\n}\r\n\r\n/* -- Bug Styling -- */\r\n\r\n/* -- Bug Listing -- */\r\nhtml>body .bugList .bugs {\r\n padding: 0;\r\n}\r\n.bugList h2 {\r\n font-face: ");
Response.Write(FB_FONT_FAMILY_SANSERIF);
Response.Write(";\r\n font-size: 12px;\r\n letter-spacing: 1px;\r\n margin: 10px 0 2px 2px;\r\n}\r\n.bugList .bugs td, .biglist td {\r\n font-size: 11px;\r\n}\r\n.emptylistFoot th {\r\n border-top: 2px solid white;\r\n}\r\n.bugList .bugs th, .biglist th, .smalllist th, .mini-table th {\r\n padding:0 4px;\r\n font-size:11px;\r\n height:22px;\r\n font-weight:bold;\r\n text-align:left;\r\n background-color: ");
Response.Write(FB_CSS_SMALL_PRINT_COLOR_PAGE_BG);
Response.Write(";\r\n border-bottom:  1px solid ");
Response.Write(textboxBorder);
Response.Write(";\r\n}\r\n.bugList .bugs th a, .smalllist th a, .mini-table th a {\r\n text-decoration: none;\r\n}\r\n.bugList .bugs th a img {\r\n margin-left: 2px;\r\n}\r\n.bugList .bugs th a:visited, .biglist th a:visited, .smallist th a:visited, .mini-table th a:visited\r\n{\r\n color: ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL);
Response.Write(";\r\n}\r\n.bugList .bugs th a.dotted:visited, .biglist th a.dotted:visited, .smallist th a.dotted:visited, .mini-table th a.dotted:visited\r\n{\r\nborder-bottom: 1px dotted ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL);
Response.Write(";\r\n}\r\n.biglist tfoot th, .smalllist tfoot th, .mini-table tfoot th {\r\n border-top: 0;\r\n}\r\n.bugList .bugs th\r\n{\r\n border-right: 1px solid #BBB;\r\n border-bottom: 1px solid #BBB;\r\n border-top: 1px solid #DDD;\r\n padding:0px 4px;\r\n}\r\n.biglist tr.foot th{\r\n border-top: 0;\r\n}\r\n.bugList div {\r\n text-align: left;\r\n}\r\n\r\n#mainArea .bugList .bugs .newCase th, #mainArea .bugList .bugs .emptyBorderTop th {\r\n color:\t");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
Response.Write(";\r\n background: white;\r\n border: 0;\r\n border-top: 1px solid ");
Response.Write(textboxBorderWhite);
// Cells marked rCB, L or R get the light textboxBorderWhite on their outer edge, which closes the
// grid at its left and right sides.
Response.Write(";\r\n}\r\n\r\n#mainArea .bugList .bugs .emptyBorderTop th {\r\n height:1px;\r\n}\r\n\r\n#mainArea .bugList .bugs td.rCB, #mainArea .bugList .bugs th.rCB,\r\n.biglist th.L, .biglist td.L {\r\n border-left: 1px solid ");
Response.Write(textboxBorderWhite);
Response.Write(";\r\n}\r\n\r\n.biglist th.R, .biglist td.R {\r\n border-right: 1px solid ");
Response.Write(textboxBorderWhite);
Response.Write(";\r\n}\r\n\r\n.nowrap{\r\n\twhite-space: nowrap;\r\n}\r\n\r\n.width100 {\r\n\twidth: 100%;\r\n}\r\n\r\nth.iconColumn {\r\n\twidth: 0px;\r\n}\r\n\r\ntd.iconColumn {\r\n\ttext-align: center;\r\n}\r\n\r\n.disabled { color: ");
// Gray italic for disabled items, with links inside switched back to normal style. .error uses the
// red terminal color and .graphError the darker visited red.
Response.Write(FB_CSS_TERMINAL_COLOR);
Response.Write("; font-style: italic; }\r\n\t.disabled a { font-style: normal; }\r\n\r\n.inactive { }\r\n\r\n.noDisplay {\r\n\tdisplay: none;\r\n}\r\n\r\n.error {\r\n\tcolor: ");
Response.Write(FB_CSS_TERMINAL_COLOR_BG);
Response.Write(";\r\n}\r\n\r\n.graphError {\r\n\tcolor: ");
Response.Write(FB_CSS_ERROR_MSG_COLOR);
Response.Write(";\r\n}\r\n\r\n#loadingDiv\r\n{\r\n height: 100%;\r\n width: 100%;\r\n}\r\n\r\n.loadingDivLabel\r\n{\r\n float: right; \r\n padding-right: 15px; \r\n font-size: 11px;\r\n}\r\n\r\n/* -- Sidebar panels -- */\r\n#fbsidebar, #fbsidebar th, #fbsidebar td {\r\n font: 11px ");
Response.Write(FB_FONT_FAMILY_UI);
Response.Write(";\r\n color: #000;\r\n}\r\n\r\n#fbsidebar {\r\n padding: 0;\r\n margin-bottom: 10px;\r\n}\r\n#fbsidebar table, .miniReport {\r\n width: 204px;\r\n}\r\n\r\n/* -- Sidebar panel header -- */\r\n#fbsidebar .header, #fbsidebar .header th, #fbsidebar .caption th {\r\n height: 20px;\r\n color: black;\r\n font-weight: bold;\r\n text-align: left;\r\n background:");
// The sidebar header uses the full toolbarBackground shorthand, so it shows the bg3d.gif strip
// over the toolbar color, with a textboxBorder line below.
Response.Write(toolbarBackground);
Response.Write(";\r\n border-bottom: 1px solid ");
Response.Write(textboxBorder);
Response.Write(";\r\n}\r\n#fbsidebar th.caption, #fbsidebar td.picture\r\n{\r\n text-align: center;\r\n}\r\n#fbsidebar th.caption img {\r\n vertical-align: middle;\r\n}\r\n#fbsidebar th.label {\r\n padding: 0 0 0 2px;\r\n}\r\n#fbsidebar th.category\r\n{\r\n margin: 1px 0 0 0; \r\n text-align: right;\r\n}\r\n\r\na.groupHeader {\r\n cursor: pointer;\r\n}\r\ndiv.editableTablePane {\r\n padding-left:1em;\r\n padding-right:1em;\r\n padding-top:1em;\r\n}\r\n\r\ndiv.editableTableMain {\r\n overflow:hidden;\r\n background:white;\r\n}\r\n\r\ndiv.editableTableTopBar {\r\n width:100%;\r\n background:");
Response.Write(toolbarBackgroundColor);
Response.Write(";\r\n cursor: move;\r\n}\r\n\r\ndiv.ghostFont {\r\n font: 11px ");
Response.Write(FB_FONT_FAMILY_UI);
Response.Write(";\r\n}\r\n\r\ndiv.ghostFontBig {\r\n font: bold 14px ");
Response.Write(FB_FONT_FAMILY_TEXTFIELD);
Response.Write(";\r\n}\r\n\r\ndiv.ghostFont a:link, div.ghostFont a:visited, div.ghostFont a:active, div.ghostFont a:hover, div.ghostFont a:focus\r\n{\r\n font-weight: bold;\r\n color: ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL);
Response.Write(";\r\n}\r\n\r\ntable.bugs div {\r\n overflow: hidden;\r\n position: relative;\r\n padding: 1px 0;");
Response.Write("\r\n}\r\n\r\nth.c-h {\r\n border-right: 1px solid ");
Response.Write(FB_CSS_TABLE_1_COLOR);
Response.Write(";\r\n}\r\n\r\n");
Response.Write("\r\n\r\na.starEmpty, \r\n.favoritesPopup a.starEmpty, .favoritesPopup a:link.starEmpty, .favoritesPopup a:visited.starEmpty,\r\n.favoritesPopup a:active.starEmpty, .favoritesPopup a:focus.starEmpty {\r\n\twidth: 15px;\r\n\theight: 15px;\r\n\tbackground: url(\"");
Response.Write(StaticContentUrl("images/starEmptyHover.gif"));
// starEmptyHover.gif is a sprite. The link shows a 15px-wide window at position 0, and hover
// shifts it to -15px to show the second frame, so the image must hold two 15px frames side by
// side.
Response.Write("\") 0 50% no-repeat;\r\n\ttext-decoration: none;\r\n}\r\n\r\na:hover.starEmpty, \r\n.favoritesPopup a:hover.starEmpty {\r\n\tbackground-position: -15px 50%;\r\n}\r\n\r\na.starFull, \r\n.favoritesPopup a.starFull, .favoritesPopup a:link.starFull, .favoritesPopup a:visited.starFull,\r\n.favoritesPopup a:active.starFull, .favoritesPopup a:focus.starFull {\r\n\twidth: 15px;\r\n\theight: 15px;\r\n\tbackground: url(\"");
Response.Write(StaticContentUrl("images/starFull.gif"));
Response.Write("\") 0 50% no-repeat;\r\n\ttext-decoration: none;\r\n}\r\n\r\ndiv.bug a.starEmpty, div.bug a.starFull {\r\n\tdisplay: inline;\r\n}\r\n\r\n.bugs a.starEmpty, .bugs a.starFull,\r\n.biglist a.starEmpty, .biglist a.starFull {\r\n\tdisplay: block;\r\n}\r\n\r\nimg.strength { vertical-align: middle; }\r\n\r\na.starFull img, a.starEmpty img\r\n{\r\n\twidth: 15px;\r\n\theight: 17px;\r\n\tborder: 0;\r\n}\r\n\r\nimg.gridCatImg\r\n{\r\n    position: relative;\r\n    top: 2px; \r\n    padding-right: 2px;\r\n}\r\n\r\na.gridCatLink\r\n{\r\n    vertical-align: middle;\r\n    background:");
// Category links reuse the toolbar background and textboxBorder but leave out the right border and
// round only the left corners, so each tab seems to join the cell on its right.
Response.Write(toolbarBackground);
Response.Write(";\r\n    display: block;\r\n    margin: 1px 0;\r\n    border: 1px solid ");
Response.Write(textboxBorder);
Response.Write(";\r\n    border-right: none;\r\n    padding-right: 3px;\r\n    padding-left: 4px;\r\n    outline: none;\r\n    -moz-border-radius-bottomleft: 4px;\r\n    -moz-border-radius-topleft: 4px;\r\n    -webkit-border-bottom-left-radius: 3px;\r\n    -webkit-border-top-left-radius: 3px;\r\n}\r\n\r\ninput.gridCatBlkInput\r\n{\r\n    visibility: hidden;\r\n    width: 1px;\r\n    padding: 0;\r\n}\r\n\r\ninput.gridTitleInput\r\n{\r\n    border-color: ");
Response.Write(textboxBorder);
Response.Write(";\r\n    margin: 1px 0; \r\n    outline: none;\r\n}\r\n\r\ninput.dropTarget\r\n{\r\n\twidth: 100%;\r\n\theight: 100%;\r\n\ttop: 0;\r\n\tleft: 0;\r\n\tposition: absolute;\r\n\topacity:0;\r\n}\r\n\r\n#idDropAttachments\r\n{\r\n\tposition: relative;\r\n\tmargin-top: 18px;\r\n\tpadding: 25px 0;\r\n\tbackground-color:#E0E9F1;\r\n\toverflow:hidden;\r\n\tfont-size: 11px;\r\n\tfont-weight: bold;\r\n\ttext-align: center;\r\n}\r\n\r\n#idDropAttachments .addAttachments\r\n{\r\n\tmargin-left: auto;\r\n\tmargin-right: auto;\r\n\tpadding: 2px 2px 2px 20px;\r\n\tposition: relative;\r\n\ttop: 8px;\r\n \tbackground: url(");
Response.Write(StaticContentUrl("images/attachment.gif"));
Response.Write(") 0 0 no-repeat;\r\n}\r\n\r\n#mainArea #bugGrid td.newCaseCtrlTd\r\n{\r\n    margin: 0;\r\n    padding: 0;\r\n    border: 0;\r\n}\r\n\r\n#mainArea #bugGrid td.newCaseBtnTd\r\n{\r\n    margin: 0;\r\n    padding: 0 2px;\r\n    border: 0;\r\n    vertical-align: middle;\r\n}\r\n#mainArea #bugGrid span.titleExtra, #mainArea #bugGrid span.titleExtra\r\n{\r\n    color: #777;\r\n    padding-left: 6px;\r\n}\r\n#mainArea #bugGrid .g-r-a a, #mainArea #bugGrid .g-r a\r\n{\r\n    text-decoration: none;\r\n}\r\n#mainArea #bugGrid .g-r-a a:hover, #mainArea #bugGrid .g-r a:hover\r\n{\r\n    text-decoration: underline;\r\n}\r\n#mainArea #bugGrid a.title\r\n{\r\n    text-decoration: inherit;\r\n}\r\n/* Tag CSS */\r\n\r\n.hiddenTagControl { display: none; }\r\n\r\n/* End Tag CSS */\r\n\r\nimg.smallicon {\r\n border: 0;\r\n width: 9px;\r\n height: 9px;\r\n margin: 0;\r\n padding: 0;\r\n}\r\n\r\ntable.noBorder td.viewToolbar { padding-bottom: 2px; }\r\n\r\n.listToolbar {\r\n\ttext-align: right;\r\n\tfloat: right;\r\n\tmargin-right: 8px;\r\n}\r\n\r\n.listToolbar img, #gridViewPopup img {\r\n padding: 0 4px;\r\n border: 0;\r\n vertical-align: middle;\r\n}\r\n\r\n.listToolbar img.arrow {\r\n padding: 0 2px;\r\n *padding-top: 2px;\r\n}\r\n\r\n.listToolbar a:link, .listToolbar a:visited {\r\n color: black;\r\n border-color: black;\r\n outline: none;\r\n *display: inline-block;\r\n}\r\n\r\n\r\n#mainArea #gridViewPopup a:link, #mainArea #gridViewPopup a:visited {\r\n padding: 2px 15px 2px 2px;\r\n}\r\n\r\n#gridViewPopup span.editInstructions {\r\n padding-left: 26px;\r\n}\r\n\r\n#idCustomizeFilterGridView {\r\n\twidth: 375px;\r\n}\r\n\t#idCustomizeFilterGridView th {\r\n\t\tpadding-bottom: 5px;\r\n\t\ttext-align: left;\r\n\t}\r\n\t#idCustomizeFilterGridView table img {\r\n\t\tvertical-align: bottom;\r\n\t}\r\n\t#idCustomizeFilterGridView table .filterImageColumn {\r\n\t\tpadding: 0 5px 0 10px;\r\n\t}\r\n\t#idCustomizeFilterGridView table .filterDescriptionColumn {\r\n\t\tpadding-bottom: 5px;\r\n\t}\r\n\t#idCustomizeFilterGridViewColumnsLabel {\r\n\t\tpadding-bottom: 5px;\r\n\t}\r\n\r\n/* -- Case Id popup for all case links -- */\r\n\r\nh1.wikiPopup {\r\n font-size: 18px;\r\n font-weight: normal;\r\n color: white;\r\n margin: 0;\r\n padding:\t\t\t0px 2px 0px 2px;\r\n background:");
Response.Write(toolbarBackgroundColor);
Response.Write(";\r\n}\r\n\r\ndiv.wikiPopup h2 {\r\n display:inline;\r\n}\r\n\r\ndiv.wikiPopup {\r\n position:absolute;\r\n background:white;\r\n z-index:2;\t\r\n border: 1px solid ");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n padding: 3px;\r\n}\r\n\r\ndiv.caseListCategoryPopup {\r\n position:absolute;\r\n background:white;\r\n z-index:2;\t\r\n border: 1px solid ");
Response.Write(FB_CSS_HEADLINE_COLOR);
// The case-id popup sits at z-index 4, above the wiki and category popups at 2, so it covers them
// where they overlap.
Response.Write(";\r\n padding: 3px;\r\n}\r\n\r\ndiv.caseIdContent {\r\n margin: 0 0 0 0;\r\n padding: 0 0 0 0;\r\n}\r\n\r\ndiv.caseIdPopup {\r\n position:absolute;\r\n z-index:4; ");
Response.Write("\r\n width:425px;\r\n height:300px;\r\n border: 1px solid ");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n position:absolute;\r\n background:white;\r\n}\r\n\r\nimg.caseIdShadow {\r\n position: relative;\r\n}\r\n\r\ntable.caseIdPopupTitle {\r\n padding:\t\t\t0px 2px 0px 2px;\r\n background:");
Response.Write(toolbarBackgroundColor);
Response.Write(";\r\n}\r\n\r\n.caseIdContent .emptyActionButtons {\r\n font-weight: bold;\r\n}\r\n\r\ntd.emptyActionButtons\r\n{\r\n background:");
Response.Write(toolbarBackgroundColor);
Response.Write(";\r\n}\r\n\r\n/* -- Sidebar panel and grid rows -- */ \r\n/* -- (g-r => grid-row, g-r-a => grid-row-alt, r-s => row-spacer) -- */\r\n.row td, .r-d td, .g-r td, .g-r-a td, .r-a td {\r\n padding: 2px 4px;\r\n background: ");
// Normal rows (row, r-d, g-r) and alternate rows (g-r-a, r-a) share the padding but take
// FB_CSS_TABLE_1_COLOR_ACTIVE and COLOR_ACTIVE_BG respectively, which makes the striping. A
// selected row (r-sel) overrides both with pale yellow.
Response.Write(FB_CSS_TABLE_1_COLOR_ACTIVE);
Response.Write(";\r\n}\r\n.row td, .r-d td, .r-a td, .r-sel td {\r\n border-bottom: 1px solid ");
Response.Write(textboxBorderWhite);
Response.Write(";\r\n}\r\n.g-r-a td, .r-a td {\r\n padding: 2px 4px;\r\n background: ");
Response.Write(FB_CSS_TABLE_1_COLOR_ACTIVE_BG);
Response.Write(";\r\n}\r\n.r-sel td {\r\n background: #FDFDD4;\r\n}\r\n.g-r td, .g-r-a td {\r\n cursor: default;\r\n border-top: 1px solid #E1E1E1;\r\n}\r\ntd.g-r-left, .g-r-pending td {\r\n border-left: 1px solid ");
// Pending rows get light borders on both left and right. g-r-left adds only the left one, for the
// first cell of a normal row.
Response.Write(textboxBorderWhite);
Response.Write(";\r\n}\r\n.g-r-pending td {\r\n border-right: 1px solid ");
Response.Write(textboxBorderWhite);
Response.Write(";\r\n}\r\n.g-r td div nobr span, .g-r-a td div nobr span {\r\n *display:block;\r\n}\r\n.g-r td div nobr span.light, .g-r-a td div nobr span.light, .g-r td div nobr span.titleExtra, .g-r-a td div nobr span.titleExtra  {\r\n *display:inline;\r\n}\r\n.g-r td > div, .g-r-a td > div {\r\n *text-overflow:ellipsis;\r\n}\r\n.n-b td {\r\n border-top: 1px solid #E9E9E9;\r\n}\r\n.g-r a, .g-r-a a {\r\n cursor: pointer;\r\n}\r\n\r\n.r-d td {\r\n text-decoration: line-through;\r\n}\r\n\r\n.g-r a.arrow, .g-r-a a.arrow {\r\n outline: none;\r\n padding: 3px 4px 3px 1px; ");
Response.Write("\r\n}\r\n\r\n.g-r a.arrow img, .g-r-a a.arrow img {\r\n border: 0;\r\n}\r\n\r\n.g-r-focus td {\r\n font-weight: bold;\r\n}\r\n\r\n#bugGrid .newCase th.newIcon img {\r\n padding: 3px 0 7px 0;\r\n}\r\n\r\n#bugGrid .newCase th.newText a {\r\n position: relative;\r\n top: -1px;\r\n}\r\n\r\n#mainArea .g-r-context td {\r\n color: #999;\r\n}\r\n\r\n.g-r-context td span.light {\r\n color: #999;\r\n}\r\n\r\n#mainArea #bugGrid .g-r-context td a {\r\n color: #999;\r\n}\r\n\r\n#mainArea #bugGrid .g-r-context td a.dotted {\r\n border-bottom: 1px dotted #999;\r\n}\r\n\r\n#mainArea #bugGrid .g-r-more td a.dotted {\r\n color: #999;\r\n border-bottom: 1px dotted #999;\r\n text-decoration: none;\r\n}\r\n\r\n#mainArea #bugGrid td span.g-r-more-paren {\r\n\tfont-size: 11px;\r\n\tfont-family: ");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tcolor: #999;\r\n}\r\n\r\n#mainArea #bugGrid .sigma {\r\n    background: transparent url(");
Response.Write(StaticContentUrl("images/sigma.gif"));
Response.Write(") 0 0 no-repeat;\r\n    padding-left: 18px;\r\n}\r\n\r\n#mainArea #bugGrid .g-r-context .sigma {\r\n    background: transparent url(");
Response.Write(StaticContentUrl("images/sigma_light.gif"));
Response.Write(") 0 0 no-repeat;\r\n}\r\n\r\n#r-s {\r\n width:100%;\r\n border-right: 1px solid ");
Response.Write(textboxBorderWhite);
Response.Write(";\r\n}\r\n\r\ntr.r-end {\r\n padding: 3px 0;\r\n}\r\n\r\ntable.bugs nobr {\r\n\tpadding-right: 100%;\r\n}\r\n\r\nimg.catIcon {\r\n\tborder: 0;\r\n\twidth: 16px;\r\n\theight: 16px;\r\n}\r\n\r\nspan.status img.catIcon\r\n{\r\n\tvertical-align: bottom;\r\n}\r\n\r\n#www-obdalor-com-dratara\t");
Response.Write("\r\n{\r\n\tbackground-color:\twhite;\r\n\tcolor:\t\t\t\tblack;\r\n\tmargin:\t\t\t\t0;\r\n\tpadding:\t\t\t0; /* needed for Opera */\r\n\tfont-family:\t\t");
// The #www-obdalor-com-dratara rule is the only place the serif FB_FONT_FAMILY_PLAIN list appears.
// It also zeroes margin and padding and sets the height to 100%.
Response.Write(FB_FONT_FAMILY_PLAIN);
Response.Write(";\r\n\theight: 100%;\r\n}\r\n\r\ndiv.contentWikiView\r\n{\r\n\tmargin-left: 12px;\r\n\tmargin-right: 12px;\r\n\tmargin-bottom: 12px;\r\n\t*margin-bottom: 0px; /* IE ends up with appox. double the extra vertical whitespace otherwise */\r\n}\r\n\r\n#containerWikiConflictDiff {\r\n\tmargin: 5px 12px 5px 12px;\r\n}\r\n\r\n#containerWikiConflictDiff .contentWikiView {\r\n\tmargin: 0;\r\n}\r\n\r\n#containerWikiConflictDiffTitles td {\r\n\tbackground: none;\r\n\tborder: none;\r\n\tcolor: black;\r\n\tpadding: 0px;\r\n\twidth: 50%;\r\n\ttext-align: center;\r\n}\r\n\r\n#containerWikiConflictDiff #tdDiff1 {\r\n\tbackground: none;\r\n\tborder: none;\r\n\tcolor: black;\r\n\tpadding: 0px;\r\n\ttext-align: left;\r\n\tborder-right: 1px solid rgb(89, 143, 169);\r\n}\r\n\r\n#containerWikiConflictDiff #tdDiff2 {\r\n\tbackground: none;\r\n\tborder: none;\r\n\tcolor: black;\r\n\tpadding: 0px;\r\n\ttext-align: left;\r\n\tborder-left: 1px solid rgb(89, 143, 169); \r\n}\r\n\r\n#containerWikiConflictDiff #containerDiff1, #containerWikiConflictDiff #containerDiff2 {\r\n\tword-wrap: break-word;\r\n\toverflow-x: hidden;\r\n\tmin-height: 10em;\r\n}\r\n\r\ndiv.contentWiki ");
Response.Write("\r\n{\r\n\tfont-family: \"Serif\";\r\n}\r\n\r\ndiv.info\r\n{\r\n\tfont: 12px ");
Response.Write(FB_FONT_FAMILY_UI);
Response.Write(";\r\n\tpadding-bottom: 1.5em;\r\n}\r\ndiv.info h4 { margin: 0.5em 0em !important; }\r\ndiv.infoBlockHalfLeft\r\n{\r\n\tfloat: left;\r\n\tmin-width: 49%;\r\n\tpadding-right: 1%;\r\n\t*width: 49%;\r\n}\r\ndiv.infoBlockHalfRight\r\n{\r\n\tfloat: left;\r\n\tmin-width: 49%;\r\n\tpadding-left: 1%;\r\n\t*width: 49%;\r\n}\r\ndiv.infoBlockFull { width: 100%; clear: both; }\r\n\r\ndiv.contentWiki, div.metaWiki\r\n{\r\n\tpadding: 0;\r\n}\r\n\r\n#idWikiNoJS\r\n{\r\n\tcolor: red;\r\n}\r\n\r\n#idDraftNote\r\n{\r\n\tcolor: #393;\r\n\tpadding: 6px;\r\n\tfont-size: 12px;\r\n}\r\n\r\n#Menu_Clock, #Menu_Clock :hover\r\n{\r\n\tbackground-color:\t\t\t\trgb(0,0,0);\r\n}\r\n\r\n");
Response.Write("\r\n.popupMenu, .timeclockPopup, .favoritesPopup\r\n{\r\n\tposition:\t\t\tabsolute;\r\n\tz-index:\t\t\t11; /* this is required by IE6 and menus have to be higher than anything else (currently charts can go up to 10) */\r\n\ttext-align:\t\t\tleft;\r\n\tmargin:\t\t\t\t0;\r\n\tpadding:\t\t\t0;\r\n\tfont:\t\t\t\t11px ");
// Popup menus, the time clock and favorites share absolute positioning, z-index 11, hidden
// overflow and 11px Verdana text.
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\toverflow:\t\t\thidden;\r\n}\r\n\r\n.popupMenu div, .timeclockPopup div, .favoritesPopup div\r\n{\r\n\tpadding:\t\t\t7px 0;\r\n\tmargin:\t\t\t\t0;\r\n}\r\n\r\n.popupMenu a, .favoritesPopup a, .pgFavorites a {\r\n\toutline:\t\t\tnone;\r\n}\r\n\r\n.popupMenu a:link, .popupMenu a:visited, .popupMenu label.block, .popupMenu div.popupHeadline,\r\n#mainArea .popupMenu a:link, #mainArea .popupMenu a:visited\r\n{\r\n\tdisplay:\t\t\tblock;\r\n\tmargin:\t\t\t\t0;\r\n\ttext-decoration:\tnone;\r\n\tpadding:\t\t\t2px 9px;\r\n\tfont-size: 11px;\r\n\twidth:\t\t\t\t100%;\r\n\tcolor: \t\t\t\t");
// Menu links fill the menu width as blocks with 2px 9px padding. Hover, active and focus keep that
// padding and add the FB_WELCOME_COLOR fill, so only the color changes and the item does not move.
Response.Write(FB_WELCOME_COLOR_LINK);
Response.Write(";\r\n}\r\n\r\n.popupMenu a:hover, .popupMenu a:active, .popupMenu a:focus, .popupMenu label.block:hover,\r\n#mainArea .popupMenu a:hover, #mainArea .popupMenu a:active, #mainArea .popupMenu a:focus\r\n{\r\n\ttext-decoration:\tnone;\r\n\tpadding:\t\t\t2px 9px;\r\n\tfont-size: 11px;\r\n\tcolor: \t\t\t\t");
Response.Write(FB_WELCOME_COLOR_LINK);
Response.Write(";\r\n\tbackground:\t\t\t");
Response.Write(FB_WELCOME_COLOR);
Response.Write(";\r\n}\r\n\r\n#adminPopup.popupMenu a:link, #adminPopup.popupMenu a:visited,\r\n#adminPopup.popupMenu a:hover, #adminPopup.popupMenu a:active, #adminPopup.popupMenu a:focus\r\n{\r\n\tpadding-left: 18px;\r\n}\r\n\r\n.popupMenu a img\r\n{\r\n\tvertical-align: middle;\r\n}\r\n\r\n.favoritesPopup a\r\n{\r\n\tcursor:\t\t\t\tpointer;\r\n\tpadding:\t\t\t0px;\r\n\tmargin:\t\t\t\t0px;\r\n\ttext-decoration:\tunderline;\r\n\tbackground:\t\t\tnone;\r\n}\r\n\r\n.favoritesPopup .caseTitle a\r\n{\r\n\tdisplay: block;\r\n\twidth: 0px;\t\t");
Response.Write("\r\n}\r\n\r\n.popupMenu div.popupHeadline\r\n{\r\n    font-weight:        bold;\r\n}\r\n\r\n.popupMenu input.workOnInput\r\n{\r\n\tpadding:\t\t0px 0px 0px 0px;\r\n\tdisplay:\t\tinline;\r\n\tmargin:\t\t\t0px 8px 0px 5px;\r\n}\r\n\r\n.popupMenu hr\r\n{\r\n   ");
Response.Write(FB_CSS_EDITBOX_NONE);
Response.Write("\r\n}\r\n\r\n.popupRow\r\n{\r\n\tdisplay: table-row;\r\n}\r\n\r\n.popupRow img.noBorder\r\n{\r\n\tborder:\t\t0px;\r\n}\r\n\r\n.popupTitle\r\n{\r\n\tdisplay: \t\tblock;\r\n\twidth:\t\t\t330px;\r\n\toverflow: \t\thidden;\r\n\tpadding:\t\t0px 0px;\r\n\tmargin:\t\t\t0px 8px;\r\n\tdisplay: \t\tinline-block;\r\n}\r\n\r\n.popupTools\r\n{\r\n\tdisplay: \t\ttable-cell;\r\n\twidth:\t\t\t70px;\r\n}\r\n\r\n.popupHeadlineStarred\t\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t16px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n}\r\n\r\n.popupRow a:link, .popupRow a:visited\r\n{\r\n\tdisplay:\t\tblock;\r\n\tpadding:\t\t0px 0px;\r\n\tmargin:\t\t\t0px 0px;\r\n\tborder:\t\t\t0px 0px;\r\n\toverflow:\t\thidden;\r\n\twhite-space:\t\tnowrap;\r\n\twidth:\t\t\t100%;\r\n}\r\n\r\n.popupRow a:hover, .popupRow a:active, .popupRow a:focus\r\n{\r\n\ttext-decoration:\tnone;\r\n\tpadding:\t\t0px 9px;\r\n}\r\n\r\n\r\n.popupMenu, .favoritesPopup\r\n{\r\n\tbackground:\t\t");
Response.Write(FB_WELCOME_COLOR_PAGE_BG);
Response.Write(";\r\n\t");
// FB_CSS_FRAME_NONE is written here as a bare declaration run right after the background
// declaration. It gives popup menus and favorites their raised four-sided frame.
Response.Write(FB_CSS_FRAME_NONE);
Response.Write("\r\n}\r\n\r\n#idPopupPeopleSearch label.block\r\n{\r\n\tcolor: \t\t\t\t");
Response.Write(FB_WELCOME_COLOR_LINK);
Response.Write(";\r\n}\r\n\r\n#idPopTextSaveCurrentAs\r\n{\r\n\twidth: 182px;\r\n\tmargin-top: 1em;\r\n}\r\n\r\n#workingOnPopup\r\n{\r\n}\r\n\r\n#filterPopup div a {\r\n\tmax-height: 15px;\r\n}\r\n\r\n.autoscroll {\r\n\toverflow: auto;\r\n}\r\n\r\n#bugviewContainer a.bullet {\r\n\tfloat: right;\r\n\toutline: none;\r\n}\r\n\r\na.bullet img {\r\n\tborder: 0;\r\n\twidth: 14px;\r\n\theight: 13px;\r\n\tvertical-align: middle;\r\n}\r\n\r\n.nonCssBrowsers\t\t");
Response.Write("\r\n{\r\n\tdisplay:\t\t\tnone;\r\n}\r\n\r\n");
Response.Write("\r\n\r\ndiv.messageBar ");
Response.Write("\r\n{\t\r\n\tpadding: 2px 1ex;\r\n\ttext-align: center;\r\n}\r\n\r\na.messageBar\t\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-weight:\t\tbold;\r\n\tcolor:\t\t\t\tblack;\r\n\ttext-decoration:\tnone; \r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tpadding:\t\t\t0px 2px;\r\n\tcolor:\t\t\t\t");
// The messageBar link text and its hover background are both FB_COLOR_PAGE_BG2, white, and the
// hover also adds the raised frame.
Response.Write(FB_COLOR_PAGE_BG2);
Response.Write("\r\n}\r\n\r\na.messageBar:hover, a.messageBar:active, a.messageBar:focus\t\t");
Response.Write("\r\n{\r\n\t");
Response.Write(FB_CSS_FRAME_NONE);
Response.Write("\r\n\tpadding:\t\t\t0px 2px;\r\n\tbackground-color:\t");
Response.Write(FB_COLOR_PAGE_BG2);
Response.Write(";\r\n}\r\n\r\nspan.messageBar\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tcolor:\t\t\t\tblack;\r\n\ttext-decoration:\tnone; \r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n}\r\n\r\ninput.navbarEdit\t\t");
Response.Write("\r\n{ \r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write("; \r\n\tfont-weight:\t\tnormal;\r\n\tborder:\t\t\t\t1px solid black;\r\n\twidth:\t\t\t\t3.25em;\r\n}\r\n\r\n#idWorkOnOtherDiv\r\n{\r\n\tpadding-left: 10px;\r\n\tpadding-right: 10px;\r\n}\r\n\r\n#idWorkOnOtherDiv .navbarEdit\r\n{\r\n\twidth: 100px;\r\n\tborder: 1px solid #7F7F7F;\r\n}\r\n\r\n#idWorkOnOtherDiv .navbarButton\r\n{\r\n\tmargin-left: 5px;\r\n}\r\n\r\n#idWorkOnOtherDiv .wideInputWrapper\r\n{\r\n\tdisplay: inline;\r\n}\r\n\r\ndiv.droplistSurround {\r\n\tbackground-color:white;\r\n\tpadding-left:2px;\r\n\tpadding-bottom:2px;\r\n\tpadding-top:0px;\r\n\tmargin-top:2px;\r\n\tmin-height: 18px;\r\n\tborder:1px solid ");
Response.Write(FB_CSS_TABLE_1_COLOR_BUTTON);
// droplistSurround is a text-field-like box with a cursor: text, bordered with
// FB_CSS_TABLE_1_COLOR_BUTTON. Each a.chunk inside is a rounded token floated left in the light
// panel colors.
Response.Write(";\r\n\tcursor:text;\r\n\toverflow:hidden;\r\n}\r\n\r\ndiv.droplistSurroundEmpty {\r\n\tpadding-bottom:1px;\r\n}\r\n\r\na.chunk, a.chinput {\r\n\tfloat:left;\r\n\tmargin-right:3px;\r\n}\r\n\r\na.chunk {\r\n\tfont-size: 11px;\r\n\tbackground-color:");
Response.Write(FB_PANEL_HEADER_COLOR_PAGE_BG);
Response.Write(";\r\n\tborder:1px solid ");
Response.Write(FB_PANEL_HEADER_COLOR);
// The chunk states combine: a.chunk.invalid.selected has more class selectors than
// a.chunk.selected, so an invalid selected token shows #ffbbbb rather than #B1C9DD, and an invalid
// token under the pointer goes white.
Response.Write(";\r\n\tmargin-top:2px;\r\n\tpadding:0 1px 1px 1px;\r\n\t-moz-border-radius: 4px;\r\n\t-webkit-border-radius: 4px;\r\n\tcursor: default;\r\n\tposition: relative;\r\n\tz-index: 1;\r\n}\r\n\r\na.chunk.hover {\r\n\tbackground-color: #ffffff;\r\n}\r\n\r\na.chunk.selected {\r\n\tbackground-color: #B1C9DD;\r\n}\r\n\r\na.chunk.invalid {\r\n\tfont-weight: bold;\r\n\tbackground-color: #ffdddd;\r\n\tborder:1px solid #ff0000;\r\n}\r\n\r\na.chunk.invalid.hover {\r\n\tbackground-color: #ffffff;\r\n}\r\n\r\na.chunk.invalid.selected {\r\n\tbackground-color: #ffbbbb;\r\n}\r\n\r\na.chinput {\r\n\toverflow:hidden;\r\n\tposition:relative;\r\n\tmargin-right:-16px;\r\n\tborder: 1px solid #fff;\r\n\theight: 14px;\r\n\tmargin-top: 2px;\r\n\tmin-width: 4px;\r\n}\r\n\r\ndiv.droplistSurroundEmpty a.chinput {\r\n\tpadding:0;\r\n}\r\n\r\nimg.chunkX {\r\n\twidth:10px;\r\n\theight:10px;\r\n\tvertical-align:baseline;\r\n\tpadding:0 2px;\r\n\tcursor:pointer;\r\n\tposition:relative;\r\n\ttop:1px;\r\n}\r\n\r\n.headline, .dialog-title\t\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t18px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n}\r\n\r\n.headline-inverse\r\n{\r\n\tfont-size:\t\t\t18px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n}\r\n\r\na.headline-inverse, a.headline-inverse:visited\r\n{\r\n\tcolor: ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL);
Response.Write(";\r\n\ttext-decoration: none;\r\n}\r\n\r\na.headline-inverse:hover, a.headline-inverse:active, a.headline-inverse:focus\r\n{\r\n\ttext-decoration: underline;\r\n}\r\n\r\n.inverse\r\n{\r\n\tcolor:\t\t\t\tblack;\r\n}\r\n\r\n#mainArea a.headline,\r\n#bugDetails a.headline\r\n{\r\n\tfont-size:\t\t\t18px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n}\r\n\r\n#favoritesPopup\r\n{\r\n\tdisplay: block;\r\n\twidth: 400px;\r\n}\r\n\r\n.favoritesPopup .headline\r\n{\r\n\tpadding: 0;\r\n\twidth: 0;\r\n}\r\n\r\na.favoritesHeadline, a.favoritesHeadline:visited \r\n{\r\n\tfont-size: 14px;\r\n\tfont-family: ");
Response.Write(FB_FONT_FAMILY_SANSERIF);
Response.Write(";\r\n\tfont-weight: bold;\r\n\tdisplay: block;\r\n\twidth: 100%;\r\n\tcolor: ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL);
Response.Write(";\r\n}\r\n\r\na:hover.favoritesHeadline, a:active.favoritesHeadline, a:focus.favoritesHeadline\r\n{\r\n\tbackground:\t\t\t");
Response.Write(FB_WELCOME_COLOR);
Response.Write(";\r\n}\r\n\r\n.caseTitle div\r\n{\r\n\toverflow: hidden;\r\n\tposition: relative;\r\n\tpadding: 0px;\r\n}\r\n\r\n#mainArea .noFavorites, .favoritesPopup .noFavorites\r\n{\r\n\tpadding:\t\t4px 3px;\r\n\tfont-size:\t12px;\r\n}\r\n\r\n#mainArea a.headline, #mainArea a.headline:visited, \r\n#bugDetails a.headline, #bugDetails a.headline:visited\r\n{\r\n\ttext-decoration:\tnone;\r\n}\r\n\r\n#mainArea a.headline:hover, #mainArea a.headline:active, #mainArea a.headline:focus, \r\n#bugDetails a.headline:hover, #bugDetails a.headline:active, #bugDetails a.headline:focus\r\n{\r\n\ttext-decoration:\tunderline;\r\n}\r\n\r\n.favoritesPopup .biglist\r\n{\r\n\twidth:\t\t100%;\r\n}\r\n\r\n.pgFavorites .biglist\r\n{\r\n\twidth:\t\t400px;\r\n}\r\n\r\n.pgPlugins td img, .pgPlugins th img { vertical-align: bottom }\r\n\r\n.plugin-repo img { vertical-align: -4px; }\r\n#idDisclaimer { color: #444; line-height: 18px; }\r\n\r\n\r\ntable.miniLogOn\r\n{\r\n\tborder-collapse: collapse;\r\n\tborder: 10px solid ");
Response.Write(FB_PANEL_HEADER_COLOR_PAGE_BG);
Response.Write(";\r\n\tbackground-color: ");
Response.Write(FB_PANEL_HEADER_COLOR_PAGE_BG);
Response.Write(";\r\n\tmargin: 0 0 0 3px;\r\n\tpadding: 0;\r\n}\r\n\r\n.version\t\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n}\r\n\r\n.copyright\t\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tcolor:\t\t\t\t#999999;\r\n}\r\n\r\nul.menu\t\t\t\t");
Response.Write("\r\n{\r\n\tlist-style-image:\turl(");
Response.Write(StaticContentUrl("images/arrow.gif"));
Response.Write(");\r\n\tline-height:\t\t1.35em;\r\n}\r\n\r\nul.menu li\t\t\t");
Response.Write("\r\n{\r\n\tmargin: 1em;\r\n\tline-height:\t\t1em;\r\n}\r\n\r\nul.menu .editInstructions\r\n{\r\n\tline-height:\t\t1em;\r\n}\r\n\r\n.errorLabel\t\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_TERMINAL_COLOR_BG);
Response.Write(";\r\n\tvertical-align:\t\tbaseline;\r\n}\r\n\r\n.errorMessage\t\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_TERMINAL_COLOR_BG);
Response.Write(";\r\n\tvertical-align:\t\ttop;\r\n\ttext-align:\t\t\t\tcenter;\r\n}\r\n\r\n.dlgButton, .skinnyButton, .dialog input.dlgButton\r\n{\r\n\t");
// The bevel run and the toolbar background are written as one rule shared by .dlgButton,
// .skinnyButton and dialog buttons; the rules that follow only change font and width.
Response.Write(buttonBorderStyle);
Response.Write("\r\n\tbackground:    ");
Response.Write(toolbarBackground);
Response.Write(";\r\n}\r\n\r\n.dlgButton, .dialog input.dlgButton\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_BUTTON);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tfont-size:\t\t\t14px;\r\n\tpadding:\t\t\t2px 0 1px 0;\r\n\twidth:\t\t\t\t");
// Unlike the email header width, these button sizes are written with no unit added.
// FB_CSS_BUTTON_WIDTH, FB_CSS_ADD_COLUMN_SIZE and FB_CSS_BUTTON_WIDTH_LARGE must therefore carry
// their own unit.
Response.Write(FB_CSS_BUTTON_WIDTH);
Response.Write(";\r\n\tvertical-align:\t\tbaseline;\r\n\t-moz-border-radius: 4px;\r\n\t-webkit-border-radius: 3px;\r\n}\r\n\r\n.dlgButton-110-170\r\n{\r\n\twidth:\t\t\t\t");
Response.Write(FB_CSS_ADD_COLUMN_SIZE);
Response.Write(";\r\n}\r\n\r\n.dlgButtonWide\r\n{\r\n\twidth:\t\t\t\t");
Response.Write(FB_CSS_BUTTON_WIDTH_LARGE);
Response.Write(";\r\n}\r\n\r\n.dlgButtonNW\r\n{\r\n\twidth:\tauto;\r\n\tpadding-left: 0.2em;\r\n\tpadding-right: 0.2em;\r\n}\r\n\r\n.dlgButton:hover, .dialog input.dlgButton:hover\r\n{\r\n\tcolor: ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL);
Response.Write(";\r\n}\r\n\r\n.dlgButton:disabled, .dialog input.dlgButton:disabled\r\n{\r\n\tcolor: ");
Response.Write(FB_CSS_TERMINAL_COLOR);
Response.Write(";\r\n}\r\n\r\n#tbMain .dlgText\r\n{\r\n\tvertical-align:\t\ttop;\r\n}\r\n\r\n.dlgText, textarea ");
Response.Write("\r\n{\r\n\tpadding: 2px;\r\n\tborder:\t1px solid ");
Response.Write(FB_CSS_TABLE_1_COLOR_BUTTON);
Response.Write(";\r\n\tvertical-align: baseline;\r\n}\r\n\r\n.dlgRadio label\r\n{\r\n\tmargin-right: 1em;\r\n}\r\n\r\n.dlgRadio input, .dlgRadio label\r\n{\r\n\tvertical-align: middle;\r\n}\r\n\r\n.dlgRadio input\r\n{\r\n\tmargin-top: 0;\r\n}\r\n\r\ntextarea.readonly\r\n{\r\n\tbackground-color: #EBEBE4;\r\n}\r\n\r\n");
Response.Write("\r\n.editInstructions, .more-results\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
Response.Write(";\r\n}\r\n\r\n.more-results\r\n{\r\n\ttext-align: center;\r\n}\r\n\r\n#idChildrenAdd {\r\n\tfont-weight: bold;\r\n}\r\n\r\n#idChildrenInstructions .editInstructions {\r\n\tfont-size: 10px;\r\n}\r\n\r\n.notify-container { margin-left: auto; margin-right: auto; width: 600px; font-family: ");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write("; font-size: 12px; clear: both; }\r\n\t.notify-container .error { color: #CC0000; }\r\n\t.notify { background-color:#E9F0F6; border: 1px solid silver; padding: 3px 5px; margin: 5px 1em 0 1em; }\r\n\t\t.notify-top { margin: 2px 0; *margin-bottom: 0; _position: relative; }\r\n\t\t\t.notify-top img { float: left; margin-right: 3px; }\r\n\t\t.notify-description { font-weight: bold; }\r\n                .notify-message { padding-top: 2px; color: black; }\t\r\n\t\t.notify-report-top { float: right; }\r\n\t\t.notify-report-bottom { border-top: 1px solid #CCC; clear: both; padding: 3px 0 }\r\n\t\ta.notify-report-link { float: left; display: block; padding: 1px 3px 2px; text-decoration: none; background: ");
Response.Write(toolbarBackground);
Response.Write("; \r\n\t\t                       -moz-border-radius: 3px; -webkit-border-radius: 3px; ");
// buttonBorderStyle ends in "; ", so the closing brace can follow it directly. It comes after the
// rounded-corner declarations, so its border colors apply on top of them.
Response.Write(buttonBorderStyle);
Response.Write("}\r\n\t\ta.notify-report-link img { vertical-align: middle; position: relative; top: -1px; *top: 1px; }\r\n\t\t.notify-report-long { float: left; padding: 2px 5px; margin-bottom: 4px; }\r\n\t\t\t\r\n\r\n.dialog { font-family: ");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write("; }\r\n\t");
Response.Write("\r\n\t.dialog input { font-size: 11px; font-family: ");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write("; }\r\n\r\n\t\t.dialog .wide { width: 100%; margin-right: -4px; ");
Response.Write(" \r\n\t\t}\r\n\t\t.dialog input.dlgButton { margin-right: 5px; }\r\n\t.dialog textarea { font-size: 11px; font-family: ");
Response.Write(FB_FONT_FAMILY_MONOSPACE);
Response.Write("; width: 100%; border:1px solid ");
Response.Write(FB_CSS_TABLE_1_COLOR_BUTTON);
Response.Write("; padding: 2px; }\r\n\r\n\t");
Response.Write("\r\n\t.dialog table.dtInput { width: 100%; }\r\n\t\t.dialog table.dtInput td { padding-bottom: 3px; }\r\n\t\t\t.dialog table.dtInput td.left { width: 100%; padding-right: 8px; }\r\n\t\t\t.dialog table.dtInput td.right { margin-right: 0; padding-right: 0;}\r\n\r\n\t");
Response.Write("\r\n\t.dialog .dialog-title { margin: 1em 0; }\r\n\t.editableTablePane .dialog .dialog-title { margin-top: 0; }\r\n\t.dialog .dialog-error { color: ");
Response.Write(FB_CSS_TERMINAL_COLOR_BG);
Response.Write("; font-size: 11px; font-weight: bold; margin-bottom: 1em; }\r\n\r\n\t");
Response.Write("\r\n\t.dialog .dialog-item { font-family: ");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write("; }\r\n\t\t.dialog-item select { font-family: ");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write("; }\r\n\t.dialog .dialog-item-last { }\r\n\t.dialog .dialog-item-label { font-size: 11px; }\t\r\n\t.dialog .dialog-item-content { }\r\n\t.dialog .dialog-item-instructions { color: ");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
Response.Write("; font-size: 11px; }\t\r\n\t.dialog .dialog-item-hidden { display: none; }\r\n\t.dialog .dialog-item-errormsg { color: ");
Response.Write(FB_CSS_TERMINAL_COLOR_BG);
Response.Write("; font-size: 11px; font-weight: bold; }\r\n\t.dialog .dialog-item-error { }\r\n\t\t.dialog .dialog-item-error input.dlgText { border: 2px solid ");
// Form fields in an errored dialog item get a 2px red border, one pixel wider than the usual 1px
// border, and input.dlgError, textarea.dlgError and input.error further down do the same.
Response.Write(FB_CSS_TERMINAL_COLOR_BG);
Response.Write("; }\r\n\t\t.dialog .dialog-item-error textarea { border: 2px solid ");
Response.Write(FB_CSS_TERMINAL_COLOR_BG);
Response.Write("; }\r\n\r\n\t");
Response.Write("\r\n\t.dialog-single-col { }\r\n\t\t.dialog-single-col .dialog-item-label { color: ");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
Response.Write("; }\r\n\t\t.dialog-single-col .dialog-item-last { text-align: center; } \r\n\t.dialog-double-col { }\r\n\t\t.dialog-double-col .dialog-item { }\r\n\t\t.dialog-double-col .dialog-item-content { }\r\n\t\t.dialog-double-col .dialog-item-label { font-weight: bold; padding: 4px 1em 4px 0pt; }\r\n\t\t.dialog-double-col .dialog-item .dialog-double-col-cell { vertical-align: top; text-align: left; padding-bottom: 1em; padding-right: 8px; }\r\n\t\t.dialog-double-col .dialog-item-last .dialog-double-col-cell { padding-bottom: 0em; }\r\n\t.dialog-mixed-col { }\r\n\t\t.dialog-mixed-col .dialog-item { vertical-align: top; text-align: left; }\r\n\t\t.dialog-mixed-col .dialog-item-content { }\r\n\t\t.dialog-mixed-col .dialog-item-label { font-weight: normal; color: ");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
Response.Write("; }\r\n\t\t.dialog-mixed-col .dialog-item .dialog-mixed-col-cell { vertical-align: top; text-align: left; padding-bottom: 1em; padding-right: 8px; }\r\n\t\t.dialog-mixed-col .dialog-item-last .dialog-mixed-col-cell { padding-bottom: 0em; }\r\n\t.dialog-bugedit { }\r\n\t\t.dialog-bugedit .dialog-item { }\r\n\r\n\t");
Response.Write("\r\n\t#editplugindlg .dialog .dialog-title { font-weight: normal; }\r\n\t#editplugindlg .dialog-mixed-col .dialog-item-last .dialog-mixed-col-cell { padding-bottom: 1em; }\r\n\t#editplugindlg .dialog input { font-size: 12px; font-family: ");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write("; }\r\n\r\nth.dlg, span.dlg\t\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t11px;\r\n\tfont-weight:\t\tbold;\r\n\tpadding-right:\t\t1.5em;\r\n\ttext-align:\t\t\tleft;\r\n\tvertical-align:\t\ttop;\r\n\tpadding-bottom:\t\t2ex;\r\n}\r\n\r\nth.dlg\r\n{\r\n\tpadding-top: 2px;\r\n}\r\n\r\n#tabsBlock th.dlg\r\n{\r\n\twidth: 17em;\r\n}\r\n\r\ntd.dlg\t\t\t\t");
Response.Write("\r\n{\r\n\tpadding-bottom:\t\t.5ex;\r\n}\r\n\r\np.dlg\t\t\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t18px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n\twidth:\t\t\t\t100%;\r\n\tmargin-top:         0;\r\n}\r\n\r\ninput.dlg\t\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n}\r\n\r\ntextarea.dlg\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_MONOSPACE);
Response.Write(";\r\n}\r\n\r\ninput.dlgError, textarea.dlgError\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tborder:\t\t\t\t2px solid ");
Response.Write(FB_CSS_TERMINAL_COLOR_BG);
Response.Write(";\r\n}\r\n\r\ninput.error\r\n{\r\n\tborder:\t\t\t\t2px solid ");
Response.Write(FB_CSS_TERMINAL_COLOR_BG);
Response.Write(";\t\r\n}\r\n\r\ndiv.command {\r\n\tfont-family: Courier, monospace;\r\n\tbackground-color: #ddd;\r\n\tmargin-top: 6px;\r\n\tmargin-bottom: 6px;\r\n\tpadding: 2px;\r\n\tcolor: #333;\r\n}\r\n\r\n.diffloglinks td {\r\n\tpadding-bottom: 5px;\r\n\tpadding-right: 5px;\r\n}\r\n\r\n.sourcectllink img {\r\n\tposition: relative;\r\n\ttop: 3px;\r\n\tpadding-right: 3px;\r\n}\r\n\r\n.sourcectllink {\r\n\tmargin-bottom: 6px;\r\n}\r\n\r\nselect\t\t\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
// The child selector "* > select" is not understood by Internet Explorer 6, which keeps the 1px 0
// margin; other browsers apply margin: 0.
Response.Write(";\r\n\tmargin: 1px 0;\r\n} * > select { margin: 0; } ");
Response.Write("\r\n\r\ncaption.biglist\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t11px;\r\n\tfont-weight:\t\tbold;\r\n}\r\n\r\n.bugTitle\t\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t12px;\r\n\tfont-weight:\t\tbold;\r\n}\r\n\r\n.bugOccurrences\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t11px;\r\n\tcolor:\t\t\t\trgb(128,128,128);\r\n}\r\n\r\n.bugSmallPrint\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t11px;\r\n\tmargin-left:\t\t22px;\r\n\tmargin-bottom:\t\t2.5ex;\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
Response.Write(";\r\n}\r\n\r\n.bugEventSmallPrint\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t11px;\r\n\tmargin-left:\t\t22px;\r\n\tmargin-bottom:\t\t2.5ex;\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
Response.Write(";\r\n}\r\n\r\n.bugEventReleaseNotes\r\n{\r\n\tmargin-left:\t\t22px;\r\n}\r\n\r\n.bugEventSmallPrintNoMargin\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t11px;\r\n\tmargin-left:\t\t22px;\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
Response.Write(";\r\n}\r\n\r\n.bugEstimate\t\t");
Response.Write("\r\n{\r\n\tfont-weight:\t\tbold;\r\n}\r\n\r\n.bugNoEstimate\t\t");
Response.Write("\r\n{\r\n\tfont-weight:\t\tbold;\r\n\tcolor:\t\t\t\trgb(255,0,0);\r\n}\r\n\r\n.bugFixFor\t\t\t");
Response.Write("\r\n{\r\n\tfont-style:\t\t\titalic;\r\n}\r\n\r\n.bug\t\t\t\t");
Response.Write("\r\n{\r\n\tmargin-bottom:\t\t0;\r\n\tmargin-top:\t\t\t0;\r\n}\r\n\r\n.bugGroup\t\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t18px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tmargin-top:\t\t\t1.5em;\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n\twidth:\t\t\t\t100%;\r\n}\r\n\r\ncaption.miniReport\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tbackground-color:\t#CCCCCC;\r\n}\r\n\r\n.bugTeaser\t\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t11px;\r\n\tcolor:\t\t\t\t#999999;\r\n}\r\n\r\n.bugEventHeader\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t12px;\r\n\tfont-weight:\t\tbold;\r\n\tclear:\t\t\t\tleft; /* clears the float in dropShadow class */\r\n}\r\n\r\n.bugEventDate, .bugEventDate a:link, .bugEventDate a:visited\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t11px;\r\n\tcolor:\t\t\t\t#555555;\r\n\ttext-decoration: none;\r\n}\r\n\r\n.bugEvent\t\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t12px;\r\n\tmargin-left:\t\t20px;\r\n\tmargin-bottom:\t\t10px;\r\n\tmargin-top:\t\t\t10px;\r\n\tmargin-right:\t\t10px;\r\n}\r\n\r\n.bugEventMini\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t12px;\r\n\tmargin-left:\t\t20px;\r\n\tmargin-bottom:\t\t10px;\r\n\tmargin-top:\t\t\t10px;\r\n\tmargin-right:\t\t10px;\r\n\tposition:\t\t\trelative;\r\n\toverflow:hidden;\r\n}\r\n\r\n/* \\ need backslash so Mac IE ignores the following overflow: hidden style att.  see http://www.macedition.com/cb/ie5macbugs/ */\r\n.bugEvent\r\n{\r\n\toverflow:\t\t\thidden;\r\n}\r\n\r\n.checkinHeader\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t11px;\r\n\tfont-weight:\t\tbold;\r\n\tpadding-bottom:\t\t5px;\r\n}\r\n\r\n/* \\.dropShadow is the CSS class for img dropshadows */\r\n.dropShadow\r\n{\r\n\tfloat:left;\r\n\tbackground: url(");
Response.Write(StaticContentUrl("images/dropshadowTrans.png"));
// The PNG background is marked !important and the GIF repeats the property without it. Browsers
// that honor !important keep the PNG, while Internet Explorer 6, which lets the later declaration
// in the same rule win, shows the GIF. The margin pair uses the same trick, giving 10px or 5px on
// the left.
Response.Write(") no-repeat bottom right !important;\r\n\tbackground: url(");
Response.Write(StaticContentUrl("images/dropshadow.gif"));
Response.Write(") no-repeat bottom right;\r\n\tmargin: 10px 0 0 10px !important;\r\n\tmargin: 10px 0 0 5px;\r\n}\r\n\r\n.dropShadow img \r\n{\r\n\tdisplay: block;\r\n\tposition: relative;\r\n\tbackground-color: #fff;\r\n\tmargin: -5px 5px 5px -5px;\r\n\tborder: 1px solid #b3b6b9;\r\n\tpadding: 2px;\r\n}\r\n\r\ndiv.dropShadowContainer\r\n{\r\n\tposition:absolute;\r\n\tz-index:2;\r\n}\r\n\r\n.bugWeeComment\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
Response.Write(";\r\n}\r\n\r\ntextarea.bug\t\t");
Response.Write("\r\n{\r\n\twidth:\t\t700px;\r\n\tfont-size:                      12px;\r\n\tfont-family:            ");
Response.Write(FB_FONT_FAMILY_MONOSPACE);
Response.Write(";\r\n\r\n}\r\n\r\ntextarea.email\r\n{\r\n\twidth:\t\t100%;\r\n}\r\n\r\ntextarea.smallBug\t\t");
Response.Write("\r\n{\r\n\twidth:\t\t\t\t400px;\r\n\tfont-size:\t\t\t12px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_MONOSPACE);
Response.Write(";\r\n}\r\n\r\n#mainArea td.actionButtons\t");
Response.Write("\r\n{\r\n\tborder-right:\t\t1px solid ");
// The action-button cell takes the two page-link colors as a bevel and a black background, because
// FB_CSS_HEADLINE_COLOR is rgb(0,0,0).
Response.Write(FB_COLOR_PAGE_LINK_VISITED);
Response.Write(";\r\n\tborder-bottom:\t\t1px solid ");
Response.Write(FB_COLOR_PAGE_LINK_VISITED);
Response.Write(";\r\n\tborder-left:\t\t1px solid ");
Response.Write(FB_COLOR_PAGE_LINK);
Response.Write(";\r\n\tborder-top:\t\t\t1px solid ");
Response.Write(FB_COLOR_PAGE_LINK);
Response.Write(";\r\n\tpadding:\t\t\t2px 1px 3px 8px;\r\n\tbackground-color:\t");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n}\r\n\r\n#mainArea select.actionButton, #mainArea input.actionButton_pseudo\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t11px;\r\n\ttext-decoration:\tnone;\r\n\tcolor:\t\t\t\t#000000;\r\n\tpadding:\t\t\t3px 6px;\r\n\tmargin:\t\t\t\t0px;\t\r\n}\r\n\r\na.actionButton:link, a.actionButton:visited ");
Response.Write("\r\n{\r\n\ttext-decoration:\tnone;\r\n\tcolor:\t\t\t\t#000000;\r\n}\r\n\r\na.actionButton:hover, a.actionButton:active, a.actionButton:focus\r\n{\r\n\tcolor:\t");
Response.Write(FB_CSS_TABLE_1_COLOR_COL);
Response.Write(";\r\n}\r\n\r\na.actionButtonDisabled:link, a.actionButtonDisabled:visited,\t");
Response.Write("\r\na.actionButtonDisabled:hover, a.actionButtonDisabled:active, a.actionButtonDisabled:focus\r\n{\r\n\ttext-decoration: none;\r\n\tcolor: #999999;\r\n\tcursor: default;\r\n}\r\n\r\na.actionButton:link, a.actionButton:visited,\r\na.actionButton:hover, a.actionButton:active, a.actionButton:focus, \r\na.actionButtonDisabled:link, a.actionButtonDisabled:visited, \r\na.actionButtonDisabled:hover, a.actionButtonDisabled:active, a.actionButtonDisabled:focus\r\n{\r\n\tpadding: 3px 6px;\r\n\tfont-family: ");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size: 11px;\r\n\tfont-weight: bold;\r\n\tborder-right: 1px solid ");
// Enabled and disabled action buttons share this block. The darker textboxBorder goes on right and
// bottom, the lighter textboxBorderWhite on left and top, over the toolbar background; the earlier
// rules only vary the text color.
Response.Write(textboxBorder);
Response.Write(";\r\n\tborder-bottom: 1px solid ");
Response.Write(textboxBorder);
Response.Write(";\r\n\tborder-left: 1px solid ");
Response.Write(textboxBorderWhite);
Response.Write(";\r\n\tborder-top: 1px solid ");
Response.Write(textboxBorderWhite);
Response.Write(";\r\n\tbackground: ");
Response.Write(toolbarBackground);
Response.Write(" ;\r\n\t*display:inline-block;\r\n}\r\n\r\n#mainArea #idActionP a.actionButtonLeft\r\n{\r\n -moz-border-radius-bottomleft: 4px;\r\n -moz-border-radius-topleft: 4px;\r\n -webkit-border-bottom-left-radius: 3px;\r\n -webkit-border-top-left-radius: 3px;\r\n}\r\n\r\n#mainArea #idActionP a.actionButtonRight\r\n{\r\n -moz-border-radius-bottomright: 4px;\r\n -moz-border-radius-topright: 4px;\r\n -webkit-border-bottom-right-radius: 3px;\r\n -webkit-border-top-right-radius: 3px;\r\n}\r\n\r\n#mainArea #spanTo_assign, #mainArea #moveTo\r\n{\r\n position: relative;\r\n top: 1px;\r\n}\r\n\r\ntable.bug\r\n{\r\n\tbackground-color:\t#EEEEEE;\r\n\tborder:\t\t\t\t1px solid ");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n}\r\n\r\n.bugEditTable\r\n{\r\n\twidth:\t740px;\r\n\t\r\n}\r\n#projectAndAreaEdit td, #idAndTitleEdit td\r\n{\r\n\tpadding-bottom:1px;\r\n}\r\n\r\n#idBugTitle\t\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t18px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n}\r\n\r\n#idAreaProject\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t12px;\r\n\tfont-weight:\t\tbold;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n\twidth:\t\t\t\t100%;\r\n}\r\n\r\n.projectAreaPrompt\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tvertical-align:\t\t3px;\r\n}\r\n\r\n#bugviewContainer select.dlg,\r\nselect.bugEditing, input.bugEditing_pseudo\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\twidth:\t\t\t\t300px;\r\n}\r\n\r\n#bugviewContainer input.dlgText,\r\ninput.bugEditing\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tpadding-top: 3px;\r\n\tpadding-bottom: 3px;\r\n\twidth: 100%;\r\n}\r\n\r\n#cvsCheckins {\r\n\tmargin: 0;\r\n\tpadding: 0;\r\n}\r\n\r\n#cvsCheckins h3 {\r\n\tmargin: 0;\r\n}\r\n\r\n#cvsCheckins h4 {\r\n\tmargin-top: 12px;\r\n\tmargin-bottom: 0;\r\n}\r\n\r\n#cvsCheckins .revisions {\r\n\tfont-size: 11px;\r\n}\r\n\r\n#cvsCheckins p {\r\n\tmargin: 6px 0px 6px 0px;\r\n\twhite-space: nowrap;\r\n}\r\n\r\ninput.wikiHeadlineEditable ");
Response.Write(" \r\n{\r\n\tfont-size:18px;\r\n\tfont-weight:normal;\r\n\tcolor:");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n\tpadding: 1px 2px 0px 0px;\r\n\tmargin: 0px;\r\n}\r\n\r\n.dlgItemError input, input.dlgErrorBorderOnly\r\n{\r\n\tborder:\t\t\t\t2px solid ");
Response.Write(FB_CSS_TERMINAL_COLOR_BG);
Response.Write(";\r\n}\r\n\r\n.floatRight\r\n{\r\n\tfloat: right;\r\n}\r\n\r\ndiv.articleBar\r\n{\r\n\tpadding: 1px 5px;\r\n\ttext-align: right;\r\n    \tfont: 11px ");
Response.Write(FB_FONT_FAMILY_SERIF);
Response.Write(";\r\n\tfloat: right;\r\n}\r\n\r\n.public div.articleBar { background-color: ");
Response.Write(FB_PANEL_HEADER_COLOR_PAGE_BG);
Response.Write("; border: ");
// Public article bars take the full panel-header border shorthand but then drop the top edge and
// round only the bottom corners, so the bar appears to hang from the banner above.
Response.Write(FB_PANEL_HEADER_BORDER);
Response.Write("; border-top: 0; padding-top: 3px; \r\n                       \t -moz-border-radius-bottomleft: 5px; -moz-border-radius-bottomright: 5px;\r\n                         -webkit-border-bottom-left-radius: 5px; -webkit-border-bottom-right-radius: 5px;}\r\n\r\ndiv.articleBar a\r\n{\r\n\ttext-decoration: none;\r\n\tcolor: ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL);
Response.Write(";\r\n}\r\n\r\ndiv.articleBar a:hover\r\n{\r\n\ttext-decoration: underline;\r\n}\r\n\r\ndiv.articleBar img\r\n{\r\n\tvertical-align: middle;\r\n\tpadding: 0px 1px 4px;\t\r\n}\r\n\r\ndiv.articleBar a#star { margin-right: 2px; }\r\n\tdiv.articleBar a#star img { padding: 0; }\r\n\r\nselect.filter, input.filter_pseudo\t\t");
Response.Write("\r\n{\r\n\tpadding: 0;\r\n\tmargin:\t0;\r\n}\r\n\r\nselect.filter, input.filter_pseudo, .pgFilter .dialog-item input, .pgFilter .dialog-item select\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n}\r\n\r\ninput.filter\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n}\r\n\r\n.hostedTip\r\n{\r\n\twidth:\t\t\t\t50em;\r\n\tmargin-left:\t\t\t1em;\r\n\tfont-size:\t\t\t12px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tcolor:\t\t\t\t#333;\r\n}\r\n\r\n.hostedTip strong\r\n{\r\n\tcolor: ");
Response.Write(FB_CSS_LABEL_COLOR);
Response.Write(";\r\n}\r\n\r\n.bugTip\t\t\t\t");
Response.Write("\r\n{\r\n\twidth:\t\t\t\t");
// Standalone tips use the full bugViewWidth. Tips inside a bug event get the narrower width
// computed earlier, and email-body and discussion tips use auto.
Response.Write(bugViewWidth);
Response.Write("em;\r\n\tmargin-left:\t\tauto;\r\n\tmargin-right:\t\tauto;\r\n\tfont-size:\t\t\t12px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tcolor:\t\t\t\t#333;\r\n\tpadding:\t\t\t5px;\r\n}\r\n\r\n.discuss .bugTip\r\n{\r\n\twidth: auto;\r\n}\r\n\r\n.firstTimeLogOnTip\t\t");
Response.Write("\r\n{\r\n\tbackground-color:\t");
Response.Write(FB_COLOR_FAVORITES);
Response.Write(";\r\n\tborder-right:\t\t1px solid #444444;\r\n\tborder-bottom:\t\t1px solid #444444;\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
Response.Write(";\r\n\tpadding:\t\t\t5px;\r\n}\r\n.bugTip strong\r\n{\r\n\tcolor: ");
Response.Write(FB_CSS_LABEL_COLOR);
Response.Write(";\r\n}\r\n\r\n.ccChargeNoteTip\r\n{\r\n\tbackground-color:\t");
Response.Write(FB_COLOR_FAVORITES);
Response.Write(";\r\n\tborder-right:\t\t1px solid #444444;\r\n\tborder-bottom:\t\t1px solid #444444;\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
Response.Write(";\r\n\tpadding:\t\t\t5px;\r\n}\r\n\r\n.hoverBugTip\t\t\t\t");
Response.Write("\r\n{\r\n\tbackground-color:\t");
Response.Write(FB_COLOR_FAVORITES);
Response.Write(";\r\n\tborder-right:\t\t1px solid #444444;\r\n\tborder-bottom:\t\t1px solid #444444;\r\n\tmargin-left:\t\t10px;\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
Response.Write(";\r\n\tpadding:\t\t\t5px;\r\n\tposition:\t\t\tabsolute;\r\n\tz-index: \t\t\t4;\r\n}\r\n\r\ntable.bugDetails\t");
Response.Write("\r\n{\r\n\tborder-collapse: collapse;\r\n\tline-height: 15px;\r\n\tmargin: 0px;\r\n\tborder: 0px;\r\n}\r\n\r\ntd.topLeft\t\t\t");
Response.Write("\r\n{\r\n\tpadding-bottom:\t\t3px;\r\n\tpadding-right:\t\t15px;\r\n\tbackground-color:\t#EEEEEE;\r\n\tborder-left:\t\t1px solid ");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n\tborder-top:\t\t\t1px solid ");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t11px;\r\n\tpadding-left:\t\t3px;\r\n}\r\n\r\ntd.topRight\t\t\t");
Response.Write("\r\n{\r\n\tpadding-bottom:\t\t3px;\r\n\tbackground-color:\t#EEEEEE;\r\n\tborder-top:\t\t\t1px solid ");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n\tborder-right:\t\t1px solid ");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n\twidth:\t\t\t100%;\r\n}\r\n\r\ntd.middleLeft\t\t");
Response.Write("\r\n{\r\n\tpadding-bottom:\t\t3px;\r\n\tpadding-right:\t\t15px;\r\n\tbackground-color:\t");
Response.Write(FB_CSS_TABLE_1_COLOR_ACTIVE_BG);
Response.Write(";\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t    11px;\r\n\tpadding-left:\t\t3px;\r\n}\r\n\r\ntd.middleRight\t\t");
Response.Write("\r\n{\r\n\tpadding-bottom:\t\t3px;\r\n\tbackground-color:\t");
Response.Write(FB_CSS_TABLE_1_COLOR_ACTIVE_BG);
Response.Write(";\r\n\twidth:\t\t\t    100%;\r\n}\r\n\r\ntd.bottomLeft\t\t");
Response.Write("\r\n{\r\n\tpadding-bottom:\t\t3px;\r\n\tpadding-right:\t\t15px;\r\n\tbackground-color:\t#EEEEEE;\r\n\tfont-size:\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tpadding-left:\t\t3px;\r\n}\r\n\r\ntd.bottomRight\t\t");
Response.Write("\r\n{\r\n\tpadding-bottom:\t\t3px;\r\n\tbackground-color:\t#EEEEEE;\r\n\twidth:\t\t\t100%;\r\n}\r\n\r\ntd.description\t\t");
Response.Write("\r\n{\r\n\tborder-bottom:\t\t1px solid ");
Response.Write(textboxBorderWhite);
Response.Write(";\r\n\tborder-top:\t\t\t1px solid ");
Response.Write(textboxBorderWhite);
Response.Write(";\r\n\tpadding:\t\t\t2px;\r\n}\r\n\r\ntd.bottomBorder\r\n{\r\n\tborder-bottom:\t\t1px solid ");
Response.Write(textboxBorderWhite);
Response.Write(";\r\n}\r\n\r\n.bugMail\t\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t11px;\r\n\tpadding-left:\t3px;\r\n}\r\n\r\n.bugDetail\t\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t11px;\r\n\tpadding-left:\t3px;\r\n\tfont-weight:\tbold;\r\n}\r\n\r\ndiv.email\t\t\t");
Response.Write("\r\n{\r\n\tborder:\t\t\t1px solid ");
Response.Write(textboxBorder);
Response.Write(";\r\n}\r\n\r\ndiv.emailHeader\t\t");
Response.Write("\r\n{\r\n\tbackground-color:\t");
Response.Write(FB_CSS_DIVIDER_COLOR);
Response.Write(";\r\n\tborder-bottom: \t\t1px solid ");
Response.Write(textboxBorderWhite);
Response.Write(";\r\n\tpadding:\t\t\t3px 7px;\r\n\theight:\t\t\t\t100%;\r\n}\r\n\r\ndiv.emailHeaderName\t");
Response.Write("\r\n{\r\n\tfont-family:\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t12px;\r\n\tpadding-top:\t4px;\r\n\tpadding-left:\t3px;\r\n\tfont-weight:\tbold;\r\n\tfloat:\t\t\tleft;\r\n\twidth:\t\t\t");
// The same em value as the bugevents .emailHeaderValue margin-left written earlier; the two must
// stay equal for names and values to line up.
Response.Write(FB_CSS_EMAIL_HEADER_WIDTH_EM);
Response.Write("em;\r\n}\r\n\r\ndiv.email div.emailHeaderName\t");
Response.Write("\r\n{\r\n\tpadding-top: 0px;\r\n}\r\n\r\ndiv.emailHeaderValue ");
Response.Write("\r\n{\r\n\tfont-family:\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t12px;\r\n\tpadding-left:\t3px;\r\n}\r\n\r\ndiv.emailActionsMore\r\n{\r\n\tfloat: right;\r\n\tbackground: ");
Response.Write(toolbarBackgroundColor);
Response.Write(";\r\n\tborder-left: 1px solid ");
Response.Write(textboxBorder);
Response.Write(";\r\n\tborder-bottom: 1px solid ");
Response.Write(textboxBorder);
// div.emailHeader has padding 3px 7px. Shifting this box up 3px and right 7px places it flush
// against the header's top-right corner, with rounded corners only at the bottom left.
Response.Write(";\r\n\tposition: relative;\r\n\ttop: -3px;\r\n\tleft: 7px;\r\n\tfont-weight: bold;\r\n\tfont-size: 12px;\r\n\t-moz-border-radius-bottomleft: 4px;\r\n\t-webkit-border-bottom-left-radius: 3px;\r\n}\r\n\r\nimg.emailActionsMore\r\n{\r\n\tpadding: 3px 0 1px 0;\r\n}\r\n\r\ndiv.emailActionsMore a, div.emailActionsMore a:visited\r\n{\r\n\ttext-decoration: none;\r\n\tcolor: ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL);
Response.Write(";\r\n}\r\n\r\ndiv.emailActionsMore span.emailActionsSection\r\n{\r\n\tbackground: transparent;\r\n\tpadding: 1px 6px 0px 6px;\r\n\t-moz-border-radius-bottomleft: 4px;\r\n\t-webkit-border-bottom-left-radius: 3px;\r\n}\r\n\r\n#bulkActionEvents\r\n{\r\n\tmargin-top: 8px;\r\n}\r\n\r\n#bulkActionEventsHead\r\n{\r\n\tfont-size: 11px;\r\n}\r\n\r\n#bulkActionEventsBody\r\n{\r\n\tmax-height: 1024px;\r\n\tmin-height: 32px;\r\n\toverflow: auto;\r\n\tpadding: 8px;\r\n}\r\n\r\n.bugWindowItems\r\n{\r\n\tborder: 1px solid ");
Response.Write(textboxBorder);
Response.Write(";\r\n\tmargin-bottom: 8px;\r\n}\r\n\r\n.bugWindowItems .windowHeading\r\n{\r\n\tborder-bottom: 1px solid ");
Response.Write(textboxBorder);
Response.Write(";\r\n\tpadding:0 4px;\r\n\tfont-weight:bold;\r\n\tfont-size: 11px;\r\n\ttext-align:left;\r\n\theight: 22px;\r\n\t");
Response.Write(toolbarStyle);
Response.Write("\r\n    border-bottom:  ");
Response.Write(textboxBorder);
Response.Write(";\r\n}\r\n\r\n.bugWindowItems .windowHeading .title\r\n{\r\n\tfloat: left; \r\n\twidth: 80%;\r\n\ttext-align: left;\r\n\tline-height: 22px;\r\n\theight: 22px;\r\n\toverflow: hidden;\r\n\ttext-overflow: ellipsis;\r\n\twhite-space: nowrap;\r\n}\r\n\r\n.bugWindowItems .windowHeading .nav\r\n{\r\n\tfloat: right;\r\n\twidth: 20%;\r\n\ttext-align: right;\r\n\tline-height:22px;\r\n}\r\n\r\n.bugWindowItems .windowBody\r\n{\r\n\tpadding: 8px;\r\n}\r\n\r\n.bugWindowItem\r\n{\r\n\tborder: 1px solid ");
Response.Write(textboxBorder);
Response.Write(";\r\n\t-moz-border-radius: 4px;\r\n\t-webkit-border-radius: 3px;\r\n\tborder-radius: 4px;\r\n\tdisplay: none;\r\n}\r\n\r\n.bugWindowItem .itemHeading\r\n{\r\n\tborder-bottom: 1px solid ");
Response.Write(textboxBorder);
Response.Write(";\r\n\tpadding:0 4px;\r\n\tfont-size:11px; \r\n\tfont-weight: bold; \r\n\r\n\tcolor: ");
Response.Write(FB_CSS_LABEL_COLOR);
Response.Write("; \r\n\tbackground: ");
Response.Write(FB_PANEL_HEADER_COLOR);
Response.Write(";\r\n\theight: 28px;\r\n\tline-height: 28px;\r\n}\r\n\r\n.bugWindowItem .itemBody\r\n{\r\n\tpadding: 0px;\r\n}\r\n\r\ndiv.bulkReplyClip\r\n{\r\n\tposition: relative;\r\n\toverflow: hidden;\r\n\tmargin-bottom: 0px;\r\n\twidth: 530px;\r\n}\r\n\r\nspan.bulkReplyCaseAofB \r\n{\r\n\tfont-weight: bold;\r\n}\r\n \r\ndiv#bulkReplyTokens tr td:nth-child(1)\r\n{\r\n\tfont-family: monospace;\r\n}\r\n\r\ndiv#bulkReplyTokens\r\n{\r\n\tpadding: 4px;\r\n\tmin-height: 12px;\r\n\tbackground: ");
Response.Write(FB_CSS_SMALL_PRINT_COLOR);
// The disabled arrows use both opacity and the IE filter. zoom: 1 gives the element the layout
// that filter needs in Internet Explorer.
Response.Write(";\r\n}\r\n\r\ndiv#bulkReplyTokens td\r\n{\r\n\tfont-size: 11px;\r\n}\r\n\r\n.miniPrev,.miniNext\r\n{\r\n\tcursor: pointer;\r\n\twidth: 16px;\r\n\theight: 11px;\r\n}\r\n\r\n.miniPrev.disabled,.miniNext.disabled\r\n{\r\n\tcursor: default;\r\n\topacity: .25;\r\n\tfilter: alpha(opacity=25); zoom: 1; /* For IE */\r\n}\r\n\r\n.miniCurrent\r\n{\r\n\tmin-width: 48px;\r\n\ttext-align: center;\r\n\tfont-weight: bold;\r\n\tfont-size: 11px;\r\n}\r\n\r\n#bulkActionEventsToggle\r\n{\r\n\tfont-size: 12px;\r\n\tpadding-top: 24px;\r\n}\r\n\r\ntable.biglist tr.selected td\r\n{\r\n\tbackground: ");
Response.Write(FB_PANEL_HEADER_COLOR);
Response.Write(";\r\n\tcursor: default;\r\n}\r\n\r\nspan.emailActionsClosed\r\n{\r\n\tdisplay: none;\r\n}\r\n\r\ndiv.emailActionsMore span.emailActionsClosedArrow\r\n{\r\n\tpadding: 0px 6px;\r\n}\r\n\r\ndiv.emailActionsMore span.emailActionsSectionLeft\r\n{\r\n\tborder-right: 1px solid #C7C7C7;\r\n}\r\n\r\n#mainArea div.emailActionsMore span.emailActionsSectionHover\r\n{\r\n\tbackground: white;\r\n\tcursor: pointer;\r\n}\r\n\r\ndiv.emailBody\r\n{\r\n\tfont-family:\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t14px;\r\n\tpadding:\t\t20px 10px;\r\n\tword-wrap:\t\tbreak-word;\r\n\tbackground-color: white;\r\n}\r\n\r\n.subscribe, .rss, .outline\t");
Response.Write("\r\n{\r\n\tfont-family:\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t11px;\r\n}\r\n\r\n.rss img\r\n{\r\n\tvertical-align: top;\r\n}\r\n\r\ndiv.outline\r\n{\r\n\tpadding-bottom: 4px;\r\n}\r\n\r\n.caseIdContent .outline a, .caseIdContent .outline a:visited, .outline a, .outline a:visited\r\n{\r\n\tcolor: ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL);
Response.Write(";\r\n}\r\n\r\n.caseIdContent .outline\r\n{\r\n\tpadding-left: 2px;\r\n}\r\n\r\n.outline img, .rss img\r\n{\r\n\tvertical-align: middle;\r\n}\r\n\r\n.hotkeyAd\t\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t11px;\r\n\tpadding-left:\t3px;\r\n\talign:\t\tcenter;\r\n}\r\n\r\ntd.estimatePrompt\t");
Response.Write("\r\n{\r\n\tfont-family:\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t11px;\r\n\tpadding-right:\t6px;\r\n\tpadding-left:\t3px;\r\n\tcolor:\t\t\t");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
Response.Write(";\r\n}\r\n\r\ntable.estimateBreakdown\r\n{\r\n\twidth: 36.5em;\r\n}\r\n\r\n.selectAll\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t11px;\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
Response.Write(";\r\n}\r\n\r\n.bold { font-weight: bold; }\r\n\r\n#mainArea a.nextPrev,\t#mainArea a.nextPrev:visited\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t12px;\r\n\tfont-weight:\t\tbold;\r\n\ttext-decoration:\tnone;\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n}\r\n\r\n#mainArea a.nextPrev:hover, #mainArea a.nextPrev:active, #mainArea a.nextPrev:focus\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t12px;\r\n\tfont-weight:\t\tbold;\r\n\ttext-decoration:\tunderline;\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n}\r\n\r\n.center, th.center, #bugGrid th.center\r\n{\r\n\ttext-align: center;\r\n}\r\n\r\n.leftAlign\r\n{\r\n\tfloat: left;\r\n}\r\n\r\ncaption.fileDiff\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tbackground-color:\t#CCCCCC;\r\n}\r\n\r\nth.fileDiff\t\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tbackground-color:\t#CCCCCC;\r\n}\r\n\r\ntd.fileDiff\t\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tborder-top:\t\t\t1px solid #CCCCCC;\r\n}\r\n\r\ntable.fileDiff\t\t");
Response.Write("\r\n{\r\n\tmargin-bottom:\t\t1.5ex;\r\n\tborder-bottom:\t\t1px solid #CCCCCC;\r\n\tborder-left:\t\t1px solid #CCCCCC;\r\n\tborder-right:\t\t1px solid #CCCCCC;\r\n\tborder-top:\t\t\t1px solid #CCCCCC;\r\n}\r\n\r\ntd.fileDiffAdd\t\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_MONOSPACE);
Response.Write(";\r\n\tbackground-color:\t#CCCCFF;\r\n}\r\n\r\ntd.fileDiffChange\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_MONOSPACE);
Response.Write(";\r\n\tvertical-align:\t\ttop;\r\n\tbackground-color:\t#CCFFCC;\r\n}\r\n\r\ntd.fileDiffDelete\t");
Response.Write("\r\n{\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_MONOSPACE);
Response.Write(";\r\n\tbackground-color:\t#FFCCCC;\r\n}\r\n\r\n.delimit {\r\n\tborder: 1px solid #ddd;\r\n\tborder-right: 1px solid #abc;\r\n\tborder-bottom: 1px solid #abc;\r\n\tbackground-color: #f3f6f9;\r\n}\r\n\r\n#idTblPerms {\r\n\twidth: 500px;\r\n}\r\n\r\n#tabsBlock {\r\n\twidth:285px;\r\n\tpadding: 0 .5em 1em .5em;\r\n\tmargin: 20px 0 0 0;\r\n\tz-index:1;\r\n}\r\n\r\n#tabs ul {\r\n\tdisplay: block;\r\n\tlist-style: none outside;\r\n\tpadding: 0;\r\n\tmargin: 0 0 0 4px;\r\n\theight: 20px;\r\n}\r\n\r\n#tabs li {\r\n\tpadding: 0;\r\n\tmargin: 0 8px 0 0;\r\n\tborder-top: 1px solid #cde;\r\n\tborder-right: 2px solid #789;\r\n\tborder-left: 1px solid #cde;\r\n\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
// Each tab is 20px tall with a 1px top border, 21px in all, and top: -21px raises it by exactly
// that. The ul above reserves 20px of height, so the tabs sit on top of the block that follows.
Response.Write(";\r\n\tfont-size:\t\t\t11px;\r\n\tfont-weight:\t\tbold;\r\n\r\n\theight: 20px;\r\n\r\n\t/* re-organize horizontally */\r\n\tdisplay: block;\r\n\tfloat: left;\r\n\tposition: relative;\r\n\tz-index:0;\r\n\ttop: -21px;\r\n}\r\n\r\n#tabs a {\r\n\tpadding: 5px 5px 0 0;\r\n} * > #tabs a {\r\n\tdisplay: block;\r\n\tpadding: 0 5px 0 0;\r\n\theight: 20px;\r\n}\r\n\r\n#tabs a span {\r\n\tposition: relative;\r\n\ttop: -2px;\r\n}\r\n\r\n#tabs a:link,\r\n#tabs a:visited {\r\n\tbackground-color: #d3d6d9;\r\n\tcolor: #000;\r\n\ttext-decoration: none;\r\n}\r\n\r\n#tabs li a:hover, #tabs li a:active, #tabs li a:focus {\r\n\tbackground-color: #def;\r\n\tcolor: #000066;\t\t\r\n}\r\n\r\n#tabs li.disabled a {\r\n\tcolor: #9B9CA0;\r\n}\r\n\r\n#tabs li.disabled a:hover, #tabs li.disabled a:active, #tabs li.disabled a:focus {\r\n\tbackground-color: #d3d6d9;\r\n\tcolor: #9B9CA0;\r\n\tcursor: default;\r\n}\r\n\r\n#clearFloat {\r\n\tdisplay: block;\r\n\tclear: both;\r\n\tmargin-top:-1em;\r\n\toverflow: hidden;\r\n\theight: 1px;\r\n}\r\nhtml>body #clearFloat {\r\n\tmargin-top:0;\r\n}\r\n\r\n.popWarning\r\n{\r\n\tfont-weight:\t\tbold;\r\n\tbackground-color:\t");
Response.Write(FB_COLOR_FAVORITES);
Response.Write(";\r\n\tborder-right:\t\t2px solid #444444;\r\n\tborder-bottom:\t\t2px solid #444444;\r\n\tmargin-left:\t\t10px;\r\n\tfont-size:\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tcolor:\t\t\t#CC0000;\r\n\tpadding:\t\t5px;\r\n\tposition:\t\tabsolute;\r\n\twidth:\t\t\t160px;\r\n}\r\n\r\n#mainArea .popFilterOpt\r\n{\r\n\ttext-decoration:none;\r\n\tfont: 12px ");
Response.Write(FB_FONT_FAMILY_UI);
Response.Write(";\r\n\tborder: solid 1px #70725C;\r\n\tbackground: ");
Response.Write(FB_COLOR_PAGE_BG2);
// popFilterOpt writes background twice; the later declaration, FB_WELCOME_COLOR_PAGE_BG, is the
// one that applies, and both are white here. The raised frame run follows the color.
Response.Write(";\r\n\tposition: absolute;\r\n\tdisplay: block;\r\n\tbackground:\t\t");
Response.Write(FB_WELCOME_COLOR_PAGE_BG);
Response.Write(";\r\n\tcolor: ");
Response.Write(FB_WELCOME_COLOR_LINK);
Response.Write(";\r\n\t");
Response.Write(FB_CSS_FRAME_NONE);
Response.Write("\r\n\tz-index: 2;\r\n}\r\n#mainArea .popFilterOpt div {\r\n\tpadding: 4px 0;\r\n\tmargin: 0;\r\n}\r\n#mainArea .popFilterOpt div.sidepad\r\n{\r\n\tpadding-left: 2px;\r\n\tpadding-right: 2px;\r\n}\r\n#mainArea .popFilterOpt div.highlight {\r\n\tpadding: 7px 0;\r\n\tbackground:\t\t");
Response.Write(FB_WELCOME_COLOR_PAGE_BG);
Response.Write(";\r\n}\r\n#mainArea .popFilterOpt div.droplistSurround {\r\n\tmargin-left: 4px;\r\n\tmargin-right: 4px;\r\n\tpadding: 0 0 2px 3px;\r\n}\r\n#mainArea .popFilterOpt div.droplistSurround div {\r\n\tpadding: 0;\r\n}\r\n#mainArea .popFilterOpt div.droplistSurround input {\r\n\tmargin: 0;\r\n}\r\n#mainArea .popFilterOpt div.droplistSurround a:hover {\r\n\tbackground: transparent;\r\n}\r\n#mainArea .popFilterOpt a:link, #mainArea .popFilterOpt a:visited, #mainArea .popFilterOptDivision\r\n{\r\n color: ");
Response.Write(FB_WELCOME_COLOR_LINK);
Response.Write(";\r\n text-decoration: none;\r\n line-height: 1;\r\n margin: 0;\r\n padding: 2px 15px 2px 15px;\r\n display: block;\r\n outline: none;\r\n}\r\n\r\n#mainArea .popFilterOpt a:hover, #mainArea .popFilterOpt a:active, #mainArea .popFilterOpt a:focus\r\n{\r\n background: ");
Response.Write(FB_WELCOME_COLOR);
Response.Write(";\r\n outline: none;\r\n}\r\n\r\n#smallColumnContainer .popColumnLinks a:link, #smallColumnContainer .popColumnLinks a:visited, #mainArea .dynamicOpt a {\r\n padding: 0px 15px 0px 15px;\r\n}\r\n\r\n#mainArea .popFilterOpt button\r\n{\r\n\tmargin-top:\t\t\t1em;\t\r\n}\r\n\r\n#mainArea .popFilterOpt div.close\r\n{\r\n\tdisplay:\t\t\tblock;\r\n\ttext-align:\t\t\tright;\r\n\tpadding:\t\t\t0;\r\n}\r\n#mainArea .popFilterOpt div.close a:link, #mainArea .popFilterOpt div.close a:visited\r\n{\r\n text-align: right;\r\n display: inline;\r\n text-decoration: none;\r\n background: none;\r\n padding: 0;\r\n}\r\n\r\n.popFilterOpt hr\r\n{\r\n   ");
Response.Write(FB_CSS_EDITBOX_NONE);
Response.Write("\r\n}\r\n\r\n#mainArea .popFilterOpt input, #mainArea .popFilterOpt button\r\n{\r\n\tmargin-left:4px;\r\n\tmargin-right:4px;\r\n}\r\n\r\n.fieldPalettePopup img {\r\n height: 10px;\r\n width: 10px;\r\n}\r\n\r\n#bugGrid span.x {\r\n display:none;\r\n}\r\n\r\n.smallLoadingNotice\r\n{\r\n font-size: 11px;\r\n}\r\n\r\n.expandSpacer\r\n{\r\n\tpadding-left:\t\t13px;\r\n}\r\n\r\n.expandIndent\r\n{\r\n\tmargin-left:\t\t20px;\r\n}\r\n\r\n.indentLinks a\r\n{\r\n\tpadding-left:\t\t4em;\r\n}\r\n\r\n.helperHeader\r\n{\r\n \tfont-family: \t\t");
Response.Write(FB_FONT_FAMILY_UI);
Response.Write(";\r\n\tfont-size:\t\t14px;\r\n\tfont-weight:\t\tbold;\r\n}\r\n\r\n.snippetName\r\n{\r\n\tfont-size:\t\t11px;\r\n \tfont-family: \t\t");
Response.Write(FB_FONT_FAMILY_UI);
Response.Write(";\r\n}\r\n\r\n.snippetText\r\n{\r\n\tfont-size:\t\t12px;\r\n \tfont-family: \t\t");
Response.Write(FB_FONT_FAMILY_UI);
Response.Write(";\r\n}\r\n\r\n.snippetComment\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_UI);
Response.Write(";\r\n\tfont-size:\t\t12px;\r\n\tfont-weight:\t\tbold;\r\n}\r\n\r\n#editSnippetHelper\r\n{\r\n\tbackground-color:\t");
Response.Write(FB_COLOR_FAVORITES);
Response.Write(";\r\n\t");
Response.Write(FB_CSS_FRAME_NONE);
Response.Write("\r\n\tpadding:\t\t0px 2px;\r\n\tfont-size:\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_UI);
Response.Write(";\r\n\tposition:\t\tabsolute;\r\n\toverflow:\t\thidden;\r\n}\r\n\r\n#idSnippetSelect\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_UI);
Response.Write(";\r\n\tfont-size:\t\t12px;\r\n}\r\n\r\n#idSnippetText\r\n{\r\n\toverflow:\t\tauto;\r\n}\r\n\r\n.fourBorders\r\n{\r\n\t");
Response.Write(FB_CSS_FRAME_NONE);
Response.Write("\r\n}\r\n\r\nh1.welcome\r\n{\r\n\tfont: bold 16px ");
Response.Write(FB_FONT_FAMILY_TEXTFIELD);
Response.Write(";\r\n}\r\n\r\nh1.wiki\r\n{\r\n\tfont-size:\t\t\t120%;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n\tmargin:\t\t\t\t0;\r\n\tpadding-left:\t\t7px;\r\n}\r\n\r\nh1.discuss\r\n{\r\n\tfont-size:\t\t\t120%;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n\tmargin-bottom:\t\t0px;\r\n\tpadding-left:\t\t7px;\r\n\tpadding-top:\t\t0;\r\n}\r\n\r\nh1.discuss a\r\n{\r\n\ttext-decoration: none;\r\n}\r\n\r\nh1.discuss a:hover, h1.discuss a:active, h1.discuss a:focus\r\n{\r\n\ttext-decoration: underline;\r\n}\r\n\r\np.discuss\r\n{\r\n\tfont-size:\t\t\t12px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tnormal;\r\n\tmargin-top:\t\t\t0px;\r\n\tpadding-left:\t\t7px;\r\n\tpadding-bottom:\t\t7px;\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n\tborder-bottom:\t\t1px solid ");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n\tmargin-bottom:\t\t10px;\r\n}\r\n\r\np.discuss a\r\n{\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_HEADLINE_COLOR);
Response.Write(";\r\n}\r\n\r\nh3.discuss, h3.discussSpam, h3.discussUndecided\r\n{\r\n\tfont-size:\t\t\t18px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tmargin:\t\t\t\t0px;\r\n\tpadding:\t\t\t0px 0px 1em 0px;\r\n\twidth:\t\t\t\t400px;\r\n}\r\n\r\n.discuss .rss { float: right; font-size: 11px; }\r\n\t.discuss .rss img { vertical-align: -4px; }\r\n\t.discuss .rss a span { text-decoration: underline; }\r\n\t\t.discuss .rss a:hover {text-decoration: none; }\r\n\r\nh3.discussSpam\r\n{\r\n\ttext-decoration:\tline-through;\r\n}\r\n\r\nh3.discussUndecided\r\n{\r\n\tcolor:\t#999999;\r\n}\r\n\r\ndiv.discussReview\r\n{\r\n\tborder:\t\t\t\t2px solid ");
Response.Write(FB_CSS_LINK_COLOR);
Response.Write(";\r\n\tpadding:\t\t\t8px;\r\n\twidth: 450px;\r\n\tmargin:\t\t8px; \r\n\tmargin-left:\t\t0px; \r\n}\r\n\r\ndiv.discussTopics\r\n{\r\n\tfont-family: ");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:   12px;\r\n\tfont-weight: normal;\r\n\tmargin-left: 7px; \r\n\tx-height:    1%;\r\n\tline-height: 1.5em;\r\n}\r\n\r\ndiv.discussTopics a\r\n{\r\n\ttext-decoration: none;\r\n}\r\n\r\ndiv.discussTopics a:hover, div.discussTopics a:active, div.discussTopics a:focus\r\n{\r\n\ttext-decoration: underline;\r\n}\r\n\r\ndiv.discussTopics a.discussSpam\r\n{\r\n\ttext-decoration: line-through;\r\n}\r\n\r\ndiv.discussTopics a.discussUndecided\r\n{\r\n\tcolor: #999999\r\n}\r\n\r\ndiv.discussTopics a.discussSpam:hover, div.discussTopics a.discussSpan:active, div.discussTopics a.discussSpan:focus\r\n{\r\n\ttext-decoration: line-through underline;\r\n}\r\n\r\ndiv.discussTopics a.starEmpty, div.discussTopics a.starFull { background-position: 0 -1px; }\r\n\tdiv.discussTopics a.starEmpty:hover { background-position: -15px -1px; }\r\ndiv.discussTopics a.starEmpty img, div.discussTopics a.starFull img { vertical-align: middle; }\r\n\r\n\r\ndiv.discussThread\r\n{\r\n\tfont-family:  ");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:    12px\r\n\tfont-weight:  normal;\r\n\tmargin-left:  7px; \r\n\tline-height: 1.5em;\r\n}\r\n\r\ntd.discussSideBar\r\n{\r\n}\r\n\r\n\r\ndiv.discussOtherTopics\r\n{\r\n\tfloat: right;\r\n\tpadding: 3px;\r\n\tmargin-top: -1em;\r\n\twidth: 7em;\r\n}\r\n\r\ndiv.discussOtherTopics a\r\n{\r\n\ttext-decoration: none;\r\n}\r\n\r\ndiv.discussBody, div.discussBodySpam, div.discussBodyUndecided\r\n{\r\n\twidth: 450px;\r\n\tpadding-top: 1em;\r\n}\r\n\r\ndiv.discussApprovalNotes\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tmargin-bottom:\t\t10px; \r\n\tmargin-left:\t\t7px; \r\n\tx-height:\t\t\t\t1%;\r\n}\r\n\r\ndiv.discussSign\r\n{\r\n\twidth: 450px;\r\n}\r\n\r\ndiv.discussBodySpam\r\n{\r\n\ttext-decoration: line-through;\r\n}\r\n\r\ndiv.discussBodyUndecided\r\n{\r\n\tcolor: #999999\r\n}\r\n\r\ndiv.discussSign\r\n{\r\n\tpadding-top: 1em;\r\n\ttext-align: right;\r\n\tfont-style: italic;\r\n}\r\n\r\ndiv.discussCommands\r\n{\r\n\tmargin:\t\t\t\t2em 0 0 0;\r\n}\r\n\r\n\r\ndiv.discussCommands a\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t11px;\r\n\tfont-weight:\t\tbold;\r\n\ttext-decoration:\tnone;\r\n\tpadding:\t\t\t2px 4px;\r\n\tmargin-top:\t\t\t0ex;\t\r\n\tmargin-bottom:\t\t0ex;\r\n\tmargin-right:\t\t1ex;\r\n\tmargin-left:\t\t0ex;\r\n}\r\n\r\n");
Response.Write("\r\ndiv.discussCommands a img\r\n{\r\n\tvertical-align: -2px; \r\n}\r\n\r\ndiv.discussAdmin\r\n{\r\n\twidth: 450px;\r\n\tfont-style: normal;\r\n\ttext-align: right;\r\n\tmargin: 0 0 0 0;\r\n}\r\n\r\n.helpbox\r\n{\r\n\tmargin-left:\t\t475px;\r\n\twidth:\t\t\t\t235px;\r\n\tbackground-color:\t");
Response.Write(FB_COLOR_FAVORITES);
Response.Write(";\r\n\tborder-right:\t\t1px solid #444444;\r\n\tborder-bottom:\t\t1px solid #444444;\r\n\tmargin-top:\t\t\t30px;\r\n\tfont-size:\t\t\t11px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tcolor:\t\t\t\t");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
// Browsers that understand the child selector also get a fixed 105px height with scrolling;
// Internet Explorer 6 ignores that rule and lets the box grow.
Response.Write(";\r\n\tpadding:\t\t\t5px;\r\n} * > .helpbox {\t\t\t\t\t/* for other browsers */\r\n\tmargin-left:\t\t475px;\r\n\toverflow:\t\t\tauto;\r\n\theight:\t\t\t\t105px;\r\n}\r\n\r\n.helpbox hr\r\n{\r\n\tmargin:\t\t\t\t2px;\r\n}\r\n\r\ndiv.discussSearch, div.wikiSearch\r\n{\r\n\tmargin-left:\t\t7px; \r\n\ttext-decoration:\tnone; \r\n\tbackground-color:\t");
Response.Write(FB_PANEL_HEADER_COLOR_PAGE_BG);
Response.Write("; \r\n\tcolor:\t\t\t\t");
Response.Write(FB_PANEL_HEADER_COLOR_LINK);
Response.Write("; \r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tfont-size:\t\t\t13px;\r\n\tpadding:\t\t\t3px 1px 5px 5px;\r\n\tborder-right:\t\t1px solid #0F5675;\r\n\tborder-bottom:\t\t1px solid #0F5675;\r\n\tfloat: right;\r\n}\r\n\r\ndiv.reportSelectArea\r\n{\r\n\tbackground-color:\t");
Response.Write(FB_CSS_TABLE_1_COLOR_ACTIVE_BG);
Response.Write("; \r\n\tpadding:\t\t\t10px;\r\n}\r\n\r\n.skinnyButton\t\t\t");
Response.Write("\r\n{\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_SERIF);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tfont-size:\t\t11px;\r\n\tpadding:\t\t\t2px 2px;\r\n\twidth:\t\t\t\t");
// Same unit rule as the dialog buttons: FB_CSS_BUTTON_WIDTH_SMALL is written bare and must include
// its unit.
Response.Write(FB_CSS_BUTTON_WIDTH_SMALL);
Response.Write(";\r\n\tmargin-left:\t\t4px; \r\n\t-moz-border-radius:\t3px;\r\n\t-webkit-border-radius: \t3px;\r\n}\r\n\r\n.skinnyOrangeButton\t\t\t");
Response.Write("\r\n{\r\n\tborder:1px solid;\r\n\tborder-color:#FC9 #630 #330 #F96;\r\n\tpadding:2px 0 1px 0;\r\n\tcolor:#FFF;\r\n\tbackground:#F60;\r\n\ttext-decoration:none;\r\n\tmargin:5px;\r\n\tfont-family:");
Response.Write(FB_FONT_FAMILY_BUTTON);
Response.Write(";\r\n\tfont-weight:bold;\r\n\tfont-size:14px;\r\n\tvertical-align:baseline;\r\n\twidth:");
Response.Write(FB_CSS_BUTTON_WIDTH);
Response.Write(";\r\n}\r\n\r\n");
Response.Write("\r\n\ttable.calendar{\r\n\t\tborder: 1px solid ");
Response.Write(textboxBorder);
Response.Write(";\r\n\t}\r\n\r\n\ttable.calendar, table.calendar tr{\r\n\t\tbackground-color: white;\r\n\t}\r\n\r\n\ttable.calendar tr{ \r\n\t\tpadding: 2px;\r\n\t}\r\n\r\n\ttable.calendar td, table.calendar th{\r\n\t\tfont-family: Tahoma;\r\n\t\tfont-size: 11px;\r\n\t}\r\n\r\n\ttable.calendar a{\r\n\t\tcolor: black;\r\n\t\ttext-decoration: none;\r\n\t\tdisplay:block;\r\n\t\twidth: 100%;\r\n\t}\r\n\r\n\ttable.calendar a:hover, table.calendar a:active, table.calendar a:focus {\r\n\t\ttext-decoration: underline;\r\n\t}\r\n\r\n\ttable.calendar tr.day td a:hover, table.calendar tr.day td a:active, table.calendar tr.day td a:focus {\r\n\t\tbackground-color: #def !important;\t\r\n\t}\r\n\r\n\ttable.calendar tr.monthname th, table.calendar tr.tips td{\r\n\t\tbackground-color: rgb(212,208,200);\r\n\t\ttext-align: center;\r\n\t}\r\n\r\n\ttable.calendar tr.tips td{\r\n\t\twidth:140px;\r\n\t}\r\n\r\n\ttable.calendar tr.day td, table.calendar tr.weekname th{\r\n\t\theight: 16px;\r\n\t\tpadding: 0px 2px 0px 0px;\r\n\t\ttext-align: center;\r\n\t}\r\n\r\n\ttable.calendar tr.weekname th{\r\n\t\tborder-bottom: 1px solid rgb(0,0,0);\r\n\t\twidth:20px;\r\n\t}\r\n\r\n");
// Another child-selector rule that Internet Explorer 6 skips, so only other browsers pull
// middleRight images down 2px. The noBorder rule then zeroes borders, padding and margin on
// tables, forms, buttons and images.
Response.Write("\r\n* > td.middleRight img { margin:0 0 -2px 0; }\r\n\r\ntable.noBorder, span.noBorder, form.noBorder, div.noBorder, button.noBorder, img.noBorder, table.noBorder tr, table.noBorder td, table.noBorder th\r\n{\r\n border-collapse: collapse;\r\n border: 0;\r\n padding: 0;\r\n margin:\t0;\r\n}\r\n\r\nform.noBorder, div.noBorder, button.noBorder, img.noBorder\r\n{\r\n display: inline;\r\n}\r\n\r\n.navbarButton\r\n{\r\n\tfont-weight:\t\tbold;\r\n\tfont-size:\t\t10px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tborder: 1px solid black;\r\n\tmargin: 1px;\r\n\tbackground-color: gray;\r\n\tcolor: white;\r\n\tpadding: 0px;\r\n}\r\n\r\n.hotkeyHelper\r\n{\r\n\tfont-weight:\t\tbold;\r\n\tfont-size:\t\t9px;\r\n\tfont-family:\t\t");
Response.Write(FB_FONT_FAMILY_PLAIN_BOLD);
Response.Write(";\r\n\tcolor: \t\t\tblack;\r\n\tbackground-color:\t");
Response.Write(FB_COLOR_FAVORITES);
Response.Write(";\r\n\tborder:\t\t1px solid;\r\n\tpadding: \t\t0.0em 0.1em 0.1em 0.2em;\r\n\tdisplay: \t\tblock;\r\n\tposition:\t\tabsolute;\r\n\ttext-align:\t\tcenter;\r\n\twidth:\t\t\t1em;\r\n\t-moz-border-radius:\t3px;\r\n\t-webkit-border-radius: \t3px;\r\n}\r\n\r\n.attachmentBlock\r\n{\r\n\tdisplay: block;\r\n\tmargin-top: 0.8em;\r\n}\r\n\r\n.attach input\r\n{\r\n\tmargin-top: 0.8em;\r\n}\r\n\r\n#mainArea .headerBar\r\n{\r\n\tfont: 12px ");
Response.Write(FB_FONT_FAMILY_UI);
Response.Write(";\r\n\tfont-weight:\t\tbold;\r\n\tcolor:\t\t\twhite;\r\n\tbackground-color:\tgray;\r\n}\r\n\r\n#mainArea .headerBar a\r\n{\r\n\tcolor:\t\t\twhite;\r\n\tbackground-color:\tgray;\r\n\ttext-decoration:\tnone;\r\n}\r\n\r\n#mainArea .headerBar a:hover, .headerBar a:active, .headerBar a:focus\t\t");
Response.Write("\r\n{\r\n\ttext-decoration:\tunderline; \r\n} \r\n\r\n.wysDropHover td { background-color: ");
// In the hover and depressed states, the icon cell's divider border has the same color as the cell
// background, so the divider disappears. In the normal state it shows as #DDD.
Response.Write(FB_HIGHLIGHT_COLOR);
Response.Write("; }\r\n\t.wysDropHover td.icon div { border-right: 1px solid ");
Response.Write(FB_HIGHLIGHT_COLOR);
Response.Write("; }\r\n\t.wysDropHover td.text { border-left: 1px solid #FFF; }\r\n\r\n.wysDropNormal td { background-color: transparent; }\r\n\t.wysDropNormal td.icon div { border-right: 1px solid #DDD; }\r\n\t.wysDropNormal td.text { border-left: 1px solid #FFF; }\r\n\r\n.wysDropDepressed td { background-color: ");
Response.Write(FB_CSS_TABLE_1_COLOR_BUTTON);
Response.Write("; }\r\n\t.wysDropDepressed td.icon div { border-right: 1px solid ");
Response.Write(FB_CSS_TABLE_1_COLOR_BUTTON);
Response.Write("; }\r\n\t.wysDropDepressed td.text { border-left: 1px solid #FFF; }\r\n\r\ntd.wysSymbol\r\n{\r\n\tbackground-color: #FFFFFF;\r\n\twidth: 35px;\r\n\theight: 27px;\r\n\ttext-align: center;\r\n\tvertical-align: middle;\r\n\tborder-left: 1px solid #F1E9D6;\r\n\tborder-top: 1px solid #F1E9D6;\r\n\tborder-bottom: 1px solid #7E8276;\r\n\tborder-right: 1px solid #7E8276;\r\n}\r\ntd.wysSymbol img {\r\n\twidth: 20px; /* Specify the width and height to satisfy PageSpeed. */\r\n\theight: 20px;\r\n}\r\n\r\nimg.dropicon\r\n{\r\n\tvertical-align: bottom;\r\n\tmargin-right: 2px;\t\r\n\twidth: 16px;\r\n\theight: 16px;\r\n}\r\n\r\nimg.favoritesIcon\r\n{\r\n\tmargin: 0px 1px -1px 0px;\r\n}\r\n\r\nbody .popupMenu a.indent, body .popupMenu a.indent:hover\r\n{\r\n\tpadding-left: 2em;\r\n}\r\n\r\ndiv.clear\r\n{\r\n\tclear: both;\r\n\toverflow: hidden;\r\n\theight:0;\r\n}\r\n\r\n");
Response.Write("\r\na:link, a.novisited:visited, #mainArea a.novisited:visited { color: ");
// The global link colors: unvisited links and a.novisited links, even when visited, use
// FB_CSS_TABLE_1_COLOR_COL. Other visited links use COLOR_COL_BG. The dotted underline hard-codes
// #0F5491, the current value of COLOR_COL, so changing the variable does not recolor it.
Response.Write(FB_CSS_TABLE_1_COLOR_COL);
Response.Write("; }\r\n\ta img { border: none; }\r\n\ta.dotted, a .dotted, a.novisited.dotted:visited, a.novisited:visited .dotted { border-bottom: 1px dotted #0F5491; text-decoration: none; }\r\na:visited { color: ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL_BG);
Response.Write("; }\r\n\ta.dotted:visited, a:visited .dotted { border-bottom: 1px dotted ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL_BG);
Response.Write("; text-decoration: none; }\r\n\r\n\r\n\r\n\r\n");
Response.Write("\r\n\r\n#navTop { float: right; padding: 4px 9px 4px 0px; font-family: ");
Response.Write(FB_FONT_FAMILY_SERIF);
Response.Write("; font-size: 11px; }\r\n\t#navTop a.navlink { text-decoration: none; border: none; color: #0F5491; }\r\n\t\t#navTop a.navlink:visited { color: #0F5491; }\r\n\t\t#navTop a .underline { border-bottom: 1px solid #0F5491; }\r\n\t\t#navTop a .dotted { border-bottom: 1px dotted #0F5491; }\r\n\t\t#navTop a img { margin-left: 1px; }\r\n\t\t#navTop a img.admin_exclam { vertical-align: bottom; }\r\n\t#username { font-weight: bold; margin-right: 2px; }\r\n\t#usertype { font-weight: normal; color: ");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
Response.Write("; }\r\n\r\n#appPlans\r\n{\r\n\twidth: 600px;\r\n}\r\n\r\ntd.appPlan\r\n{\r\n\twidth:175px;\r\n\ttext-align:center;\r\n\tborder: 2px solid transparent;\r\n    -moz-border-radius: 4px;\r\n    -webkit-border-radius: 3px;\r\n}\r\n\r\ntd.appPlan_Bundle\r\n{\r\n\tbackground-image: url(");
Response.Write(StaticContentUrl("images/save-40-percent.gif"));
Response.Write(");\r\n\tbackground-position: top right;\r\n\tbackground-repeat: no-repeat;\r\n}\r\n\r\ntd.appPlanJS, td.appPlanJS label\r\n{\r\n\tcursor: pointer;\r\n}\r\n\r\ntd.appPlanSeparator\r\n{\r\n\tpadding: 0 3px;\r\n\ttext-align: center;\r\n}\r\n\r\ntd.appPlanSpacer\r\n{\r\n\twidth:175px;\r\n}\r\n\r\ntd.appPlanSwitchSeparator\r\n{\r\n\twidth: 75px;\r\n}\r\n\r\ntd.appPlanPrice\r\n{\r\n\ttext-align: center;\r\n}\r\n\r\ntd.appPlanHover\r\n{\r\n\tborder: ");
// Plan cells default to a 2px transparent border. FB_GRID_ROW_BORDER is also 2px, so hover and
// selection color the border without changing the cell size.
Response.Write(FB_GRID_ROW_BORDER);
Response.Write(";\r\n}\r\n\r\ntd.appPlanSelected\r\n{\r\n\tborder: ");
Response.Write(FB_GRID_ROW_BORDER);
Response.Write(";\r\n\tbackground-color: ");
Response.Write(FB_GRID_ROW_COLOR_PAGE_BG);
Response.Write("\r\n}\r\n\r\n#idAccountPlanMore\r\n{\r\n\tmargin-top: 5px;\r\n\twidth: 400px;\r\n}\r\n\r\n#appTabs\r\n{\r\n    list-style: none;\r\n    margin-left: 155px;\r\n    position: absolute;\r\n    top: 2px;\r\n    background-color: #fff;\r\n}\r\n    #appTabs ul\r\n    {\r\n        list-style: none;\r\n        margin: 0;\r\n        padding-left: 0;\r\n    }\r\n\r\n    #appTabs li \r\n    {\r\n        font-size: 11px;\r\n        font-weight: normal;\r\n        font-family: Arial, Helvetica, Verdana, Sans-Serif;\r\n        float: left;\r\n        cursor: pointer;\r\n        margin-right: 2px;\r\n        padding-top: 1px;\r\n        border-top: 1px solid #eee;\r\n        border-left: 1px solid #eee;\r\n        border-right: 1px solid #eee;\r\n        border-bottom: none;\r\n        padding-bottom: 2px;\r\n    }\r\n        #appTabs li.selected a\r\n        {\r\n            color: #000;\r\n            font-weight: bold;\r\n            text-decoration: none;\r\n            cursor: auto;\r\n        }\r\n        #appTabs li.tabKiln.selected\r\n        {\r\n            background-color: #E0F1DF;\r\n            border-top: 1px solid #E0F1DF;\r\n            border-left: none;\r\n            broder-right: none;\r\n        }\r\n        #appTabs li.tabDrataRa.selected\r\n        {\r\n            background-color: #E0E9F1 !important;\r\n            border-top: 1px solid #E0E9F1 !important;\r\n            border-left: none !important;\r\n            broder-right: none !important;\r\n        }\r\n        #appTabs li.selected a:hover\r\n        {\r\n            text-decoration: none;\r\n        }\r\n    \r\n    #appTabs li a\r\n    {\r\n        color: #0F5491;\r\n        text-decoration: none;\r\n        display: block;\r\n        cursor: pointer;\r\n        padding: 1px 0 0;\r\n        text-align: center;\r\n        width: 100px;\r\n        letter-spacing: .6px;\r\n        position: relative;\r\n    }\r\n    #appTabs li a:hover\r\n    {\r\n        text-decoration: underline;\r\n    }\r\n\r\n#banner {\r\n\tclear: both;\r\n\tborder-top: ");
// #banner uses the panel-header palette, while .neutral#banner swaps in the grid-row border and
// fill. The nav hover colors just below follow the same split.
Response.Write(FB_PANEL_HEADER_BORDER);
Response.Write(";\r\n\tborder-bottom: ");
Response.Write(FB_PANEL_HEADER_BORDER);
Response.Write(";\r\n\tbackground-color: ");
Response.Write(FB_PANEL_HEADER_COLOR_PAGE_BG);
Response.Write(";\r\n}\r\n\r\n.neutral#banner {\r\n\tborder-top: ");
Response.Write(FB_GRID_ROW_BORDER);
Response.Write(";\r\n\tborder-bottom: ");
Response.Write(FB_GRID_ROW_BORDER);
Response.Write(";\r\n\tbackground-color: ");
Response.Write(FB_GRID_ROW_COLOR_PAGE_BG);
Response.Write(";\r\n}\r\n\r\ndiv.kilnInfo {\r\n\tbackground-color: rgb(224, 241, 223);\r\n\tborder: 2px solid rgb(183, 222, 181);\r\n\tpadding: 10px;\r\n}\r\n\r\n#containerLogo { float: left; position: relative; top: -11px; padding: 0 16px; }\r\n\t#containerLogo a { outline:none; }\r\n\r\n#mainnav { margin: 8px 0; }\r\n\t#mainnav a.navlink, .neutral a.navlink {  padding: 3px 4px; margin: 6px 8px 6px 0; color: #000000;\r\n\t                     font-family: ");
Response.Write(FB_FONT_FAMILY_SANSERIF);
Response.Write("; font-size: 13px; font-weight: bold; text-decoration: none; }\r\n\t\t#mainnav a.navlink:hover, #mainnav a.navlink:focus { background-color :");
// mainnav links hover in FB_PANEL_HEADER_COLOR, or FB_GRID_ROW_ALT_COLOR_PAGE_BG inside .neutral.
// Links in #containerTBRight of the banner hover in FB_GRID_ROW_BORDER_COLOR.
Response.Write(FB_PANEL_HEADER_COLOR);
Response.Write("; }\r\n\t\t.neutral #mainnav a.navlink:hover, .neutral #mainnav a.navlink:focus { background-color :");
Response.Write(FB_GRID_ROW_ALT_COLOR_PAGE_BG);
Response.Write("; }\r\n\t\t#banner #containerTBRight a.navlink:hover, #banner #containerTBRight a.navlink:focus { background-color :");
Response.Write(FB_GRID_ROW_BORDER_COLOR);
Response.Write("; }\r\n\t\t#mainnav a.menu { padding-right: 14px; background: transparent url(");
Response.Write(StaticContentUrl("images/nav_arrow_black_pad.gif"));
Response.Write(") no-repeat right 57%; }\r\n\t\t#containerTBRight a.applink { padding-bottom: 10px; } \r\n\t\t#containerTBRight #Menu_AppDrataRa { padding-left: 100px; background: transparent url(");
// Each app link leaves 100px or 70px of left padding where its no-repeat logo image sits at the
// top left.
Response.Write(StaticContentUrl("images/tbAppDrataRa.gif"));
Response.Write(") no-repeat top left; }\r\n\t\t#containerTBRight #Menu_AppKiln { padding-left: 70px; background: transparent url(");
Response.Write(StaticContentUrl("images/tbAppKiln.gif"));
Response.Write(") no-repeat top left; }\r\n\r\n");
// Lowercasing first makes the test ignore case. Only for en-us are the fixed right margins of the
// List, New, Reports and Discuss menu items written; other languages keep the shared 8px margin.
if (Strings.LCase(FB_LANGUAGE) == "en-us") {
Response.Write("\r\n\t");
Response.Write("\r\n\t#mainnav a#Menu_List { margin-right: 6px; }\r\n\t#mainnav a#Menu_New { margin-right: 6px; }\r\n\t#mainnav a#Menu_Reports { margin-right: 11px; }\r\n\t#mainnav a#Menu_Discuss { margin-right: 14px; }\r\n");
}
Response.Write("\r\n\r\n#containerTBRight { float: right; padding: 6px 9px; *padding: 4px 9px 10px 9px; margin-bottom: -25px; } ");
Response.Write("\r\n\t#idDropList_searchFor_oText { margin-right: 14px; border: 1px solid ");
Response.Write(FB_CSS_TABLE_1_COLOR_BUTTON);
// #searchFor is 210px wide with 4px side padding and a 1px left border (the right border is
// removed), 219px in all. The search button is absolutely placed with margin-left 215px, or 219px
// through the IE6 underscore property, so it sits at the input's right end.
Response.Write("; border-right: none; margin-top: 0px; *margin-top: -1px; _margin-top: 1px; _margin-left: 3px; _padding-left: 6px; }\r\n\t#searchFor {margin-right: 14px; width: 210px; height: 14px; padding: 3px 4px; vertical-align: middle;\r\n        \t                                  font-size: 12px; font-family: ");
Response.Write(FB_FONT_FAMILY_SERIF);
Response.Write(";\r\n\t                                          border: 1px solid ");
Response.Write(FB_CSS_TABLE_1_COLOR_BUTTON);
Response.Write("; border-right: none; }\r\n\t#btnNavbarSearch { background: ");
Response.Write(FB_CSS_TABLE_1_COLOR_BUTTON);
Response.Write(" url(");
Response.Write(StaticContentUrl("images/icon-search.gif"));
Response.Write(") no-repeat center center; \r\n\t                   border: 1px solid ");
Response.Write(FB_CSS_TABLE_1_COLOR_BUTTON);
Response.Write("; position:absolute; margin-left: 215px; _margin-left: 219px; _margin-top: 2px; height: 22px; width: 21px;\r\n\t                   vertical-align: middle; }\r\n\t\t#btnNavbarSearch:hover { background-color: ");
Response.Write(FB_PANEL_HEADER_COLOR);
Response.Write("; }\r\n\r\n#belowBanner { background: #E0E9F1 url(");
Response.Write(StaticContentUrl("images/belowBannerLeft.gif"));
Response.Write(") no-repeat 0 bottom; \r\n               float:right; padding: 2px 6px 0 9px; height: 17px; }\r\n\t#belowBanner a.navlink { color: #000000; padding: 1px 4px 2px; margin-left: 1px; \r\n\t                         font-family: ");
Response.Write(FB_FONT_FAMILY_SERIF);
Response.Write("; font-size: 11px; font-weight: bold; text-decoration: none; }\r\n\t\t#belowBanner a.navlink:hover, #belowBanner a.navlink:focus { background-color: ");
Response.Write(FB_HIGHLIGHT_COLOR);
Response.Write("; }\r\n\t\t#belowBanner a.menu { padding-right: 12px; background: transparent url(");
Response.Write(StaticContentUrl("images/nav_arrow_black_sm_pad.gif"));
Response.Write(") no-repeat right 6px; }\r\n\t\t#belowBanner span.star { padding-left: 17px; background: transparent url(");
Response.Write(StaticContentUrl("images/starFull.gif"));
Response.Write(") no-repeat left center; }\r\n\t\t#belowBanner a.navlink img.favoritesIcon { margin: 1px 3px -3px 0; }\r\n\r\n");
// The gradient header is written with vendor prefixes only, over a flat #F0EDE6 fill that browsers
// without them still show.
Response.Write("\r\n\r\n#listHeader { \r\n\tbackground-color: #F0EDE6;\r\n\tbackground-image: -moz-linear-gradient(center top, #F0EDE6, #EBE9E0);\r\n\tbackground-image: -webkit-gradient(linear, left top, left bottom, from(#F0EDE6), to(#EBE9E0));\r\n\tpadding: 4px 2px;\r\n\tmargin-bottom: 8px;\r\n\t\r\n\tborder-radius: 3px;\r\n\t-webkit-border-radius: 3px;\r\n\t-moz-border-radius: 3px;\r\n\r\n\tborder: 1px solid;\r\n\tborder-color: #DDD #DDD #AEAEAE;\r\n\tbox-shadow: 0px 1px 1px #CCC;\r\n\t-webkit-box-shadow: 0px 1px 1px #CCC;\r\n\t-moz-box-shadow: 0px 1px 1px #CCC;\r\n\t/* Show a simple border in IE instead */\r\n\t*border: 1px solid #CCC;\r\n\r\n}\r\n\t#listHeader .content { clear: both; }\r\n\t\t#listName, #listTitle { color: #000000; font-family: ");
Response.Write(FB_FONT_FAMILY_SANSERIF);
Response.Write("; vertical-align: top; }\r\n\t\t#listName { font-weight: bold; white-space: nowrap; padding: 2px 0 2px 3px; font-size: 12px; text-transform: uppercase; letter-spacing: 1px; margin-top: -10px; }\r\n\t\t#listTitle { width: 100%; padding: 2px 0 2px 5px; }\r\n\t\t\t#listName a, #listName a:link, #listName a:visited,\r\n\t\t\t#listTitle a, #listTitle a:link, #listTitle a:visited { font-weight: bold; color: #000000; text-decoration: none; border-bottom: 1px dotted #000; }\r\n\t\t\t#listTitle a  { font-weight: bold; color: #000000; text-decoration: none; border-bottom: 1px dotted #000; }\r\n\t\t\t#listHeader .listToolbar #idViewLink, #listHeader .listToolbar #mainColumnPopupLink { border-bottom: 1px dotted; }\r\n\r\n\t\t\t#listHeader .further a { border-bottom: 0px; }\r\n\r\n\t\t#listNav { visibility: hidden; padding: 0 7px; font-size: 11px; font-family: ");
Response.Write(FB_FONT_FAMILY_SERIF);
Response.Write("; white-space: nowrap; text-align: right; }\r\n\t\t\t#listNav #mainColumnPopupLink_span { visibility: hidden; } /* Hidden by Default per BUGZID:1926114 */\r\n\t\t\t#listNav a { text-decoration: none; }\r\n\t\t\t#listNav div.viewMoreOptions a { line-height: 18px; }\r\n\t\t\t\t#listNav a img { margin-left: 1px; }\r\n\t\t\t\t#idFilterLinkPopSaveCurrentAs img { vertical-align: middle; margin-right: 5px; }\r\n\t\t\t\t#idFilterOptToolbarActions img, #idFilterOptViews img { vertical-align: middle; margin-right: 5px; padding-bottom: 1px; } \r\n                                #idFilterOptInnerRefine .highlight { _position: relative; }\r\n\r\n\t#listHeader .corner { height: 2px; width: 2px; font-size: 1px; }\r\n\t#listHeader .top, #listHeader .bottom { height: 2px; font-size: 1px; }\r\n\r\n\t#listHeader .left { float: left; }\r\n\t\t#listHeader .top .left { background: ");
// The four corner pieces paint the toolbar color under a no-repeat corner image, so the 2px
// corners match the header fill around them.
Response.Write(FB_CSS_SMALL_PRINT_COLOR_PAGE_BG);
Response.Write(" url(");
Response.Write(StaticContentUrl("images/listHeaderTopLeft.gif"));
Response.Write(") no-repeat; }\r\n\t\t#listHeader .bottom .left { background: ");
Response.Write(FB_CSS_SMALL_PRINT_COLOR_PAGE_BG);
Response.Write(" url(");
Response.Write(StaticContentUrl("images/listHeaderBottomLeft.gif"));
Response.Write(") no-repeat; }\r\n\t#listHeader .right { float: right; }\r\n\t\t#listHeader .top .right { background: ");
Response.Write(FB_CSS_SMALL_PRINT_COLOR_PAGE_BG);
Response.Write(" url(");
Response.Write(StaticContentUrl("images/listHeaderTopRight.gif"));
Response.Write(") no-repeat; }\r\n\t\t#listHeader .bottom .right { background: ");
Response.Write(FB_CSS_SMALL_PRINT_COLOR_PAGE_BG);
Response.Write(" url(");
Response.Write(StaticContentUrl("images/listHeaderBottomRight.gif"));
Response.Write(") no-repeat; }\r\n\r\n#listHeader #listTitle span.further, \r\n#listHeader #listTitle span.further a {\r\n\tcolor: #888;\r\n\tfont-size:11px;\r\n\ttext-shadow: 1px 1px 0 #fff;\r\n}\r\n\r\n#listHeader #listTitle span.further a:hover {\r\n\tcolor: #000;\r\n}\r\n\r\n#listHeader #listTitle span.further img {\r\n\tposition: relative;\r\n\ttop: 1px;\r\n}\r\n\r\n#viewSelector {\r\n\tmin-width: 40px;\r\n\tpadding-left: 4px;\r\n\twhite-space: nowrap;\r\n}\r\n\r\n#viewSelector a {\r\n\ttext-decoration: none;\r\n\toutline: none;\r\n}\r\n\r\n#viewSelector img.viewIcon { \r\n\twidth: 24px;\r\n\theight: 24px;\r\n}\r\n\r\n#viewSelector img { \r\n\tvertical-align: middle\r\n}\r\n\r\n#viewSelector div.dropdownHolder {\r\n\theight: 32px;\r\n\tborder: 1px solid #CCC;\r\n\r\n\tborder-radius: 3px;\r\n\t-moz-border-radius: 3px;\r\n\t-webkit-border-radius: 3px;\r\n\r\n\tbox-shadow: 1px 1px 0 #fff;\r\n\t-moz-box-shadow: 1px 1px 0 #fff;\r\n\t-webkit-box-shadow: 1px 1px 0 #fff;\r\n\r\n}\r\n\r\n#listTitle div.title {\r\n\tfont-size: 14px;\r\n\tpadding-left: 5px;\r\n}\r\n\r\n#listTitle div.viewSettings {\r\n\tpadding: 3px 0 0 6px;\r\n\tfont-size: 11px;\r\n}\r\n#listTitle div.viewSettings .sortArrow {\r\n\theight: 12px;\r\n\twidth: 12px;\r\n\tposition: relative;\r\n\ttop: 2px;\r\n\tpadding: 0 3px 0 5px;\r\n}\r\n\r\ndiv.viewMoreOptions {\r\n\tmargin-top: 4px;\r\n\tmin-height: 16px;\r\n}\r\n\r\ndiv.viewMoreOptions a {\r\n\tcolor: ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL);
Response.Write("\r\n}\r\n\r\n.faded {\r\n\tcolor: #aaa;\r\n}\r\n\r\n#idFilterOptInnerViews span.editInstructions {\r\n\tmargin-left: 21px;\r\n\tmax-width: 300px;\r\n\tdisplay: inline-block;\r\n\tmargin-bottom: 8px;\r\n}\r\n\r\n#idFilterLinkPopViews {\r\n\tdisplay: inline-block;\r\n\theight: 24px;\r\n\tpadding: 4px;\r\n}\r\n\r\nspan.saveIcon img {\r\n\twidth: 10px;\r\n\theight: 10px;\r\n\t-ms-interpolation-mode: bicubic;\r\n}\r\n\r\n");
Response.Write("\r\n\r\n#tbFull {\r\n\tmin-width: 61em;\r\n}\r\n\r\na.tab:link, a.tab:visited, a.tabSelected:link, a.tabSelected:visited {\r\n\tpadding: 5px 10px 1px 10px;\r\n\tbackground: #DDDDDD none repeat scroll 0%;\r\n\ttext-decoration: none;\r\n\tmargin: 2px 0px 2px 0px;\r\n\tfont-size: 11px;\r\n\tfont-weight: bold;\r\n\tborder-left:\t\t1px solid ");
Response.Write(FB_CSS_RULER_DARK_COLOR);
Response.Write(";\r\n\tborder-top:\t\t1px solid ");
Response.Write(FB_CSS_RULER_DARK_COLOR);
Response.Write(";\r\n\tborder-right:\t\t2px solid #778899;\r\n}\r\n\r\na.tabSelected:link, a.tabSelected:visited {\r\n\tbackground: \t\t#FFFFFF;\r\n\tborder-bottom:\t\t1px solid #FFFFFF;\r\n}\r\n\r\n#graphArea {\r\n\tborder: 1px solid ");
Response.Write(FB_CSS_RULER_DARK_COLOR);
Response.Write(";\r\n\tmargin-top: 5px;\r\n\tmargin-bottom: 5px;\r\n}\r\n\r\n#graphPrintTip {\r\n\tbackground-color:\t");
Response.Write(FB_COLOR_FAVORITES);
// The print tip is hidden here. The print section at the end switches it to display: block, so it
// appears only in print output or when print rules are forced.
Response.Write(";\r\n\tborder:\t\t\t1px solid #444444;\r\n\tcolor:\t\t\tred;\r\n\tdisplay:\t\tnone;\r\n\tfont-style:\t\titalic;\r\n\tfont-weight:\t\tbold;\r\n\tmargin:\t\t\t4px;\r\n\tpadding:\t\t4px 10px;\r\n}\r\n\r\n#idGraphDescription { float: right; padding-left: 10px; }\r\n#idGraphError { text-align: center; margin: 10px; }\r\n#idGraphContainer { background: #FFFFFF; }\r\n#idEmbeddedGraph, #graph { overflow: hidden; display: block; }\r\n\r\n.graphSelect { margin-bottom: 5px; }\r\n\r\n.detailGraphLegend { margin-left: auto; margin-right: auto; font-size: 10px; }\r\n\t.detailGraphLegend td.borderCell { border: 1px solid ");
Response.Write(FB_CSS_RULER_DARK_COLOR);
Response.Write("; background-color: #FFFFFF;}\r\n\t.detailGraphLegend td.borderCell table { margin-left: auto; margin-right: auto; }\r\n\t.detailGraphLegendSquare { width: 10px; height: 10px; margin: 0 1px 0 5px }\r\n\r\n#mainArea td.grid-edit {\r\n\tcursor: pointer;\r\n}\r\n\r\n/* Reset the h2 specification */\r\n#chart h2\r\n{\r\n\tletter-spacing: inherit;\r\n\ttext-transform: inherit;\r\n}\r\n\r\n\r\n");
Response.Write("\r\n\r\n");
// The wiki revision box is fixed at exactly 700px by equal min-width and max-width and is centered
// with auto side margins.
Response.Write("\r\n\t#wikiRevisionContainer\r\n\t{\r\n\t\t-moz-box-shadow: 2px 4px 2px #999;\r\n\t\t-webkit-box-shadow: 2px 4px 2px #999;\r\n\t\tbox-shadow: 2px 4px 2px #999;\r\n\t\tmin-width:700px;\r\n\t\tmax-width:700px;\r\n\t\tmargin: 20px auto;\r\n\t\tpadding:5px;\r\n\t\tbackground-color:#E0E9F1;\r\n\t\tborder:solid 2px #B1C9DD;\r\n\t}\r\n\r\n\ta.wikiRevisionConfirmDialogOption\r\n\t{\r\n\t\tfont-size: large;\r\n\t}\r\n\r\n\t.wikiRevisionBanner\r\n\t{\r\n\t\ttext-align:left;\r\n\t\tmargin: 5px auto 5px auto;\r\n\t}\r\n\r\n\t.wikiRevisionBannerLeft\r\n\t{\r\n\t\tdisplay: inline;\r\n\t}\r\n\r\n\t.wikiRevisionBannerRight\r\n\t{\r\n\t\tfloat:Right;\r\n\t}\r\n\r\n\t.wikiRevisionBannerTitle\r\n\t{\r\n\t\tvertical-align: bottom;\r\n\t}\r\n\r\n\t.wikiRevisionBannerNumber\r\n\t{\r\n\t\tfont-weight:bold;\r\n\t\tvertical-align: bottom;\r\n\t}\r\n\r\n\t.wikiRevisionBannerMetaData\r\n\t{\r\n\r\n\t}\r\n\r\n\t.wikiRevisionBannerDate\r\n\t{\r\n\t\tcolor: #999;\r\n\t}\r\n\r\n\t.wikiRevisionBannerItem\r\n\t{\r\n\t\tdisplay:inline;\r\n\t\tmargin: 0px 20px 0px 20px;\r\n\t}\r\n\r\n\t.wikiRevisionArrows\r\n\t{\r\n\t\twidth:50px;\r\n\t}\r\n\r\n\t.wikiRevisionBannerLink:link,.wikiRevisionBannerLink:active,.wikiRevisionBannerLink:visited,.wikiRevisionBannerLink:hover\r\n\t{\r\n\t\ttext-decoration: none;\r\n\t\tcolor: #0F5491;\r\n\t}\r\n\r\n\t.wikiRevisionBannerNextLink\r\n\t{\r\n\t}\r\n\r\n\t.wikiRevisionBannerPrevLink\r\n\t{\r\n\t}\r\n\r\n\t.wikiRevisionBannerLinkText:hover\r\n\t{\r\n\t\ttext-decoration:underline;\r\n\t}\r\n\r\n\timg.wikiRevisionBannerLink\r\n\t{\r\n\t\tvertical-align: text-bottom;\r\n\t}\r\n\r\n\t.wikiRevisionBannerDisabledLink\r\n\t{\r\n\t\tcolor: #777;\r\n\t\tcursor: Default;\r\n\t}\r\n\r\n\t.wikiRevisionBannerDisabledLink:hover\r\n\t{\r\n\t\tcolor: #777;\r\n\t\tcursor: Default;\r\n\t}\r\n\t\r\n#mainArea .popFilterOpt\r\n{\r\n\t/* Have to make our menus appear above any of the chart layers */\r\n\t/* Currently the highest layer in highcharts (excluding toolbars) is 10; */\r\n\tz-index: 11\r\n}\r\n\r\n");
Response.Write("\r\n\r\n.mini-table { padding-right: 10px; width:250px; }\r\n.mini-table table { table-layout: fixed; }\r\n.mini-table table { width: 100%; }\r\n.mini-table tr img { vertical-align: bottom; }\r\n.mini-table-instructions { color: ");
Response.Write(FB_CSS_TABLE_1_COLOR_BG);
Response.Write("; font-size: 11px; margin-top: 1em; }\r\n\r\n.minitable-workingschedule .mini-table-cell-1 { width: 120px; }\r\n\r\n.mini-table-container {\t\r\n\theight:275px;\r\n\tpadding: 0.5em;\r\n\tborder: 1px rgb(160, 160, 160) dashed;\r\n\tfont-size:11px;\r\n}\r\n\r\n.mini-table td {\r\n\tfont-size:11px;\r\n\ttext-overflow:ellipsis;\r\n        overflow:hidden;\r\n        white-space:nowrap;\r\n}\r\n\r\n.accordionContainer { width: 600px; }\r\n.accordionContainer h3 { color: black; font-size: 14px; font-weight: bold; padding: 6px; margin-top: 1em; margin-bottom: 0; background-color: ");
Response.Write(FB_CSS_TABLE_1_COLOR_ACTIVE_BG);
Response.Write("; }\r\n.accordionContainer h3 .expandIcon img { padding-bottom: 3px; }\r\n.accordionContainer h3 img { margin-right: 0.5ex; vertical-align: bottom; }\r\n.accordionContainer h3 .accordionIcon img { vertical-align: middle; }\r\n.accordionContainer h4 { font-size: 13px; font-weight: normal; margin-bottom: 5px; margin-top: 0; }\r\n.accordionContainer .accordionBody { margin: 0; padding: 1em 40px; }\r\n.accordionContainer table { width: 100%; }\t\r\n.accordionContainer table th { white-space: nowrap; }\r\n\r\na.accordion { outline: none; text-decoration: none; }\r\n\r\n.cloneUserFixedWidthColumn { width: 200px; }\r\n\r\ndiv.containerAppSectionLink { border: 1px solid ");
// App section tabs share FB_GRID_ROW_ALT_COLOR_PAGE_BG for their dividers and the body border, and
// the selected link's white background runs into the white body below it.
Response.Write(FB_GRID_ROW_ALT_COLOR_PAGE_BG);
Response.Write("; border-bottom: 0px; background: ");
Response.Write(toolbarBackground);
Response.Write("; padding: 5px 0 7px; }\r\na.appSectionLink, a.appSectionLink:visited { border-right: 1px solid ");
Response.Write(FB_GRID_ROW_ALT_COLOR_PAGE_BG);
Response.Write("; color: ");
Response.Write(FB_CSS_TABLE_1_COLOR_COL);
Response.Write("; margin: 0; padding: 5px 15px 7px; outline: none; text-decoration: none; font-weight: bold; }\r\na.appSectionLinkSelected, a.appSectionLinkSelected:visited { background-color: #fff; color: #000; cursor: default; text-decoration: none; }\r\ndiv.appSectionBody { padding: 10px 15px 15px; border-width: 0 1px 1px 1px; border-style: solid; border-color: ");
Response.Write(FB_GRID_ROW_ALT_COLOR_PAGE_BG);
Response.Write(" }\r\n");
Response.Write("\r\n\r\n");
// Without fForceMediaPrint, the rules that follow are scoped to printing; with it they are written
// bare, so they apply wherever this stylesheet applies. The same flag is tested again after the
// rules to write the closing brace, and the two tests must stay identical or the brace is left
// unbalanced.
if (!BoolRequest("fForceMediaPrint")) {
Response.Write("\r\n@media print {\r\n");
}
// The print rules make clipped containers and event bodies visible, hide navigation, the sidebar,
// stars and action controls, drop the bug-view border, and show #graphPrintTip.
Response.Write("\r\n\r\n\thtml>/**/body\r\n\t{\r\n\t\t/* Make sure we don't clip the body when printing in FF */\r\n\t\toverflow: visible;\r\n\t}\r\n\r\n\t#bugviewContainer, #bugviewContainer .bugevents div.bugevent\r\n\t{\r\n\t\t/* Make sure we don't clip bugevents when printing in FF */\r\n\t\toverflow: visible;\r\n\t\tborder: 0;\r\n\t}\r\n\r\n\tdiv.bugShadowBottom\r\n\t{\r\n\t\tmargin: 0;\r\n\t\tposition: auto;\r\n\t\tleft: 0;\r\n\t\twidth: 65em;\r\n\t}\r\n\r\n\t#bugviewContainer .bugevents\r\n\t{\r\n\t\t_width: 40em;\r\n\t}\r\n\r\n\t#fbsidebar, .doNotPrint, .navBar1, .navBar2, .navBar3, .messageBar, .actionButton, .actionButtonDisabled, .nextPrev,\r\n\t#tbFull, div.articleBar, div.buttons .actionButton2, div.discussSearch, div.wikiSearch, .starFull, .starEmpty, .discussSideBar,\r\n\t#containerSubscribe, #idEditReleaseNotes, div.rss, #listNav, .viewToolbar\r\n\t{\r\n\t  display: none;\r\n\t}\r\n\t#mainArea td\r\n\t{\r\n\t  width: 0px;\r\n\t}\r\n\t#mainArea\r\n\t{\r\n\t  margin: 0;\r\n\t}\r\n\r\n\t#mainArea td#listTitle { width: auto; }\r\n\r\n\t.attachmentDeleteIcon\r\n\t{\r\n\t\tdisplay: none;\r\n\t}\r\n\r\n\t.bugEditTable\r\n\t{\r\n\t\twidth:\t100%;\r\n\t}\r\n\r\n\t#graphPrintTip {\r\n\t\tdisplay: block;\t\r\n\t}\t\r\n\r\n\t/* Undo horizontal scrolling for wide bugevent text */\r\n    #bugviewContainer .bugevents .bugevent .body, \r\n\t#bugviewContainer .bugevents .bugevent .body .email .emailBody\r\n\t{ \r\n\t\toverflow: visible;\r\n\t}\r\n\r\n\r\n");
// Closes the @media print block opened above, under the same condition.
if (!BoolRequest("fForceMediaPrint")) {
Response.Write("\r\n}\r\n");
}
Response.Write("\r\n\r\n");
        }
    }
}
