/*
 * Drives the viewer's two sliding overlay panels and a tree-style detail browser for teeth and
 * tooth groups. ChangeBottomHUDType only records a wanted bottom panel type. Update then slides
 * the current panel away, rebuilds it through AddNavHud, AddWideHud or AddTextHud, and slides it
 * back. The top panel holds ten list buttons whose contents FillDetails derives from treeLevel,
 * grpSelected, inParent and the selected tooth, storing each slot's meaning in detIdxs for
 * TreeButtonPress and DetailSelected to act on. Picking a leaf detail reads the dental terms sheet
 * to force a camera view, solid mode and arrow markers, then fills the text panel. Update must run
 * every frame: it polls buttons first, then starts or advances both slides and ticks the explode
 * slider.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Priralin;

public class HUD
{
    /// <summary>
    /// Rest offset, written as the y part of the offset string with the %sw suffix, for the text
    /// and wide bottom panels; Update also uses it as the slide base for any bottom type other than
    /// BOTTOM_HUD_NAV.
    /// </summary>
    public const float BOTTOM_SLIDE_DIST_TXT = 24.0f;
    /// <summary>
    /// Rest offset of the direction-button panel; AddNavHud writes it and Update slides from it
    /// while bottomHudType is BOTTOM_HUD_NAV.
    /// </summary>
    public const float BOTTOM_SLIDE_DIST_NAV = 29.0f;
    /// <summary>
    /// Seconds per bottom slide; SlideOnNav, SlideOffNav and Update load it into bottomSlideTime to
    /// start a slide.
    /// </summary>
    public const float BOTTOM_SLIDE_LENGTH = 0.4f;
    /// <summary>
    /// Extra travel past the rest offset while the bottom panel is pushed away to change type, so a
    /// nav panel moves from 29 to 39 and later back to 29.
    /// </summary>
    public const float BOTTOM_SLIDE_DIST_OFF = 10.0f;

    /// <summary>
    /// Travel of a normal top slide: the offset runs from 0 to 85 on SlideOnDet and from 85 to 0 on
    /// SlideOffDet.
    /// </summary>
    public const float TOP_SLIDE_DIST = 85.0f;
    /// <summary>
    /// Seconds per top slide, loaded into topSlideTime by SlideOnDet, SlideOffDet and the map
    /// handling in Update.
    /// </summary>
    public const float TOP_SLIDE_LENGTH = 0.5f;
    /// <summary>
    /// Used instead of TOP_SLIDE_DIST while slideAwayDet is set, so the top panel moves from 0 to
    /// -16 when the map opens and from -16 back to 0 after it closes.
    /// </summary>
    public const float TOP_SLIDE_DIST_OFF = -16.0f;

    /// <summary>
    /// Count of list buttons in the top panel and the size of listButtons and detIdxs; indices
    /// below it get a second leading zero when arrow names are matched.
    /// </summary>
    public const int MAX_DETAILS = 10;
    /// <summary>
    /// FillDetails scans Info_ sheets 0 to 99, and indices below this value get the first leading
    /// zero in arrow-name matching.
    /// </summary>
    public const int MAX_SHEET_DETAILS = 100; //max of the info sheet data
    
    /// <summary>
    /// Bottom panel type codes compared against bottomHudType and requestBottomHud; Update builds
    /// the wide or text panel for those codes and the nav panel for any other value.
    /// </summary>
    public static int BOTTOM_HUD_NONE = 1;
    public static int BOTTOM_HUD_NAV = 1;
    public static int BOTTOM_HUD_WIDE = 2;
    public static int BOTTOM_HUD_TEXT = 3;

    /// <summary>
    /// Root of the bottom panel, replaced by each Add*Hud call and nulled by RemoveBottomHUD;
    /// Update writes its offset on every frame of a bottom slide.
    /// </summary>
    public Priralin.UIControl bottomHudRoot;
    /// <summary>
    /// Root of the top panel, created once by AddControls and moved by the top slide in Update.
    /// </summary>
    public Priralin.UIControl topHudRoot;
    public Priralin.UIControl_Button frontButton;
    public Priralin.UIControl_Button backButton;
    public Priralin.UIControl_Button leftButton;
    public Priralin.UIControl_Button rightButton;
    public Priralin.UIControl_Button topButton;
    public Priralin.UIControl_Button mapButton;
    public Priralin.UIControl_Label mainTitle;
   
    /// <summary>
    /// Filled by AddControls from controls named list0 to list9; FillDetails writes their captions
    /// and CheckButtonPresses polls them.
    /// </summary>
    public Priralin.UIControl_Button [] listButtons = new Priralin.UIControl_Button[MAX_DETAILS];
    
    public Priralin.UIControl_Button solidButton;
    public Priralin.UIControl_Button navButton;
    public Priralin.UIControl_Button detButton;
    public Priralin.UIControl_Button detBackButton;
    public Priralin.UIControl_Button detHomeButton;
    public Priralin.UIControl_Button detHelpButton;
    
    /// <summary>
    /// Text lines of the text panel; FillText looks them up again on every call from controls
    /// dettext_1 to dettext_4.
    /// </summary>
    public Priralin.UIControl_Label[] labels = new Priralin.UIControl_Label[4];

    /// <summary>
    /// Seconds elapsed in the running bottom slide, clamped to bottomSlideTime on the last frame.
    /// </summary>
    public float bottomSlideCurrentTime = 0.0f;
    /// <summary>
    /// Length of the running bottom slide, or negative when none runs; CheckButtonPresses ignores
    /// the bottom buttons until it is negative again.
    /// </summary>
    public float bottomSlideTime        = -1.0f;

    /// <summary>
    /// Seconds elapsed in the running top slide.
    /// </summary>
    public float topSlideCurrentTime    = 0.0f;
    /// <summary>
    /// Length of the running top slide, or negative when idle; the top buttons are only polled
    /// while it is negative.
    /// </summary>
    public float topSlideTime           = -1.0f;

    /// <summary>
    /// Target side of a bottom slide: in a normal slide true ends at the rest offset and false at
    /// offset 0; in an away slide true ends at the pushed-away offset and false at the rest offset.
    /// </summary>
    public bool  navOff                 = true;
    /// <summary>
    /// Target side of a top slide: true ends at offset 0, false at TOP_SLIDE_DIST, or at
    /// TOP_SLIDE_DIST_OFF while slideAwayDet is set.
    /// </summary>
    public bool  detOff                 = true;
    /// <summary>
    /// Set while the bottom panel is pushed past its rest offset to swap type; cleared when the
    /// return leg of that slide ends.
    /// </summary>
    public bool  slideAwayNav           = false;
    /// <summary>
    /// Set while the map has pushed the top panel away; cleared when a top slide ends with detOff
    /// true.
    /// </summary>
    public bool  slideAwayDet           = false;

    /// <summary>
    /// bottomHudType is the panel type currently built and requestBottomHud the wanted one;
    /// whenever they differ, Update starts a swap.
    /// </summary>
    public int bottomHudType            = BOTTOM_HUD_NAV;
    public int requestBottomHud         = BOTTOM_HUD_NAV;


    /// <summary>
    /// Arrow markers for the detail shown; created in DetailSelected, rebuilt in place by
    /// RefreshArrows and released by DestroyArrows.
    /// </summary>
    public RenderObject_Arrow[] arrows;

    /// <summary>
    /// Per-slot action codes: -10 is an upgrade line; -1 marks a blank slot or the tooth overview
    /// entry, and -2 the root overview, so DetailSelected treats blank slots like the overview;
    /// other values are an Info_ sheet index at info levels or a tooth index in the tooth list.
    /// </summary>
    public int[] detIdxs = new int[MAX_DETAILS];
    
    //detail view
    //negative numbers for user mapped details
    //positive numbers for spreadsheet details
    public int detailView = -1; 

    /// <summary>
    /// Direction button captions; they start as the complete dentition set from SetLabelsForGroup
    /// and reach the buttons through UpdateDirectionLabels.
    /// </summary>
    public string frontLabel = "LOWER";
    public string backLabel  = "UPPER";
    public string leftLabel  = "RIGHT";
    public string rightLabel = "LEFT";
    public string topLabel   = "OCCLUSAL";

    /// <summary>
    /// Explode slider placed with the nav panel; AddNavHud adds its controls, Update moves and
    /// ticks it, and DetailSelected sets forcePos.
    /// </summary>
    public ExplodeSlider slider = new ExplodeSlider();

    /// <summary>
    /// Model axes the direction buttons turn into camera rotations; UpdateDirectionsForGroup resets
    /// them to these values and UpdateDirectionsForTooth takes them from the tooth.
    /// </summary>
    public Vector3 upDirection = new Vector3(0f, 1.0f, 0.0f);
    public Vector3 sideDirection = new Vector3(0f, 0.0f, -1.0f);
    public Vector3 frontDirection = new Vector3(1.0f, 0.0f, 0.0f);
    /// <summary>
    /// Zoom passed with direction views: 6 for the complete dentition, 4.5 for other groups and 3
    /// for a single tooth.
    /// </summary>
    public float directionZoom = 6.0f;
        
    /// <summary>
    /// Info_ sheet whose children FillDetails lists at info level, or -1 for the top-level entries
    /// plus the two fixed overview entries.
    /// </summary>
    public int inParent = -1;

    //TREE LEVELS
    public const int TREE_LEVEL_AREA          = 0; //the first level is list of area, global, complete dentition
    /// <summary>
    /// Levels run 0 to 3 and DetBackPressed steps down through them; treeLevel -1 means no level
    /// has been picked yet.
    /// </summary>
    public const int TREE_LEVEL_TOOTHLIST     = 1; //after thats done then go to list of teeth in area
    public const int TREE_LEVEL_INFO_TOP      = 2; //top level details of a tooth
    public const int TREE_LEVEL_INFO_DETAILS  = 3; //then the details
   
    /// <summary>
    /// -1 until SlideOnDet picks a level from the current selection; ClearTree resets it to -1.
    /// </summary>
    public int treeLevel = -1;
    /// <summary>
    /// Group chosen at area level, read by the tooth list and by DetBackPressed; -1 makes Back skip
    /// the tooth list.
    /// </summary>
    public int grpSelected = -1;
    
    /// <summary>
    /// Can be called when no panel is built, because the root is null-checked; the slider controls
    /// are removed in either case, and the type becomes BOTTOM_HUD_NONE.
    /// </summary>
    public void RemoveBottomHUD()
    {
        if(bottomHudRoot != null) {
            game.The.ui.Remove(bottomHudRoot);        
            bottomHudRoot = null;
            frontButton  = null;
            backButton   = null;
            leftButton   = null;
            rightButton  = null;
            topButton    = null;
            navButton    = null;
        }
        slider.RemoveControls();
        bottomHudType = BOTTOM_HUD_NONE;
    }    

    /// <summary>
    /// Removes the top panel and drops the references FillDetails and CheckButtonPresses use;
    /// detBackButton, detHomeButton, detHelpButton and mainTitle keep theirs.
    /// </summary>
    public void RemoveTopHUD()
    {
        if(topHudRoot != null) {
            game.The.ui.Remove(topHudRoot);        
            topHudRoot = null;
            detButton  = null;
            mapButton    = null;
            solidButton  = null;
            for(int i = 0 ; i < MAX_DETAILS; i++) {
                listButtons[i] = null;
            }
        }
    }    

    /// <summary>
    /// Builds the wide bottom panel at the text rest offset; it looks up no buttons, so navButton
    /// stays null after RemoveBottomHUD and the navButton toggle cannot fire while it is up.
    /// </summary>
    public void AddWideHud()
    {
        RemoveBottomHUD();
        bottomHudRoot = Priralin.UISystem.CreateControl<Priralin.UIControl>("bottomWideHUD");
        bottomHudRoot.MakeInfoUnique();      
        // Places the panel at its rest offset; the string reads 0%,24%sw.
        bottomHudRoot.info.offset = "0%," + BOTTOM_SLIDE_DIST_TXT + "%sw";
        game.The.ui.Add(bottomHudRoot);
        bottomHudType = BOTTOM_HUD_WIDE;
    }

    /// <summary>
    /// Fills the text panel's title, shown on navButton, and four lines from a spreadsheet chosen
    /// by the sign of detailView; the text panel must be built, since navButton and the dettext
    /// labels come from it.
    /// </summary>
    public void FillText()
    {
        if(detailView < 0) {
            //Spreadsheet info, detailView is entry of sheet in negative
           
            Priralin.Spreadsheet toothInfo = ToothData.The().toothInfoSheet;
            // Teeth at or beyond NUM_SHEET_TEETH share pages with the tooth NUM_SHEET_TEETH lower;
            // only one subtraction is done.
            int toothIdx = game.selectedTooth;
            if(toothIdx >= ToothData.NUM_SHEET_TEETH) {
                toothIdx -= ToothData.NUM_SHEET_TEETH;
            }
            string toothPage = "Tooth_" + toothIdx;

            // detailView -1 gives Page_1 and -2 gives Page_2, the overview entries FillDetails
            // puts in slots 0 and 1.
            int idx = -detailView;
            string infoPage = "Page_" + idx;

            // Keys are the page name plus _Title, and _Line_1 to _Line_4, e.g. Page_1_Title and
            // Page_1_Line_3, with string.Empty passed as the fallback.
            navButton.SetTextInChildLabels(toothInfo.GetString(toothPage, infoPage + "_Title", string.Empty));
            for(int i = 0 ; i < 4; i++) {
                string labelName = "dettext_" + (i+1);
                labels[i] = game.The.ui.FindControl<Priralin.UIControl_Label>(labelName, true); 
                string lineName =  infoPage + "_Line_" + (i+1);
                string labelTxt = toothInfo.GetString(toothPage, lineName, string.Empty);
                labels[i].text = labelTxt;
            }
        }
        else {
            //Init dental terms sheet
            Priralin.Spreadsheet dentalTerms = ToothData.The().dentalTermsSheet;

            // For detailView 12 this reads sheet Info_12, cells Title and Line_1 to Line_4.
            string infoSheet = "Info_" + detailView;
            string title  = dentalTerms.GetString(infoSheet, "Title", string.Empty);
            navButton.SetTextInChildLabels(title);

            for(int i = 0 ; i < 4; i++) {
                string labelName = "dettext_" + (i+1);
                labels[i] = game.The.ui.FindControl<Priralin.UIControl_Label>(labelName, true); 
                string lineName  = "Line_" + (i+1);
                string labelTxt = dentalTerms.GetString(infoSheet, lineName, string.Empty);
                labels[i].text = labelTxt;
            }
        }
    }

    /// <summary>
    /// Builds the text panel at the text rest offset, takes navButton from it and fills it at once.
    /// </summary>
    public void AddTextHud()
    {
        RemoveBottomHUD();
        bottomHudRoot = Priralin.UISystem.CreateControl<Priralin.UIControl>("bottomTextHUD");
        bottomHudRoot.MakeInfoUnique();      
        bottomHudRoot.info.offset = "0%," + BOTTOM_SLIDE_DIST_TXT + "%sw";
        game.The.ui.Add(bottomHudRoot);
        navButton  = game.The.ui.FindControl<Priralin.UIControl_Button>("navButton", true);        
        bottomHudType = BOTTOM_HUD_TEXT;
        // The next CheckButtonPresses with no bottom slide running sees navOff and this flag and
        // slides the new panel on.
        forceNavSlideOn = true;
        
        FillText();
    }

    /// <summary>
    /// Only records the wanted type; Update performs the slide-away, rebuild and slide-back over
    /// the following frames, so the panel does not change at once.
    /// </summary>
    public void ChangeBottomHUDType(int type)
    {
        requestBottomHud = type;
    }

    /// <summary>
    /// Builds the direction-button panel, places the explode slider under it and captions the
    /// buttons from the stored labels.
    /// </summary>
    public void AddNavHud()
    {
        RemoveBottomHUD();
        bottomHudRoot = Priralin.UISystem.CreateControl<Priralin.UIControl>("bottomHUD");
        bottomHudRoot.MakeInfoUnique();
        bottomHudRoot.info.offset = "0%," + BOTTOM_SLIDE_DIST_NAV + "%sw";
        game.The.ui.Add(bottomHudRoot);
        frontButton  = game.The.ui.FindControl<Priralin.UIControl_Button>("frontButton", true);
        backButton   = game.The.ui.FindControl<Priralin.UIControl_Button>("backButton", true);
        leftButton   = game.The.ui.FindControl<Priralin.UIControl_Button>("leftButton", true);
        rightButton  = game.The.ui.FindControl<Priralin.UIControl_Button>("rightButton", true);
        topButton    = game.The.ui.FindControl<Priralin.UIControl_Button>("topButton", true);
        navButton    = game.The.ui.FindControl<Priralin.UIControl_Button>("navButton", true);        
        bottomHudType = BOTTOM_HUD_NAV;

        //set up position and then add slider
        float offset = -0.225f * Screen.width / Screen.height;
        // The offset is -0.225 scaled by the aspect ratio; 16:9 gives -0.4 and a slider y of 1.4.
        // Update's formula gives the same value at offset 29, since 0.065 - 0.01 * 29 = -0.225.
        slider.position = new Vector2(0.0f, 1.0f - offset);
        // Starts the slider at the current explode level before its controls are created.
        slider.lastPerc = game.explodeLevel;
        slider.AddControls();

        // The buttons were just recreated, so the stored captions are applied again.
        UpdateDirectionLabels();
    }

    /// <summary>
    /// Does nothing until AddControls has found mainTitle.
    /// </summary>
    public void SetTitle(string title)
    {
        if(mainTitle != null) {
            mainTitle.text = title;
        }
    }

    /// <summary>
    /// Builds both panels, the nav bottom panel first, then the top panel, and caches its buttons,
    /// the title and the ten list buttons by control name.
    /// </summary>
    public void AddControls()
    {
        AddNavHud();        

        topHudRoot = Priralin.UISystem.CreateControl<Priralin.UIControl>("topHUD");
        game.The.ui.Add(topHudRoot);
        detButton   = game.The.ui.FindControl<Priralin.UIControl_Button>("detButton", true);
        mapButton   = game.The.ui.FindControl<Priralin.UIControl_Button>("mapButton", true);
        solidButton  = game.The.ui.FindControl<Priralin.UIControl_Button>("solidButton", true);
        detBackButton = game.The.ui.FindControl<Priralin.UIControl_Button>("detBackButton", true);
        detHomeButton = game.The.ui.FindControl<Priralin.UIControl_Button>("detHomeButton", true);
        detHelpButton = game.The.ui.FindControl<Priralin.UIControl_Button>("detHelpButton", true);
        mainTitle    = game.The.ui.FindControl<Priralin.UIControl_Label>("mainTitle", true);

        // Expects controls list0 to list9; FillDetails writes to them without null checks at area
        // and tooth-list levels.
        for(int i = 0 ; i < MAX_DETAILS; i++) {
            string name = "list" + i;
            listButtons[i] = game.The.ui.FindControl<Priralin.UIControl_Button>(name, true);
        }
    }

    /// <summary>
    /// Removes the bottom panel and then the top panel; AddControls rebuilds both.
    /// </summary>
    public void RemoveControls()
    {
        RemoveBottomHUD();
        RemoveTopHUD();
    }

    /// <summary>
    /// Rebuilds each arrow's render object but keeps its transform: position and rotation are read
    /// before StopRendering and written back after StartRendering.
    /// </summary>
    public void RefreshArrows()
    {       
        if(arrows != null) {
            for(int i = 0; i < arrows.Length; i++) {

                //for some reason I need to do the stop/start cycle
                //in order to force an KMesh to be constructed
                Vector3 pos = arrows[i].gameObject.transform.localPosition;
                // Rotation is saved together with position, because both are written back after
                // the restart.
                Quaternion rot = arrows[i].gameObject.transform.localRotation;

                arrows[i].StopRendering();
                arrows[i].StartRendering();

                //finally restore position and rotation
                if(arrows[i].gameObject != null) {
                    arrows[i].gameObject.transform.localPosition = pos;
                    arrows[i].gameObject.transform.localRotation = rot;
                }
            }
        }
    }

    /// <summary>
    /// Stops each arrow and releases the array, so a later RefreshArrows does nothing until
    /// DetailSelected builds new arrows.
    /// </summary>
    public void DestroyArrows()
    {       
        if(arrows != null) {
            for(int i = 0; i < arrows.Length; i++) {
                arrows[i].StopRendering();
                arrows[i] = null;
            }
            arrows = null;
        }
    }

    /// <summary>
    /// The next SlideOnDet then picks a level from the current selection.
    /// </summary>
    public void ClearTree()
    {
        treeLevel = -1;
    }

    /// <summary>
    /// Drops arrows, requests the nav bottom panel and resets detailView to -1, the tooth overview
    /// page.
    /// </summary>
    public void ClearDetails()
    {
        DestroyArrows();
        
        ChangeBottomHUDType(BOTTOM_HUD_NAV);
        detailView = -1;
    }

    public void FillSpecificInfo()
    {
    }

    /// <summary>
    /// Opens a store listing through Application.OpenURL; nothing here waits for or checks the
    /// result.
    /// </summary>
    public void Upsell()
    {
        Application.OpenURL("market://details?id=com.priralin.teeth");
    }

    /// <summary>
    /// Acts on list slot list at info levels, using its detIdxs code. -10 opens the store page,
    /// other negative codes show a tooth text page, and a non-negative Info_ index is opened as a
    /// folder or shown as a leaf detail.
    /// </summary>
    public void DetailSelected(int list)
    {
        int idx = detIdxs[list];
        if(idx == -10) {
            // Hides the top panel before leaving for the store page; detailView becomes -10, but
            // no panel text is refilled.
            SlideOffDet();
            detailView = idx;
            Upsell();
        }
        else if(idx < 0) {
            //user mapped details, ie show me where it is.
            SlideOffDet();
            // If the text panel is already built it is refilled in place; otherwise it is
            // requested, and AddTextHud calls FillText once Update runs the swap.
            detailView = idx;            
            if(bottomHudType == BOTTOM_HUD_TEXT) {
                FillText();
            }
            else {
                ChangeBottomHUDType(BOTTOM_HUD_TEXT);
            }
            return;
        }
        else {
            //spreadsheet details
            Priralin.Spreadsheet dentalTerms = ToothData.The().dentalTermsSheet;            
            // idx is the dental terms sheet number, e.g. 15 reads sheet Info_15.
            string infoSheet = "Info_" + idx;

            //goto through its subsheets
            int parent = dentalTerms.GetInt(infoSheet, "Parent", -2);
            // A negative Parent, including the -2 fallback, makes this entry a folder; its
            // children are the sheets whose Parent equals idx.
            if(parent < 0) {
                //go through the sub sheets
                inParent = idx;
                // A folder only changes the list: the top panel stays open and camera, arrows and
                // text are untouched.
                treeLevel = TREE_LEVEL_INFO_DETAILS;
                FillDetails();
            }
            else {
                //display this detail
                string viewStr = dentalTerms.GetString(infoSheet, "View", string.Empty);

                //set detail and the go straight 
                SlideOffDet();
                // A leaf hides the top panel and becomes the detail FillText shows.
                detailView = idx;
                
                if(arrows != null) {
                    DestroyArrows();
                }

                //so lets set the field of view, temp set to 1.0.
                //the size should depend on the tooth for arrows, but for annotations makes no sense.
                float fieldOfView = 1.0f;
                // Used only for arrows; Force 1 raises it to 1.5 and fieldOfView to 2.0.
                float arrowLength = 1.0f;

                // Force sets the explode slider and solid mode: 0 puts the slider at 0 and solid
                // on; 1 puts the slider at 1 with the wider view and longer arrows; 2 turns solid
                // off with the slider at 0. Other values change neither; each caption matches the
                // one CheckButtonPresses sets for the same solid state.
                int force = dentalTerms.GetInt(infoSheet, "Force", 0);
                switch(force) {
                case 0:
                    game.mainScreen.theHUD.slider.forcePos = 0.0f;
                    game.The.SetSolid(true);
                    if(solidButton != null) {
                        solidButton.SetTextInChildLabels("CLEAR");
                    }
                    break;
                case 1:
                    game.mainScreen.theHUD.slider.forcePos = 1.0f;
                    fieldOfView = 2.0f;
                    arrowLength = 1.5f;
                    game.The.SetSolid(true);
                    if(solidButton != null) {
                        solidButton.SetTextInChildLabels("CLEAR");
                    }
                    break;
                case 2:
                    game.The.SetSolid(false);
                    if(solidButton != null) {
                        solidButton.SetTextInChildLabels("OPAQUE");
                    }
                    game.mainScreen.theHUD.slider.forcePos = 0.0f;
                    break;
                }

                // Arrow 0 draws no arrows; a positive value is passed to each RenderObject_Arrow
                // as its type.
                int arrowType = dentalTerms.GetInt(infoSheet, "Arrow", 0);
                int toothIdx = game.selectedTooth;
                if(toothIdx >= ToothData.NUM_SHEET_TEETH) {
                    toothIdx -= ToothData.NUM_SHEET_TEETH;
                }

                //Look through the all arrows for the tooth and find the ones 
                //that have the same names as detailed in this sheet.
                int numAll = ToothData.The().arrowInf[toothIdx].numArrows;
                // Arrows for the tooth are matched by name; this counts matches first, so the
                // array below can be allocated at its exact size.
                int numToRender = 0;
                
                // Arrow names are the sheet index zero-padded to three digits: 7 becomes 007, 42
                // becomes 042, and 100 or more stays as is.
                string needToFind = string.Empty + idx;
                if(idx < MAX_SHEET_DETAILS) {
                    needToFind = "0" + needToFind;
                }
                if(idx < MAX_DETAILS) {
                    needToFind = "0" + needToFind;
                }

                //first count how many details in 
                for(int i = 0; i < numAll; i++) {
                    // Arrow data is indexed by the folded tooth index, like the sheet pages.
                    string arrowName = ToothData.The().arrowInf[toothIdx].arrows[i].name;
                    if(needToFind == arrowName) {
                        numToRender++;
                    }
                }

                //Then go do your stuff if you specify a direction

                bool needToRotateView = false;
                // Any View other than the five named values, including an empty cell, leaves the
                // camera to be aimed by the arrows below or by the front-view fallback.
                if(viewStr == "FRONT") {
                    Quaternion qt = new Quaternion();
                    // Each named view turns one model axis onto (-1,0,0); MESIAL, DISTAL and TOP
                    // use the same rotations as the left, right and top buttons.
                    qt.SetFromToRotation(frontDirection, new Vector3(-1f, 0f, 0f));                    
                    GameCamera.The().ForceViewQuat(qt, directionZoom);
                }
                else if(viewStr == "BACK") {
                    Quaternion qt = new Quaternion();
                    qt.SetFromToRotation(-frontDirection, new Vector3(-1f, 0f, 0f));                    
                    GameCamera.The().ForceViewQuat(qt, directionZoom);
                }
                else if(viewStr == "MESIAL") {
                    Quaternion qt = new Quaternion();
                    qt.SetFromToRotation(-sideDirection, new Vector3(-1f, 0f, 0f));                    
                    GameCamera.The().ForceViewQuat(qt, directionZoom);
                }
                else if(viewStr == "DISTAL") {
                    Quaternion qt = new Quaternion();
                    qt.SetFromToRotation(sideDirection, new Vector3(-1f, 0f, 0f));                    
                    GameCamera.The().ForceViewQuat(qt, directionZoom);
                }
                else if(viewStr == "TOP") {
                    Quaternion qt = new Quaternion();
                    qt.SetFromToRotation(upDirection, new Vector3(-1f, 0f, 0f));                    
                    GameCamera.The().ForceViewQuat(qt, directionZoom);
                }
                else {
                    needToRotateView = true;
                }

                // Arrows are built only when the sheet asks for them and the tooth has matching
                // names; otherwise, if no view was named, the front-view fallback runs.
                if(arrowType > 0 && numToRender > 0) {                    
                    arrows = new RenderObject_Arrow[numToRender];
                    int curToRender = 0;
                    for(int i = 0; i < numAll; i++) {
                        string arrowName = ToothData.The().arrowInf[toothIdx].arrows[i].name;
                        if(needToFind == arrowName) {
                            // Each arrow is attached to the tooth object by the unfolded
                            // selectedTooth, while its position comes from the folded arrow data.
                            arrows[curToRender] = new RenderObject_Arrow(game.The.teeth[game.selectedTooth], arrowType, arrowLength);                                                                              
                            arrows[curToRender].StartRendering();       

                            if(arrows[curToRender].gameObject != null) {
                                //put the arrow in 3d space
                                Vector3 arrowPoint = ToothData.The().arrowInf[toothIdx].arrows[i].thePoint;
                                // The stored point is copied into a new vector and used directly
                                // as the local position.
                                arrows[curToRender].gameObject.transform.localPosition = new Vector3(arrowPoint.x, arrowPoint.y, arrowPoint.z);

                                //all arrows point in a direction which is easy to define in arrow space
                                Quaternion qt = new Quaternion();
                                // The arrow model points along -Z, so this turns -Z onto the
                                // stored outDirection.
                                qt.SetFromToRotation(new Vector3(0f, 0f, -1f), ToothData.The().arrowInf[toothIdx].arrows[i].outDirection);                                
                                arrows[curToRender].gameObject.transform.localRotation = qt;

                                //if no view was specified, we need to figure it out and we will do so
                                //using the camera direction in the arrows
                                if(needToRotateView) {
                                    //get the direction of the camera to the arrow specified
                                    Vector3 camEuler = ToothData.The().arrowInf[toothIdx].arrows[i].camDirection;                                    

                                    //the issue is that there might be a different camera tilt for the particular
                                    //tooth in order to make it in full look, so basically, we need whatever tilt the
                                    //tooth requires to make it an nice view
                                    Vector3 dir = game.GetDirectionFromTooth(game.selectedTooth, camEuler);
                                    

                                    //do the tilting for the camera
                                    Quaternion qt1 = new Quaternion();
                                    // Rotation that carries the camera reference axis (-1,0,0)
                                    // onto the tooth-adjusted direction.
                                    qt1.SetFromToRotation(new Vector3(-1f, 0f, 0f), dir);

                                    //change the direction of the camera to make it look cool

                                    //the user might have turned the camera, how do we take that into account
                                    //well thats  no longer a problem, because they cannot turn the camera while looking at stuff
                                    Quaternion qt2 = new Quaternion();
                                    // A fixed extra tilt toward (-0.7, 0.3, 0.3). In qt2 * qt1
                                    // Unity applies qt1 first, so the tooth direction is applied
                                    // before the tilt. The camera is forced for every matching
                                    // arrow that has a gameObject, so the last such arrow sets the
                                    // final view.
                                    qt2.SetFromToRotation(new Vector3(-1f, 0f, 0f), new Vector3(-0.7f, 0.3f, 0.3f));                                    


                                    //final
                                    qt1 = qt2 * qt1;

                                    //the tilting
                                    GameCamera.The().ForceViewQuat(qt1, fieldOfView);
                                    
                                    //the translation
                                    Vector3 worldSpace;
                                    
                                    //the arrows are no longer in the same space as the tooth so a transform of the arrow object is wrong

                                    //now it becomes important that the teeth are the way they are, and i suppose it is the case
                                    //that the arrows space is the same as the teeth space but not the same as say, trial 30
                                    //teeth space, its a nasty distinction that will bite me some day, well

                                    //anyway, for now we just transform into trial 30 teeth space                                
                                    Vector3 tmp = new Vector3(arrowPoint.x, arrowPoint.z, -arrowPoint.y);
                                    // The point is first remapped from (x, y, z) to (x, z, -y),
                                    // e.g. (1, 2, 3) becomes (1, 3, -2), then placed in world
                                    // space by GetPointFromTooth.
                                    worldSpace = game.GetPointFromTooth(game.selectedTooth, tmp);
                                    

                                    // The camera is then set to rotate around that world point.
                                    GameCamera.The().ForceRotatePoint(worldSpace);
                                }
                            } //if gameObject != null

                            // The counter advances even when gameObject is null, so every matching
                            // name fills exactly one slot of the array.
                            curToRender++;
                        } //if needToFind arrow
                    } //endfor numall
                }                 
                else if(needToRotateView) {
                    //well ok then point to the front if no specific directions were given
                    //because its usually a good first guess
                    GameCamera.The().ForceView(frontDirection, directionZoom);
                }

                //back to the gui i have to make stuff again now
                //i should probably do something with the bottom stuff to make it look nice
                //as opposed to just turning it on right now
               
                if(bottomHudType == BOTTOM_HUD_TEXT) {
                    // As in the negative-code branch, the text panel is refilled in place or
                    // requested through a bottom swap.
                    FillText();
                }
                else {
                    ChangeBottomHUDType(BOTTOM_HUD_TEXT);
                }               
            } 
        }
    }

    /// <summary>
    /// Returns the browser to the area list and selects the complete dentition; inParent is reset
    /// so no folder stays open.
    /// </summary>
    public void DetHomePressed()
    {
        treeLevel = TREE_LEVEL_AREA;
        game.The.SelectGroup((int)Groups.COMPLETE_DENTITION);
        inParent = -1;
        FillDetails();                    
    }

    /// <summary>
    /// Both panels are slid off before help opens.
    /// </summary>
    public void DetHelpPressed()
    {
        //this is a very stupid way of doing this, should really just be able to get to it even though its offscreen
        SlideOffDet();
        SlideOffNav();
        game.mainScreen.OpenHelp();
    }

    /// <summary>
    /// Steps one tree level up and reselects the group that matches the new level.
    /// </summary>
    public void DetBackPressed()
    {
        if (treeLevel > TREE_LEVEL_AREA) {            
            treeLevel--;
        }

        // Without a chosen group the tooth list has nothing to show, so Back skips it: from
        // INFO_TOP (2) with grpSelected -1 the level goes 2 to 1 to 0.
        if(grpSelected < 0 && treeLevel == TREE_LEVEL_TOOTHLIST) {
            treeLevel--;
        }

        if(treeLevel == TREE_LEVEL_AREA) {
            game.The.SelectGroup((int)Groups.COMPLETE_DENTITION);
        }
        else if(treeLevel == TREE_LEVEL_TOOTHLIST) {
            game.The.SelectGroup(grpSelected);
        }
        // Every back step also leaves any open folder, so from INFO_DETAILS the list returns to
        // the top-level entries.
        inParent = -1;
        FillDetails();                    
    }

   
    /// <summary>
    /// Handles a list press above the info levels: an area choice selects a group, and a tooth
    /// choice frames that tooth and moves to INFO_TOP.
    /// </summary>
    public void TreeButtonPress(int idx)
    {
        int idxDet = detIdxs[idx];
        // Upgrade lines win over the level logic; here detailView gets the slot number, not the
        // code.
        if(idxDet == -10) {
            SlideOffDet();
            detailView = idx;
            Upsell();
        }
        else if(treeLevel == TREE_LEVEL_AREA) {                   
                                 
            grpSelected = -1;
            // Slot numbers match the six captions FillDetails writes at area level; a press on
            // slots 6 to 9 leaves grpSelected -1 and the level unchanged, so only the list is
            // redrawn.
            switch(idx) {
                case 0:
                    grpSelected = (int)Groups.MAXILLARY_ANTERIORS;
                    break;
                case 1:
                    grpSelected = (int)Groups.MAXILLARY_LEFT_POSTERIORS;
                    break;
                case 2:
                    grpSelected = (int)Groups.MAXILLARY_RIGHT_POSTERIORS;
                    break;
                case 3:
                    grpSelected = (int)Groups.MANDIBULAR_ANTERIORS;
                    break;
                case 4:
                    grpSelected = (int)Groups.MANDIBULAR_LEFT_POSTERIORS;
                    break;
                case 5:
                    grpSelected = (int)Groups.MANDIBULAR_RIGHT_POSTERIORS;
                    break;            
            }

            if(grpSelected >= 0) {
                game.The.SelectGroup(grpSelected);
                treeLevel++;
            }

            FillDetails();
        }
        else if(treeLevel == TREE_LEVEL_TOOTHLIST){            
            //move camera to what im doing
            int selectedTooth = detIdxs[idx]; 
            // At this level detIdxs holds the tooth index written by FillDetails; blank slots hold
            // -1 and only cause a redraw.
            if(selectedTooth >= 0) {
                Vector3 tempVec = game.GetCentrePointFromTooth(selectedTooth);

                game.mainScreen.theMap.LookAtPoint(tempVec, 1.5f, true);
                game.The.DropOtherTeeth(selectedTooth);
                
                //bang, drop everything else
                treeLevel++;
            }

            FillDetails();
        }
    }

    /// <summary>
    /// Set by AddTextHud and consumed by CheckButtonPresses, which slides the bottom panel on once
    /// no bottom slide is running.
    /// </summary>
    public bool forceNavSlideOn = false;

    /// <summary>
    /// Polls every panel button once per frame and dispatches it; each group of buttons is skipped
    /// while its panel is sliding.
    /// </summary>
    public void CheckButtonPresses()
    {
        //so im prepared to remove this code from mainScreen later, which means the map buttons shouldnt work
        //while the map is up
        if(game.mainScreen.theMap.mapRoot != null) {            
            // Nothing on either panel responds while the map is open.
            return;
        }

        //DOWN SLIDER MENU
        if(bottomSlideTime < 0.0f) {
            // Bottom buttons are read only between slides, when bottomSlideTime is negative; front
            // turns -frontDirection onto (-1,0,0), and back uses +frontDirection.
            if(frontButton != null && frontButton.IsPressedOnce()) {
                Quaternion qt = new Quaternion();
                qt.SetFromToRotation(-frontDirection, new Vector3(-1f, 0f, 0f));                    
                GameCamera.The().ForceViewQuat(qt, directionZoom);
            }
            if(backButton != null && backButton.IsPressedOnce()) {
                Quaternion qt = new Quaternion();
                qt.SetFromToRotation(frontDirection, new Vector3(-1f, 0f, 0f));                    
                GameCamera.The().ForceViewQuat(qt, directionZoom);
            }
            if(leftButton != null && leftButton.IsPressedOnce()) {
                Quaternion qt = new Quaternion();
                qt.SetFromToRotation(-sideDirection, new Vector3(-1f, 0f, 0f));                    
                GameCamera.The().ForceViewQuat(qt, directionZoom);
            }
            if(rightButton != null && rightButton.IsPressedOnce()) {
                Quaternion qt = new Quaternion();
                qt.SetFromToRotation(sideDirection, new Vector3(-1f, 0f, 0f));                    
                GameCamera.The().ForceViewQuat(qt, directionZoom);
            }
            if(topButton != null && topButton.IsPressedOnce()) {
                Quaternion qt = new Quaternion();
                qt.SetFromToRotation(upDirection, new Vector3(-1f, 0f, 0f));                    
                GameCamera.The().ForceViewQuat(qt, directionZoom);
            }
            // A pending forceNavSlideOn takes priority over the navButton toggle in the same
            // frame.
            if(navOff && forceNavSlideOn) {
                SlideOnNav();
                forceNavSlideOn = false;
            }
            else if(navButton != null && navButton.IsPressedOnce()) {
                //in this case we want to swap between the text box or direction box...
                //we only really turn them off when the to tooth stuff is off
                if(navOff) {
                    // navButton toggles the bottom panel between offset 0 and its rest offset.
                    SlideOnNav();
                }
                else {                    
                    // Turning the panel off also requests the nav type, so closing a text panel
                    // swaps it back to the direction buttons.
                    SlideOffNav();
                    ChangeBottomHUDType(BOTTOM_HUD_NAV);
                }
            }
        }

        //UP SLIDER MENU
        if(topSlideTime < 0.0f) {
            // Top buttons are read only while no top slide runs.
            if(mapButton != null && mapButton.IsPressedOnce()) {
                game.mainScreen.OpenMap();
            }
            if(solidButton != null && solidButton.IsPressedOnce()) {
                // SwitchSolid returns the new state, and the caption is chosen from it.
                bool solid = game.The.SwitchSolid();
                if(solid) {
                    solidButton.SetTextInChildLabels("CLEAR");
                }
                else {
                    solidButton.SetTextInChildLabels("OPAQUE");
                }
            }

            if(detButton != null && detButton.IsPressedOnce()) {
                if(detOff) {
                    SlideOnDet();
                }
                else {
                    SlideOffDet();
                }
            }
            // Back, Home and Help are exclusive within a frame, and list buttons are polled only
            // when none of them was pressed.
            if(detBackButton != null && detBackButton.IsPressedOnce()) {
                DetBackPressed();                
            }
            else if(detHomeButton != null && detHomeButton.IsPressedOnce()) {
                DetHomePressed();
            }
            else if(detHelpButton != null && detHelpButton.IsPressedOnce()) {
                DetHelpPressed();
            }
            else {
                //for now i have stuff coded to be at the right state...
                for(int i = 0; i < MAX_DETAILS; i++) {
                   if(listButtons[i] != null && listButtons[i].IsPressedOnce()) {
                       // From INFO_TOP down, a slot is a detail; above that it is an area or tooth
                       // choice.
                       if(treeLevel >= TREE_LEVEL_INFO_TOP) {
                           DetailSelected(i);
                       }
                       else {
                           TreeButtonPress(i);
                       }
                   }
                }
            }
        }
    }

    /// <summary>
    /// Starts a bottom slide toward the rest offset; a call while navOff is already set is ignored.
    /// </summary>
    public void SlideOffNav()
    {
        if(navOff) {
            return;
        }
         
        bottomSlideTime = BOTTOM_SLIDE_LENGTH;
        bottomSlideCurrentTime = 0.0f;
        navOff = true;
    }

    /// <summary>
    /// Closes help, then starts a bottom slide toward offset 0; a call while the panel is already
    /// on is ignored.
    /// </summary>
    public void SlideOnNav()
    {
        if(!navOff) {
            return;
        }

        game.mainScreen.CloseHelp();
        bottomSlideTime = BOTTOM_SLIDE_LENGTH;
        bottomSlideCurrentTime = 0.0f;
        navOff = false;        
    }

    /// <summary>
    /// Starts a top slide back to offset 0; a call while detOff is already set is ignored.
    /// </summary>
    public void SlideOffDet()
    {
        if(detOff) {
            return;
        }
        
        topSlideTime = TOP_SLIDE_LENGTH;
        topSlideCurrentTime = 0.0f;
        detOff = true;
    }

    /// <summary>
    /// Writes captions and detIdxs codes for the current tree level. The area and tooth-list levels
    /// use fixed or group data; info levels use the tooth's sheet pages and the dental terms sheet
    /// filtered by inParent, exclusions and available arrows.
    /// </summary>
    public void FillDetails()
    {
        // Info levels need a tooth, so a group selection, which is stored as a negative
        // selectedTooth, falls back to the area list.
        if(game.selectedTooth < 0 && treeLevel >= TREE_LEVEL_INFO_TOP) {
            treeLevel = TREE_LEVEL_AREA;
        }
        
        int greatestFilled = -1;
        if(treeLevel == TREE_LEVEL_AREA) {
            for(int i = 0 ; i < MAX_DETAILS; i++) {
                listButtons[i].SetTextInChildLabels(string.Empty);
                detIdxs[i] = -1;
            }
            // Slots 0 to 5 match the group cases in TreeButtonPress, and greatestFilled records
            // slot 5.
            listButtons[0].SetTextInChildLabels("Maxillary Anteriors");
            listButtons[1].SetTextInChildLabels("Maxillary Left Posteriors");
            listButtons[2].SetTextInChildLabels("Maxillary Right Posteriors");
            listButtons[3].SetTextInChildLabels("Mandibular Anteriors");
            listButtons[4].SetTextInChildLabels("Mandibular Left Posteriors");
            listButtons[5].SetTextInChildLabels("Mandibular Right Posteriors");
            greatestFilled = 5;

        }
        else if(treeLevel == TREE_LEVEL_TOOTHLIST) {            
            for(int i = 0 ; i < MAX_DETAILS; i++) {
                listButtons[i].SetTextInChildLabels(string.Empty);
                detIdxs[i] = -1;
            }       

            //iterate through complete dentition, any teeth that are in group fill list out to that
            int numFilled = 0;
            // Teeth are listed in index order, and at most MAX_DETAILS of them are shown.
            for(int i = 0; i < game.NUM_TEETH; i++) {
                if(game.The.ToothInGroup(i, grpSelected)) {
                    string name = game.The.GetTitleForTooth(i);
                    listButtons[numFilled].SetTextInChildLabels(name);
                    detIdxs[numFilled] = i;

                    greatestFilled = numFilled;

                    numFilled++;                    
                    if(numFilled >= MAX_DETAILS) {
                        break;
                    }
                }
            }
        }
        else{            
            //user guide dependent on tooth/group
            int idx = game.selectedTooth;
            // Folded as in FillText; the trial check below uses the folded index.
            if(idx >= ToothData.NUM_SHEET_TEETH) {
                idx -= ToothData.NUM_SHEET_TEETH;
            }

            // Teeth outside the trial get only upgrade lines coded -10, with slot 2 left blank;
            // the early return also skips the FREE_VERSION line below.
            if(!game.ToothInTrial(game.The.teeth[idx])) {
                for(int i = 0 ; i < MAX_DETAILS; i++) {
                    listButtons[i].SetTextInChildLabels(string.Empty);                    
                    detIdxs[i] = -1;
                }
                listButtons[0].SetTextInChildLabels("Upgrade to the full version");
                detIdxs[0] = -10;
                listButtons[1].SetTextInChildLabels("to get detail on this tooth");
                detIdxs[1] = -10;
                listButtons[3].SetTextInChildLabels("Full version also includes");
                detIdxs[3] = -10;
                listButtons[4].SetTextInChildLabels("super high resolution scan data");
                detIdxs[4] = -10;
                listButtons[5].SetTextInChildLabels("for all teeth");
                detIdxs[5] = -10;                
                return;
            }
            else {
                int numFilled = 0;

                //this is dependent on the tooth and does not insert over and over
                if(inParent < 0) {
                    // Slots 0 and 1 are the tooth and root overviews, coded -1 and -2 for
                    // FillText's Page_1 and Page_2; greatestFilled does not count them.
                    numFilled = 2;
                    listButtons[0].SetTextInChildLabels("Overview of this tooth");   
                    detIdxs[0] = -1;

                    listButtons[1].SetTextInChildLabels("Overview of roots");
                    detIdxs[1] = -2;
                }

                Priralin.Spreadsheet dentalTerms = ToothData.The().dentalTermsSheet;
                Priralin.Spreadsheet toothInfo = ToothData.The().toothInfoSheet;
                if(dentalTerms != null && toothInfo != null) { 
                    //exclusion lines
                    string toothPage = "Tooth_" + idx;
                    string toothExclude = string.Empty;
                    // The fallback "-1,-2" can never match a sheet index of 0 or more, so when the
                    // cell is missing nothing is excluded.
                    toothExclude = toothInfo.GetString(toothPage, "Exclude_Terms", "-1,-2");                    
                    string [] toothExcludeSplit = toothExclude.Split(new char[]{','});
                    int [] toothExcludeInt = new int[toothExcludeSplit.Length];
                    for(int i = 0; i < toothExcludeInt.Length; i++) {
                        // Convert.ToInt32 allows spaces around each number, but a non-numeric part
                        // throws FormatException.
                        toothExcludeInt[i] = Convert.ToInt32(toothExcludeSplit[i]);
                    }

                    // Every Info_ sheet from 0 to 99 is checked, and a sheet passes only when it
                    // is not excluded, its Parent equals inParent and any arrows it needs exist.
                    for(int i = 0; i < MAX_SHEET_DETAILS; i++) {
                        //gets the title from the sheet
                        bool exclude = false;
                        // Linear scan of the exclusion list; duplicates in it have no extra
                        // effect.
                        for(int j = 0; j < toothExcludeInt.Length; j++) {
                            if(toothExcludeInt[j] == i) {
                                exclude = true;
                            }
                        }
                        if(exclude) {
                            continue;
                        }

                        //parent
                        string infoSheet = "Info_" + i;
                        // The -2 fallback never equals inParent, which is -1 or a sheet index, so
                        // sheets without a Parent are never listed.
                        int parent       = dentalTerms.GetInt(infoSheet, "Parent", -2);
                        if(parent != inParent) {
                            continue;
                        }

                        // Title is read with string.Empty as the fallback.
                        string title  = dentalTerms.GetString(infoSheet, "Title", string.Empty);
                        // A missing button skips the entry without advancing numFilled.
                        if(listButtons[numFilled] == null) {
                            continue;
                        }

                        //arrows are added into the string sheet
                        int arrowType    = dentalTerms.GetInt(infoSheet, "Arrow", 0);
                        // Folding and name padding follow the same rules as in DetailSelected,
                        // e.g. sheet 7 needs arrows named 007.
                        int toothIdx     = game.selectedTooth;
                        if(toothIdx >= ToothData.NUM_SHEET_TEETH) {
                            toothIdx -= ToothData.NUM_SHEET_TEETH;
                        }

                        //Look through the all arrows for the tooth and find the ones 
                        //that have the same names as detailed in this sheet.
                        int numAll = ToothData.The().arrowInf[toothIdx].numArrows;
                        int numThisInfo = 0;

                        // Built the same way as in DetailSelected, so the lists offer only entries
                        // that DetailSelected can draw arrows for.
                        string needToFind = string.Empty + i;
                        if(i < MAX_SHEET_DETAILS) {
                            needToFind = "0" + needToFind;
                        }
                        if(i < MAX_DETAILS) {
                            needToFind = "0" + needToFind;
                        }

                        for(int j = 0; j < numAll; j++) {
                            string arrowName = ToothData.The().arrowInf[toothIdx].arrows[j].name;
                            if(needToFind == arrowName) {
                                numThisInfo++;
                            }
                        }
                        // An entry that needs arrows is hidden when the tooth has none with its
                        // name.
                        if(arrowType > 0 && numThisInfo == 0) {
                            continue;
                        }
                        //The render arg also checks to make sure that there are existing arrows for the displaying.
                        //In the case of arrows not existing this will continue to the next loop.

                        listButtons[numFilled].SetTextInChildLabels(title);
                        // The slot stores the sheet index that DetailSelected later opens.
                        detIdxs[numFilled] = i;
                        greatestFilled = numFilled;

                        numFilled++;                    
                        if(numFilled >= MAX_DETAILS) {
                            break;
                        }
                    }

                    // Slots after the last filled one are blanked, which leaves the two fixed
                    // overview slots in place.
                    for(int i = numFilled; i < MAX_DETAILS; i++) {
                        listButtons[i].SetTextInChildLabels(string.Empty);
                        detIdxs[i] = -1;
                    }

                }
            }
        }

        //if the free version, then need to append some stuff
        if(game.FREE_VERSION) {
            // The upgrade line goes in the slot after the last one filled by a loop; at area level
            // that is slot 6, and nothing is added when all ten are used.
            greatestFilled++;
            if(greatestFilled < MAX_DETAILS) {
                listButtons[greatestFilled].SetTextInChildLabels("Upgrade To Full Version!");
                detIdxs[greatestFilled] = -10;
            }
        }
    }

    /// <summary>
    /// Closes help, starts the top slide toward TOP_SLIDE_DIST and, if no tree level has been
    /// picked, derives one from the selection before filling the list.
    /// </summary>
    public void SlideOnDet()
    {
        if(!detOff) {
            return;
        }

        //this is  a very stupid way of doing this, should really just be able to get to it even though its offscreen
        game.mainScreen.CloseHelp();
        
        // Ignored when the panel is already on, because of the detOff check above.
        topSlideTime = TOP_SLIDE_LENGTH;
        topSlideCurrentTime = 0.0f;
        detOff = false;

        // Only a cleared tree, -1 after ClearTree, picks a new level; otherwise the list reopens
        // where it was left.
        if(treeLevel < TREE_LEVEL_AREA) {
            //if no area is selected, then should go to the area selection
            if(game.selectedTooth >= 0 && treeLevel <= TREE_LEVEL_INFO_TOP) {               
                //if there is a tooth selected and we are not in info, stay in info       
                treeLevel = TREE_LEVEL_INFO_TOP;
                // A selected tooth starts at its top-level entries.
                inParent = -1;
            }
            else if(game.selectedTooth < 0) {
                // SetButtonsForGroup stores a group as -idx in selectedTooth, so groups from
                // MAXILLARY_LEFT_POSTERIORS to MANDIBULAR_ANTERIORS open their tooth list, and any
                // other negative value opens the area list.
                if(game.selectedTooth <= -(int)Groups.MAXILLARY_LEFT_POSTERIORS && 
                   game.selectedTooth >= -(int)Groups.MANDIBULAR_ANTERIORS) {
                    treeLevel = TREE_LEVEL_TOOTHLIST;
                    grpSelected = -game.selectedTooth;
                }
                else {
                    treeLevel = TREE_LEVEL_AREA;
                }
            }
        }
        // Runs even when the tree level was already set, so the list always shows current data
        // when the panel comes on.
        FillDetails();
    }

    /// <summary>
    /// Copies the stored captions to whichever direction buttons exist; it does nothing while the
    /// nav panel is not built.
    /// </summary>
    public void UpdateDirectionLabels()
    {
        if(frontButton != null) {
            frontButton.SetTextInChildLabels(frontLabel);
        }
        if(backButton != null) {
            backButton.SetTextInChildLabels(backLabel);
        }
        if(leftButton != null) {
            leftButton.SetTextInChildLabels(leftLabel);
        }
        if(rightButton != null) {
            rightButton.SetTextInChildLabels(rightLabel);
        }
        if(topButton != null) {
            topButton.SetTextInChildLabels(topLabel);
        }
    }

    /// <summary>
    /// Restores the default axes and sets a wider zoom for the complete dentition than for a single
    /// group.
    /// </summary>
    public void UpdateDirectionsForGroup(int idx)
    {
        upDirection    = new Vector3(0f, 1.0f,  0f);
        sideDirection  = new Vector3(0f, 0f,  -1.0f);
        frontDirection = new Vector3(1.0f, 0f,  0f);
        if(idx == (int)Groups.COMPLETE_DENTITION) {
            directionZoom = 6.0f;
        }
        else {
            directionZoom = 4.5f;
        }
    }

    /// <summary>
    /// The front axis is the negated tooth front, and the zoom goes in closer than for groups.
    /// </summary>
    public void UpdateDirectionsForTooth(int idx)
    {
        upDirection   = game.GetUpFromTooth(idx);
        sideDirection = game.GetSideFromTooth(idx);
        frontDirection= -game.GetFrontFromTooth(idx);
        directionZoom = 3.0f;
    }

    /// <summary>
    /// Sets the main title to the tooth's name, through SetTitle's null check.
    /// </summary>
    public void SetTitleForTooth(int idx)
    {
        string name = game.The.GetTitleForTooth(idx);
        SetTitle(name);
    }

    /// <summary>
    /// Switches the HUD to a single tooth: captions, axes, selection, cleared details and title.
    /// </summary>
    public void SetButtonsForTooth(int idx)
    {
        int grp = -1;
        // Groups are tested in value order, so when a tooth is in several groups the last match
        // wins.
        for(int i = (int)Groups.MAXILLARY_LEFT_POSTERIORS; i <= (int)Groups.MANDIBULAR_ANTERIORS; i++) {
            if(game.The.ToothInGroup(idx, i)) {
                grp = i;
            }
        }

        // Defaults for teeth outside the six groups SetLabelsForGroupTooth knows.
        frontLabel = "FACIAL";
        backLabel  = "LINGUAL";
        leftLabel  = "MESIAL";
        rightLabel = "DISTAL";
        topLabel   = "INCISAL";

        if(grp >= 0) {
            SetLabelsForGroupTooth(grp);
        }
        UpdateDirectionLabels();

        // Records the selection, aims the direction buttons at this tooth and clears any shown
        // detail, which also requests the nav panel.
        game.selectedTooth = idx;
        UpdateDirectionsForTooth(idx);
        ClearDetails();
        SetTitleForTooth(idx);
    }

    /// <summary>
    /// A group without a case gets an empty title.
    /// </summary>
    public void SetTitleForGroup(int idx)
    {
        string title = string.Empty;        
        switch(idx) {
            case (int)Groups.COMPLETE_DENTITION:
                title = "Complete Dentition";
                break;
            case (int)Groups.MAXILLARY_LEFT:
                title = "Maxillary L Quadrant";
                break;
            case (int)Groups.MAXILLARY_RIGHT:
                title = "Maxillary R Quadrant";
                break;
            case (int)Groups.MANDIBULAR_LEFT:
                title = "Mandibular L Quadrant";
                break;
            case (int)Groups.MANDIBULAR_RIGHT:
                title = "Mandibular R Quadrant";
                break;
            case (int)Groups.MAXILLARY_LEFT_POSTERIORS:
                title = "Maxillary L Posterior";
                break;
            case (int)Groups.MAXILLARY_RIGHT_POSTERIORS:
                title = "Maxillary R Posterior";
                break;
            case (int)Groups.MANDIBULAR_LEFT_POSTERIORS:
                title = "Mandibular L Posterior";
                break;
            case (int)Groups.MANDIBULAR_RIGHT_POSTERIORS:
                title = "Mandibular R Posterior";
                break;
            case (int)Groups.MAXILLARY_ANTERIORS:
                title = "Maxillary Anteriors";
                break;
            case (int)Groups.MANDIBULAR_ANTERIORS:
                title = "Mandibular Anteriors";
                break;
        }

        SetTitle(title);
    }

    /// <summary>
    /// A group without a case leaves the previous captions in place.
    /// </summary>
    public void SetLabelsForGroup(int idx)
    {        
        switch(idx) {
            case (int)Groups.COMPLETE_DENTITION:                
                frontLabel = "LOWER";
                backLabel  = "UPPER";
                leftLabel  = "RIGHT";
                rightLabel = "LEFT"; 
                topLabel   = "OCCLUSAL";        
                break;
            
            case (int)Groups.MAXILLARY_LEFT:                
                frontLabel = "DISTAL";
                backLabel  = "MESIAL";
                leftLabel  = "PALATAL";
                rightLabel = "BUCCAL"; 
                topLabel   = "OCCLUSAL";        
                break;
            
            case (int)Groups.MAXILLARY_RIGHT:                
                frontLabel = "DISTAL";
                backLabel  = "MESIAL";
                leftLabel  = "BUCCAL";
                rightLabel = "PALATAL"; 
                topLabel   = "OCCLUSAL";       
                break;

            case (int)Groups.MANDIBULAR_LEFT:                
                frontLabel = "MESIAL";
                backLabel  = "DISTAL";
                leftLabel  = "LINGUAL";
                rightLabel = "BUCCAL"; 
                topLabel   = "OCCLUSAL";       
                break;

            case (int)Groups.MANDIBULAR_RIGHT:                
                frontLabel = "MESIAL";
                backLabel  = "DISTAL";
                leftLabel  = "BUCCAL";
                rightLabel = "LINGUAL"; 
                topLabel   = "OCCLUSAL";        
                break;
            
            case (int)Groups.MAXILLARY_LEFT_POSTERIORS:                           
                frontLabel = "DISTAL";
                backLabel  = "MESIAL";
                leftLabel  = "PALATAL";
                rightLabel = "BUCCAL"; 
                topLabel   = "OCCLUSAL";
                break;
            
            case (int)Groups.MAXILLARY_RIGHT_POSTERIORS:                
                frontLabel = "DISTAL";
                backLabel  = "MESIAL";
                leftLabel  = "BUCCAL";
                rightLabel = "PALATAL"; 
                topLabel   = "OCCLUSAL";
                break;

            case (int)Groups.MANDIBULAR_LEFT_POSTERIORS:                
                frontLabel = "MESIAL";
                backLabel  = "DISTAL";
                leftLabel  = "LINGUAL";
                rightLabel = "BUCCAL"; 
                topLabel   = "OCCLUSAL";       
                break;

            case (int)Groups.MANDIBULAR_RIGHT_POSTERIORS:                
                frontLabel = "MESIAL";
                backLabel  = "DISTAL";
                leftLabel  = "BUCCAL";
                rightLabel = "LINGUAL"; 
                topLabel   = "OCCLUSAL";       
                break;

            case (int)Groups.MAXILLARY_ANTERIORS:                
                frontLabel = "PALATAL";
                backLabel  = "LABIAL";
                leftLabel  = "RIGHT";
                rightLabel = "LEFT"; 
                topLabel   = "INCISAL";       
                break;

            case (int)Groups.MANDIBULAR_ANTERIORS:                
                frontLabel = "LABIAL";
                backLabel  = "LINGUAL";
                leftLabel  = "RIGHT";
                rightLabel = "LEFT"; 
                topLabel   = "INCISAL";       
                break;
        }        
    }

    /// <summary>
    /// Covers only the six posterior and anterior groups; SetButtonsForTooth sets defaults first,
    /// so other groups keep them.
    /// </summary>
    public void SetLabelsForGroupTooth(int idx)
    {
        switch(idx) {
            case (int)Groups.MAXILLARY_LEFT_POSTERIORS:                
                frontLabel = "PALATAL";
                backLabel  = "BUCCAL";
                leftLabel  = "MESIAL";
                rightLabel = "DISTAL"; 
                topLabel   = "OCCLUSAL";       
                break;

            case (int)Groups.MAXILLARY_RIGHT_POSTERIORS:                
                frontLabel = "PALATAL";
                backLabel  = "BUCCAL";
                leftLabel  = "MESIAL";
                rightLabel = "DISTAL"; 
                topLabel   = "OCCLUSAL";       
                break;

            case (int)Groups.MANDIBULAR_LEFT_POSTERIORS:                
                frontLabel = "LINGUAL";
                backLabel  = "BUCCAL";
                leftLabel  = "MESIAL";
                rightLabel = "DISTAL"; 
                topLabel   = "OCCLUSAL";       
                break;

            case (int)Groups.MANDIBULAR_RIGHT_POSTERIORS:                
                frontLabel = "LINGUAL";
                backLabel  = "BUCCAL";
                leftLabel  = "MESIAL";
                rightLabel = "DISTAL"; 
                topLabel   = "OCCLUSAL";       
                break;

            case (int)Groups.MAXILLARY_ANTERIORS:                
                frontLabel = "PALATAL";
                backLabel  = "LABIAL";
                leftLabel  = "MESIAL";
                rightLabel = "DISTAL"; 
                topLabel   = "INCISAL";       
                break;

            case (int)Groups.MANDIBULAR_ANTERIORS:                
                frontLabel = "LINGUAL";
                backLabel  = "LABIAL";
                leftLabel  = "MESIAL";
                rightLabel = "DISTAL"; 
                topLabel   = "INCISAL";       
                break;
        }        
    }

    /// <summary>
    /// Switches the HUD to a group: captions, selection, axes, cleared details and title.
    /// </summary>
    public void SetButtonsForGroup(int idx)
    {
        SetLabelsForGroup(idx);
        UpdateDirectionLabels();

        // A group is stored as its negated index, which SlideOnDet decodes into a tree level.
        game.selectedTooth = -idx;
        UpdateDirectionsForGroup(idx);
        ClearDetails();
        SetTitleForGroup(idx);
    }

    /// <summary>
    /// True while a requested bottom type has not been built yet.
    /// </summary>
    public bool BottomShouldSlide()
    {
        if(requestBottomHud != bottomHudType) {
            return true;
        }
        else {
            return false;
        }
    } 

    /// <summary>
    /// Per-frame driver: button input first, then the bottom swap steps, the map-driven top slides,
    /// both slide animations and finally the explode slider.
    /// </summary>
    public void Update(float elapsed)
    {
        // Buttons are read before any slide starts, so a press in this frame sees the slide state
        // from the previous frame.
        CheckButtonPresses();
        
        //bottom slide off which doesnt check teeth
        if(navOff && slideAwayNav && bottomSlideTime < 0.0f && requestBottomHud != bottomHudType) {
            // This runs once an away slide has ended with the panel pushed off; the rebuild places
            // the new panel at its rest offset and sets bottomHudType to the request.
            if(requestBottomHud == BOTTOM_HUD_WIDE){
                AddWideHud();
            }
            else if(requestBottomHud == BOTTOM_HUD_TEXT) {
                AddTextHud();
            }
            else {
                AddNavHud();
            }
        }
       
        // After the map closes, reverse the map-away slide by starting a detOff slide;
        // slideAwayDet stays true until that slide ends.
        if(game.mainScreen.theMap.mapRoot == null && slideAwayDet && !detOff) {
            // Starts the return slide while the map-away flag stays set, so the panel moves from
            // -16 back to 0.
            topSlideTime = TOP_SLIDE_LENGTH;
            topSlideCurrentTime = 0.0f;
            detOff = true;
            slideAwayDet = true;
        }

        //move slider back on
        if(!BottomShouldSlide() && slideAwayNav && navOff) {
            // Right after a rebuild the types match again, so the same frame starts the return leg
            // with navOff false, from the pushed-away offset back to the new type's rest offset.
            bottomSlideTime = BOTTOM_SLIDE_LENGTH;
            bottomSlideCurrentTime = 0.0f;
            navOff = false;
            slideAwayNav = true;
        }

        // Advances the running bottom slide; it runs only while bottomSlideTime is positive.
        if(bottomSlideTime > 0.0f) {
            bottomSlideCurrentTime += elapsed;
            float lastSlideTime = bottomSlideTime;
            if(bottomSlideCurrentTime > bottomSlideTime) {
                bottomSlideCurrentTime = bottomSlideTime;
                // On the last frame the time is clamped, and -1 is kept so that bottomSlideTime
                // ends the slide below.
                lastSlideTime = -1.0f;
            }            

            float percTime = bottomSlideCurrentTime / bottomSlideTime;
            // The square root makes the motion fast at first and slow at the end: a quarter of the
            // time gives half the travel.
            percTime = Mathf.Sqrt(percTime);

            //translation is easily computed                          
            if(!navOff) {
                // Turning on runs the progress backward, from 1 to 0.
                percTime = 1.0f - percTime;
            }

            float initialLocation = BOTTOM_SLIDE_DIST_TXT;
            if(bottomHudType == BOTTOM_HUD_NAV) {
                initialLocation = BOTTOM_SLIDE_DIST_NAV;
            }

            // Away slide of a nav panel: 29 + 10 * p, so 29 to 39 out and 39 to 29 back. A normal
            // slide is p * 29, so 0 to 29 when turning off and 29 to 0 when turning on.
            if(slideAwayNav) {
                percTime = percTime * BOTTOM_SLIDE_DIST_OFF + initialLocation;                
            }
            else {
                percTime = percTime * initialLocation;
            }

            // When the return leg of an away slide ends, the panel sits at its rest offset, which
            // is the navOff position of a normal slide, so the flags are set to match.
            if(slideAwayNav && lastSlideTime < 0.0f && !navOff) {
                slideAwayNav = false;
                navOff = true;
            }

            // percTime now holds the offset itself, written as, e.g., 0%,34.5%sw.
            bottomHudRoot.info.offset = "0%," + percTime + "%sw";
            bottomHudRoot.Realign();
            bottomHudRoot.DrawCallChanged();

            //ugly should use some percentage based technique
            float offset = (0.065f - 0.01f*percTime) * Screen.width / Screen.height;
            slider.position = new Vector2(0.0f, 1.0f - offset);

            bottomSlideTime = lastSlideTime;
        }
        else if(BottomShouldSlide() && !slideAwayNav) {
            // A pending type change starts the away leg: navOff and slideAwayNav are set, and the
            // panel moves from its rest offset to 10 beyond it.
            bottomSlideTime = BOTTOM_SLIDE_LENGTH;
            bottomSlideCurrentTime = 0.0f;
            navOff = true;
            slideAwayNav = true;
        }
        
        //top
        if(topSlideTime > 0.0f) {
            // Advances the running top slide with the same clamp and square-root easing as the
            // bottom slide.
            topSlideCurrentTime += elapsed;
            float lastSlideTime = topSlideTime;
            // When the top panel finishes sliding off, slideAwayDet is cleared so the next slide
            // uses the normal TOP_SLIDE_DIST range again.
            if(topSlideCurrentTime > topSlideTime) {
                // The last frame is clamped, and -1 is kept to end the slide.
                topSlideCurrentTime = topSlideTime;
                lastSlideTime = -1.0f;
                if(detOff) {
                    slideAwayDet = false;
                }
            }            

            float percTime = topSlideCurrentTime / topSlideTime;
            percTime = Mathf.Sqrt(percTime);

            //translation is easily computed
          
            if(detOff) {
                // Sliding off runs the progress backward, e.g. from 85 down to 0, or from -16 back
                // to 0 in the map case.
                percTime = 1.0f - percTime;
            }

            // While the map has the panel pushed away, the -16 travel replaces the normal 85.
            if(slideAwayDet) {
                percTime *= TOP_SLIDE_DIST_OFF;
            }
            else {
                percTime *= TOP_SLIDE_DIST;
            }

            topHudRoot.info.offset = "0%," + percTime + "%sw";
            topHudRoot.Realign();
            topHudRoot.DrawCallChanged();

            topSlideTime = lastSlideTime;
        }
        else if(game.mainScreen.theMap.mapRoot != null && !slideAwayDet) {            
            // Opening the map pushes the top panel to -16 once; slideAwayDet blocks a restart
            // until the return slide after the map closes has ended.
            topSlideTime = TOP_SLIDE_LENGTH;
            topSlideCurrentTime = 0.0f;
            detOff = false;
            slideAwayDet = true;
        }       

        // The explode slider is ticked after its position has been updated for this frame.
        slider.Update(elapsed);
    }
}
