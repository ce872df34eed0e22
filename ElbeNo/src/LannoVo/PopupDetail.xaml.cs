using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using ElbeNo.DataServiceReference;
using System.ServiceModel;

namespace LannoVo
{
    /// <summary> 
     /// Edit form component for edit, insert, delete actions on an item in the Planner component 
     /// </summary> 
    public partial class PopupDetail : UserControl
    {
        /// <summary>
        /// The item currently shown in the form; passed back in the OK and Cancel event args.
        /// </summary>
        PlannerItem _plannerItem;

        // create events to notify when the OK and Cancel buttons are clicked

        /// <summary> delegate for click events on the Edit form </summary> 
        public delegate void ClickHandler(object sender, ItemEventArgs e);

        private ClickHandler _okclick;

        /// <summary> Event to indicate the OK button was clicked on the Edit form </summary> 
       //enter event for ok button clicked
        public event ClickHandler OKClick
        {
            add
            {
                _okclick += value;
            }
            remove
            {
                _okclick -= value;
            }
        }

        private ClickHandler _cancelclick;

        /// <summary> Event to indicate the cancel button was clicked on the Edit form </summary> 
        //enter event for cancel button clicked
        public event ClickHandler CancelClick
        {
            add
            {
                _cancelclick += value;
            }
            remove
            {
                _cancelclick -= value;
            }
        }

        /// <summary> 
        /// Event args containing the item selected for editing 
        /// </summary> 
        public class ItemEventArgs : RoutedEventArgs
        {
            /// <summary> Selected item for editing in the Planner </summary> 
            public PlannerItem Item
            {
                get
                {
                    return _Item;
                }
                private set
                {
                    _Item = value;
                }
            }

            private PlannerItem _Item;

            internal ItemEventArgs(PlannerItem item)
            {
                this.Item = item;
            }
        }

        #region recurrency variables

        InternalRecurrency recform; //create new internal recurrency form

        #endregion


        //Constructor. Hooks PopupDetail_Loaded, which runs when the form is loaded
        public PopupDetail()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(PopupDetail_Loaded);
        }

        //create recurrency form

        void PopupDetail_Loaded(object sender, RoutedEventArgs e)
        {
            // The form stays hidden until EditItem shows it.
            this.Visibility = Visibility.Collapsed;

            this.recform = new InternalRecurrency();
            this.recform.Visibility = Visibility.Collapsed;
            // The recurrence form sits on top of the edit fields at a fixed offset of 100,100 and
            // stays hidden until recurrence is checked.
            this.recform.SetValue(Canvas.ZIndexProperty, 999);
            this.recform.SetValue(Canvas.TopProperty, 100d);
            this.recform.SetValue(Canvas.LeftProperty, 100d);

            LayoutRoot.Children.Add(this.recform);
        }

        //raise event to notify
        //notify that raised OK event
        private void RaiseOKClick(ItemEventArgs e)
        {
            if (_okclick != null)
            {
                _okclick(this, e);
            }
        }

        //notify that raised cancel event
        private void RaiseCancelClick(ItemEventArgs e)
        {
            if (_cancelclick != null)
            {
                _cancelclick(this, e);
            }
        }

        //method for OK button event
        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            // OK and Enter in the car box share DoSubmit, so both store values and close the form
            // the same way.
            DoSubmit();
        }

        //method for cancel button event
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            RaiseCancelClick(new ItemEventArgs(_plannerItem));
            this.Visibility = Visibility.Collapsed;
        }

        private void tbCar_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter) //enter = OK click
                DoSubmit();
        }

        //store the form values into the item and notify that OK was clicked
        private void DoSubmit()
        {
            if (_plannerItem != null)
            {
                if (_plannerItem.DataContext != null)
                {
                    // Values are only copied when the item carries an SLPlannerItem; OK is raised
                    // either way, even with a null item.
                    var item = _plannerItem.DataContext as SLPlannerItem;

                    item.Car = tbCar.Text;
                    item.Owner = tbOwner.Text;
                    item.License = tbLicense.Text;
                    // The job type is stored as the combo box index, so reordering its entries
                    // changes the meaning of saved values.
                    item.Type = cbType.SelectedIndex;
                }
            }

            RaiseOKClick(new ItemEventArgs(_plannerItem));
            this.Visibility = Visibility.Collapsed;
        }

        // set the item to edit and show the form 
        public void EditItem(PlannerItem PlannerItem, Point Offset)
        {
            // The data context is set before the null check, so a null item also clears the form
            // bindings.
            LayoutRoot.DataContext = PlannerItem != null ? PlannerItem.DataContext : null;
            _plannerItem = PlannerItem;

            if (PlannerItem != null)
            {
                this.Visibility = Visibility.Visible;
                tbCar.Focus();

                //get values for positioning the edit form 
                double fh = (grEditForm.Height + 15);
                double fw = (grEditForm.Width + 15);
                FrameworkElement p = (FrameworkElement)this.Parent;
                double ph = p.ActualHeight;//get height of parent
                double pw = p.ActualWidth;//get width of parent
                double epx = (double)Offset.X;
                // The form opens 20 pixels below the click point, e.g. a click at y 300 places it
                // at y 320.
                double epy = (double)Offset.Y + 20;

                //adjust for within height and width 

                //keep the form within the parent height
                if ((epy + fh) > ph)
                    epy = ph - fh;
                //keep the form within the parent width
                if ((epx + fw) > pw)
                    epx = pw - fw;

                EditForm.Margin = new Thickness(epx, epy, 0, 0);
            }
        }

        private void chk_recurrence_Click(object sender, RoutedEventArgs e)
        {
            // Unchecking only leaves the recurrence form as it is; it opens only when the box is
            // checked.
            if (this.chk_recurrence.IsChecked.Value)
            {
                this.recform.Visibility = Visibility.Visible;
                this.recform.DisplayEditor(_plannerItem);
            }
        }
    }
}
