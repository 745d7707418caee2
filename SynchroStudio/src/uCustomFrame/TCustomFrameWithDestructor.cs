/*
 * A WPF Frame that adds an OnDestroy handler slot of type TNotifyEvent.
 */
using AdditionalClasses;
using System.Windows.Controls;
using SynchroStudioCore.Common.SupportClasses;

namespace uCustomFrame
{
    public class TCustomFrameWithDestructor : System.Windows.Controls.Frame
    {
        #region Members
        public TNotifyEvent FOnDestroy;
        #endregion
        #region Constructor
        public TCustomFrameWithDestructor() : base()
        {

        }
        #endregion
        #region Events
        /// <summary>
        /// Reads and writes the public FOnDestroy field, so setting either one has the same effect.
        /// </summary>
        public TNotifyEvent OnDestroy
        {
            get { return FOnDestroy; }
            set { FOnDestroy = value; }
        }
        #endregion
    }
}
