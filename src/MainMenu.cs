/*
 * Drives the main menu and its sub-screens. Button groups hold LAButton references, and
 * MainMenuController reacts to a menu choice by changing level or opening another screen, then
 * calls delButtons to clear the menu. Saved progress lives in the loader under the JSON path
 * $.current_level, which OnStartNew resets and OnContinue reads.
 */
using Timers;
using GraphWPF;
using WPFObjects;
using System;
using System.Windows;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LAEngine
{
    public class NavigationButtons
    {
        
        public LAButton b_prev;
        
        public LAButton b_back;
        
        public LAButton b_next;
        
        public void InitButtons()
        {
        }
        
        public NavigationButtons(LAButton _b_prev, LAButton _b_back, LAButton _b_next)
        {
            this.InitButtons();
            this.b_prev = _b_prev;
            this.b_back = _b_back;
            this.b_next = _b_next;
        }
        
        /// <summary>
        /// Draws the main menu before removing the three navigation buttons.
        /// </summary>
        public void GoBack()
        {
            LAEngine.DrawMainMenu();
            this.b_prev.Destroy();
            this.b_back.Destroy();
            this.b_next.Destroy();
        }
        
        protected internal NavigationButtons()
        : 
                base()
        {
            this.InitButtons();
        }
    }
    
    public class MainMenuButtons
    {
        
        public LAButton b_continue;
        
        public LAButton b_startNew;
        
        public LAButton b_rules;
        
        public LAButton b_about;
        
        public LAButton b_exit;
        
        public void InitButtons()
        {
        }
        
        public MainMenuButtons(LAButton _b_continue, LAButton _b_startNew, LAButton _b_rules, LAButton _b_about, LAButton _b_exit)
        {
            this.InitButtons();
            this.b_continue = _b_continue;
            this.b_startNew = _b_startNew;
            this.b_rules = _b_rules;
            this.b_about = _b_about;
            this.b_exit = _b_exit;
        }
        
        protected internal MainMenuButtons()
        : 
                base()
        {
            this.InitButtons();
        }
    }
    
    /// <summary>
    /// Buttons, loader and delButtons are set from outside after construction, since Setup does
    /// nothing.
    /// </summary>
    public class MainMenuController
    {
        
        public MainMenuButtons Buttons;
        
        public LALoader loader;
        
        public Action delButtons;
        
        public void Setup()
        {
        }
        
        /// <summary>
        /// Destroys all five menu buttons, so each one must be non-null.
        /// </summary>
        public void DestroyButtons()
        {
            this.Buttons.b_continue.Destroy();
            this.Buttons.b_startNew.Destroy();
            this.Buttons.b_rules.Destroy();
            this.Buttons.b_about.Destroy();
            this.Buttons.b_exit.Destroy();
        }
        
        /// <summary>
        /// Opens a confirmation dialog and removes the menu right away; the dialog's actions run
        /// later, on a button press.
        /// </summary>
        public void OnStartNew()
        {
            LAEngine.DrawConfirmMenu("ВЫ УВЕРЕНЫ?", new Action(() => 
                    {
                        // Confirming overwrites saved progress with Level_0 and writes the file
                        // before the level loads, so the level name is read back from the loader
                        // rather than passed directly.
                        this.loader.SetValue<String>("$.current_level", "Level_0");
                        this.loader.SaveFile();
                        LAEngine.ChangeLevel(this.loader.GetValue<String>("$.current_level"));
                        LAGD.BgPic.Visible = false;
                    }), new Action(() => 
                    {
                        // Declining redraws the main menu, because delButtons has already removed
                        // it.
                        LAEngine.DrawMainMenu();
                    }));
            this.delButtons.Invoke();
        }
        
        /// <summary>
        /// Loads whichever level the loader holds, clears the menu, then hides the background
        /// picture.
        /// </summary>
        public void OnContinue()
        {
            LAEngine.ChangeLevel(this.loader.GetValue<String>("$.current_level"));
            this.delButtons.Invoke();
            LAGD.BgPic.Visible = false;
        }
        
        public void OnRules()
        {
            LAEngine.DrawRulesMenu();
            this.delButtons.Invoke();
        }
        
        public MainMenuController()
        : 
                base()
        {
            this.Setup();
        }
    }
}
