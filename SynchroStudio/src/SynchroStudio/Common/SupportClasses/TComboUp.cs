/*
 * ComboBox that exposes a drop-down-closed callback through the OnCloseUp property.
 */
namespace SynchroStudio.Common.SupportClasses
{
    using SynchroStudioCore.Common.SupportClasses;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public class TComboUp : System.Windows.Controls.ComboBox
    {
        internal TNotifyEvent? FOnCloseUp;

        public TComboUp()
        {
        }

        /// <summary>
        /// Base handling runs first, then the stored callback, if any, receives this combo box.
        /// </summary>
        protected override void OnDropDownClosed(System.EventArgs e)
        {
            base.OnDropDownClosed(e); // Call the base implementation if needed
            FOnCloseUp?.Invoke(this); // Invoke the delegate
        }
        /// <summary>
        /// The owner argument is ignored; only the parameterless constructor runs.
        /// </summary>
        public TComboUp(System.Windows.Controls.Control AOwner) : this()
        {
        }
        public TNotifyEvent? OnCloseUp
        {
            get
            {
                return FOnCloseUp;
            }
            set
            {
                FOnCloseUp = value;
            }
        }
    }
}
