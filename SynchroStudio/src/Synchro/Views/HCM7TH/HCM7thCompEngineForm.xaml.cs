/*
 * A dialog that collects a file path plus four sequence and four left-turn values into a
 * THCM7thCompEngine object. Validation handlers on the editors limit sequence fields to 1–3 and
 * left-turn fields to 2 or 3. The load button copies every field into the object, and the dialog
 * closes only when all of them parse.
 */
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudio.Common.UI.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.Synchro.Views.HCM7TH
{
    /// <summary>
    /// Interaction logic for HCM7thCompEngineForm.xaml
    /// </summary>
    public partial class HCM7thCompEngineForm : Window
    {
        public HCM7thCompEngineForm()
        {
            InitializeComponent();
        }

        #region Events
        public void btnLoadCompEngineClick(Object Sender, RoutedEventArgs e)
        {
            HCM7thCompEngineUnit.THCM7thCompEngine cEng = new HCM7thCompEngineUnit.THCM7thCompEngine();
            cEng = new HCM7thCompEngineUnit.THCM7thCompEngine();
            try
            {

                cEng.HCMCompFileName = edtCompPath.Text;
                cEng.NodeID = 0;
                // Convert.ToInt32 throws on text that is not a whole number. The exception escapes
                // this handler after the finally block runs, Close is skipped, and the dialog
                // stays open.
                cEng.Sequence1_2 = Convert.ToInt32(btnSequence1_2.Text);
                cEng.Sequence3_8 = Convert.ToInt32(btnSequence3_8.Text);
                cEng.Sequence4_7 = Convert.ToInt32(btnSequence4_7.Text);
                cEng.Sequence5_6 = Convert.ToInt32(btnSequence5_6.Text);
                cEng.Left1_2 = Convert.ToInt32(btnLeft1_2.Text);
                cEng.Left3_8 = Convert.ToInt32(btnLeft3_8.Text);
                cEng.Left4_7 = Convert.ToInt32(btnLeft4_7.Text);
                cEng.Left5_6 = Convert.ToInt32(btnLeft5_6.Text);

                // This line is reached only after all eight conversions succeed.
                Close();

            }
            finally
            {
                cEng = null;
            }
        }

        public void btnLeftPropertiesValidate(Object Sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            int val;
            // TryParse leaves val at 0 on failure, so text that is not a number is treated as
            // invalid.
            int.TryParse(Convert.ToString(e.Value), out val);
            e.IsValid = val == 2 || val == 3;
            // ErrorContent is set on every call but is shown only when IsValid is false.
            e.ErrorContent = "Value entered must be either a 2 or 3";
        }

        public void btnSequencePropertiesValidate(Object Sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            int val;
            int.TryParse(Convert.ToString(e.Value), out val);
            e.IsValid = val == 1 || val == 2 || val == 3;
            e.ErrorContent = "Value entered must be either a 1, 2, or 3";
        }

        public void FormShow(object Sender, RoutedEventArgs e)
        {
            // Focus starts on the first sequence field with its text selected, so typing replaces
            // the value.
            btnSequence1_2.Focus();
            btnSequence1_2.SelectAll();
        }

        public void btnTextEditEnter(object Sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            DevExpress.Xpf.Editors.TextEdit senderEdit = (DevExpress.Xpf.Editors.TextEdit)Sender;
            // The editor's whole text is selected again after each value change.
            senderEdit.SelectAll();
        }



        #endregion
    }
}
