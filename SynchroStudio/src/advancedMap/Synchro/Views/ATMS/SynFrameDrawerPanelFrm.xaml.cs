/*
 * Drawer control that collapses and expands its parent panel with a timer-driven animation.
 * Clicking the expand image finds the parent container, records the expanded and contracted
 * widths, and starts a 10 ms DispatcherTimer. On each tick the timer either contracts or expands
 * by one step, depending on FContracted, and then multiplies FSpeed by StepMultiplier (2), so the
 * steps grow 1, 2, 4, 8 and so on until the target is reached. SetContracted then flips the state,
 * resets the speed to 1 and stops the timer, so every click toggles the drawer. From the left,
 * only _formLeftMargin moves between 0 and -(parent width - contracted width); otherwise the
 * parent's Width shrinks or grows, and the margin shifts by the same amount.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SynchroStudioCore.Common;
using System.Windows.Threading;
using SynchroStudio.Synchro.Views;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Presentation.PresentationUtilities;
using DevExpress.Xpf.Docking;

namespace SynchroStudio.Synchro.Views.ATMS
{
    /// <summary>
    /// Interaction logic for SynFrameDrawerPanelFrm.xaml
    /// </summary>
    public partial class SynFrameDrawerPanelFrm : UserControl
    {
	    /// <summary>
	    /// This holds the accumulated horizontal offset of the drawer, and it is updated in step
	    /// with every width change.
	    /// </summary>
	    double _formLeftMargin;
	    public DispatcherTimer animationTimer;
	    internal int FSpeed;
        /// <summary>
        /// When false the drawer is open, so the next animation contracts it; when true, the next
        /// animation expands it.
        /// </summary>
        internal bool FContracted;
        internal int FExpandedWidth;
        internal int FContractedWidth;
        internal bool FAnimateFromLeft;
        internal Panel FParentForm;

        public SynFrameDrawerPanelFrm()
        {
	        this.InitializeComponent();
	        animationTimer = new DispatcherTimer(
		        new TimeSpan(0, 0, 0, 0, 10),
		        DispatcherPriority.Normal,
		        animationTimerTimer,
		        Dispatcher.CurrentDispatcher);
	        // The timer is created disabled and runs only after imgExpandClick enables it.
	        animationTimer.IsEnabled = false;
        }

        /// <summary>
        /// Example without AnimateFromLeft: with a parent width of 300 and a contracted width of
        /// 40, successive ticks give widths of 299, 297, 293, 285, 269, 237, 173 and 45. The ninth
        /// step of 256 would overshoot, so the width is clamped to 40. The tenth tick then finds 40
        /// not greater than 40 and calls SetContracted(true). The margin totals 260, which is 300 -
        /// 40.
        /// </summary>
        public void animationTimerTimer(object Sender, EventArgs e)
        {
			if (FAnimateFromLeft)
	        {
		        if (!FContracted)
		        {
			        if (_formLeftMargin > (-FParentForm.Width + FContractedWidth))
			        {
				        ContractStep();
				        InvalidateVisual();
				        FSpeed = (int)Math.Round(Convert.ToDouble(FSpeed * viewFrameDrawerPanelUnit.StepMultiplier), MidpointRounding.ToEven);
			        } else
			        {
				        SetContracted(true);
			        }
		        }
		        else
		        {
			        if (_formLeftMargin < 0)
			        {
				        ExpandStep();
				        InvalidateVisual();
				        FSpeed = (int)Math.Round(Convert.ToDouble(FSpeed * viewFrameDrawerPanelUnit.StepMultiplier), MidpointRounding.ToEven);
			        }
			        else
			        {
				        SetContracted(false);
			        }
		        }
	        }
	        else
	        {
		        if (!FContracted)
		        {
			        if (FParentForm.Width > FContractedWidth)
			        {
				        ContractStep();
				        InvalidateVisual();
				        FSpeed = (int)Math.Round(Convert.ToDouble(FSpeed * viewFrameDrawerPanelUnit.StepMultiplier), MidpointRounding.ToEven);
			        } else
			        {
				        SetContracted(true);
			        }
		        }
		        else
		        {
			        if (FParentForm.Width < FExpandedWidth)
			        {
				        ExpandStep();
				        InvalidateVisual();
				        FSpeed = (int)Math.Round(Convert.ToDouble(FSpeed * viewFrameDrawerPanelUnit.StepMultiplier), MidpointRounding.ToEven);
			        }
			        else
			        {
				        SetContracted(false);
			        }
		        }
            }
        }

        public void FrameResize(object Sender, RoutedEventArgs e)
        {

        }

        public void imgExpandClick(object Sender, MouseButtonEventArgs e)
        {
            FSpeed = 1;
            // The content of the hosting ContentItem is cast to Panel, and that panel is the
            // element whose Width is animated.
            ContentItem containerForm = (ContentItem)this.FindParent<SynParentViewFormBase>();
            FParentForm = (Panel)containerForm.Content;
	        DisableCertainComponents();
	        // FExpandedWidth only ever grows, so expanding returns the panel to the widest width
	        // recorded by any click.
	        if (FExpandedWidth < FParentForm.Width)
	        {
		        FExpandedWidth = (int)FParentForm.Width;
	        }
	        // The contracted parent ends up exactly as wide as this drawer control.
	        FContractedWidth = (int)Width;
            animationTimer.IsEnabled = true;
        }
        void ContractStep()
        {
	        if (FAnimateFromLeft)
	        {
		        // From the left, the margin stops at -(parent width - contracted width), so the
		        // contracted width stays visible.
		        if ((_formLeftMargin - FSpeed) <= (-FParentForm.Width + FContractedWidth))
		        {
			        _formLeftMargin = (-FParentForm.Width + FContractedWidth);
		        } else
		        {
			        _formLeftMargin -= FSpeed;
		        }
	        } else
	        {
				// A step that would go below the contracted width is clamped. The margin then gets
				// only the remaining difference, so it still totals the full width reduction.
				if ((FParentForm.Width - FSpeed) < FContractedWidth)
				{
					_formLeftMargin += (FParentForm.Width - FContractedWidth);
					FParentForm.Width = FContractedWidth;
				} else
				{
					FParentForm.Width = FParentForm.Width - FSpeed;
					_formLeftMargin += FSpeed;
				}
	        }
        }

        void ExpandStep()
        {
	        if (FAnimateFromLeft)
	        {
		        // From the left, the margin is clamped at 0, the fully open position.
		        if ((_formLeftMargin + FSpeed) >= 0)
		        {
			        _formLeftMargin = 0;
		        }
		        else
		        {
			        _formLeftMargin += FSpeed;
		        }
	        }
	        else
	        {
		        // This mirrors the contraction: the last step is cut to reach FExpandedWidth
		        // exactly, and the margin is reduced by the same remaining amount.
		        if ((FParentForm.Width + FSpeed) > FExpandedWidth)
		        {
			        _formLeftMargin -= FExpandedWidth - FParentForm.Width;
			        FParentForm.Width = FExpandedWidth;
		        }
		        else
		        {
			        FParentForm.Width = FParentForm.Width + FSpeed;
			        _formLeftMargin -= FSpeed;
		        }
	        }
        }
        void DisableCertainComponents()
		{

		}

		void EnableCertainComponents()
		{

		}

		/// <summary>
		/// This resets FSpeed so that the next animation starts again with 1-pixel steps.
		/// </summary>
		void SetContracted(bool aContracted)
		{
			FSpeed = 1;
			FContracted = aContracted;
			if (FContracted)
			{
				animationTimer.IsEnabled = false;
				EnableCertainComponents();
			} else
			{
				animationTimer.IsEnabled = false;
				EnableCertainComponents();
			}
		}

		public bool AnimateFromLeft
		{
			get
			{
				return FAnimateFromLeft;
			}
			set
			{
				FAnimateFromLeft = value;
			}
		}
	}

	public class viewFrameDrawerPanelUnit
	{
		/// <summary>
		/// Each tick multiplies the step size by this value, so steps double.
		/// </summary>
		public static readonly int StepMultiplier = 2;
    }
}
