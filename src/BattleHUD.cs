/*
 * Holds a yes/no dialog: ConfirmDialogData pairs two buttons with the actions they trigger, and
 * ConfirmDialog tears the dialog down after either choice. Data and r_body must be assigned before
 * a button handler runs.
 */
using System;
using Timers;
using GraphWPF;
using WPFObjects;
using System.Windows;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace LAEngine
{
    public class ConfirmDialogData
    {
        
        public LAButton b_confirm;
        
        public LAButton b_cancel;
        
        public Action confirm;
        
        public Action cancel;
        
        public void InitButtons()
        {
        }
        
        public ConfirmDialogData(LAButton _b_confirm, LAButton _b_cancel, Action _confirm, Action _cancel)
        {
            this.InitButtons();
            this.b_confirm = _b_confirm;
            this.b_cancel = _b_cancel;
            this.confirm = _confirm;
            this.cancel = _cancel;
        }
        
        protected internal ConfirmDialogData()
        : 
                base()
        {
            this.InitButtons();
        }
    }
    
    public class ConfirmDialog
    {
        
        public ConfirmDialogData Data;
        
        public WPFObjects.PictureWPF r_body;

        public void Setup()
        {
        }

        /// <summary>
        /// Runs the cancel action first and only then destroys the body and both buttons, so the
        /// action runs while the dialog is still on screen.
        /// </summary>
        public void OnCancel()
        {
            this.Data.cancel.Invoke();
            r_body.Destroy();
            this.Data.b_confirm.Destroy();
            this.Data.b_cancel.Destroy();
        }
        
        /// <summary>
        /// Same order as OnCancel, but with the confirm action.
        /// </summary>
        public void OnConfirm()
        {
            this.Data.confirm.Invoke();
            r_body.Destroy();
            this.Data.b_confirm.Destroy();
            this.Data.b_cancel.Destroy();
        }

        public ConfirmDialog()
        : 
                base()
        {
            this.Setup();
        }
    }
}
