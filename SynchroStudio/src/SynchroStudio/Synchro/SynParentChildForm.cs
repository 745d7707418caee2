/*
 * A DevExpress LayoutPanel base for panels that live either inside a parent LayoutGroup or inside
 * a modal ThemedWindow. A panel starts hidden and unprepared. SetOwnerForm moves it between
 * containers, ShowDialog and Show make it visible, and Hide and Close undo that. ChildFormPrepare
 * sets FormPrepared before running the subclass's FormPrepare, and Hide clears it again.
 * Subclasses must supply FormPrepare and UpdateUI; the key, save and load hooks do nothing by
 * default.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using SynchroStudioCore.Synchro;
using System;
using System.Windows;
using System.Windows.Input;

namespace SynchroStudio.Synchro
{
    public abstract class SynParentChildForm : LayoutPanel
    {
        /// <summary>
        /// The group now holding this panel, kept so the next SetOwnerForm can remove the panel
        /// from it before adding it elsewhere.
        /// </summary>
        private LayoutGroup _owner;
        /// <summary>
        /// Not null only while ShowDialog is blocked, so Hide can close that modal window.
        /// </summary>
        private Window _dialog;
        public bool FIsFullScreen = false;

        public bool FormPrepared { get; protected set; }
        public SynParentChildForm OwnerForm { get; private set; }

        protected virtual void OnOwnerChanged() { }

        /// <summary>
        /// Removing from the old group before adding to the new one keeps the panel in at most one
        /// group. A null container only detaches it, and OnOwnerChanged runs after both the
        /// container and OwnerForm are updated.
        /// </summary>
        public void SetOwnerForm(SynParentChildForm form, LayoutGroup ownerChildContainer)
        {
            if (_owner != null)
                _owner.Remove(this);
            _owner = ownerChildContainer;
            if (_owner != null)
                _owner.Add(this);
            OwnerForm = form;
            this.OnOwnerChanged();
        }

        public SynParentChildForm()
        {
            FormPrepared = false;
            this.Visibility = Visibility.Hidden;
            // The child windows read the program's style (SynchroDataBlueColor, SynchroDialogStyle) from their own resources.
            Resources.MergedDictionaries.Add(SynchroStudio.Common.UI.Controls.SynchroGridRows.SynchroGridRow.StyleResources);
        }
        /// <summary>
        /// Hides first, closing any open dialog, then detaches from both the owner form and its
        /// group.
        /// </summary>
        public void Close()
        {
            this.Hide();
            this.SetOwnerForm(null, null);
        }
        public void Hide()
        {
            if (_dialog != null)
            {
                // Closing the window makes the pending ShowDialog call return.
                _dialog.Close();
                _dialog = null;
            }
            this.Visibility = Visibility.Hidden;
            FormPrepared = false;
        }

        public void ShowDialog(System.Windows.Window owner)
        {
            // The style is looked up in this panel's resources, which include the dictionary
            // merged in the constructor. The as cast yields null if that entry is not a Style.
            _dialog = new ThemedWindow();
            _dialog.Owner = owner;
            _dialog.Style = Resources["SynchroDialogStyle"] as Style;
            _dialog.Title = Caption.ToString();
            _dialog.Content = this;
            this.Visibility = Visibility.Visible;
            // Blocks until the window closes, whether by the user or by Hide; the field is then
            // cleared.
            _dialog.ShowDialog();
            _dialog = null;
        }

        public virtual void Show()
        {
            this.Visibility = Visibility.Visible;
        }

        public void ChildFormPrepare()
        {
            // Set before FormPrepare runs, so the override already sees the panel as prepared.
            this.FormPrepared = true;
            this.FormPrepare();
        }

        protected abstract void FormPrepare();

        public virtual string SetNodeApproachProject(Int32 node_id, Int32 approach_id, SynProject project)
        {
            // The base has nothing to apply and returns an empty string.
            return "";
        }

        public abstract void UpdateUI();

        public virtual void FormKeyDown(object Sender, KeyEventArgs e)
        {
        }

        public virtual void FormKeyUp(object Sender, KeyEventArgs e)
        {
        }

        public virtual void FormKeyPress(object Sender, KeyEventArgs e)
        {
        }

        public virtual void SaveData()
        {
        }

        protected virtual void Loaded()
        {
        }
    }
}
