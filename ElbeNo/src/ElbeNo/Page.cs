/*
 * Sets up the garage planner once the control loads: four employee columns in two groups of two, a
 * nine-hour day from 08:00, field names matching SLPlannerItem properties, a popup edit form and a
 * WCF databinding. Picking a calendar date moves the day window and asks the databinding to read
 * again. The edit form's OK pushes the item back through the databinding's Update. Other handlers
 * label the lunch hour, add header and group images after each refresh, and toggle the completion
 * position and how occupied times look. Planner changes are bracketed by BeginUpdate and
 * EndUpdate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using LannoVo;
using ElbeNo.DataServiceReference;

namespace ElbeNo
{
    public partial class Page : UserControl
    {
        /// <summary>
        /// One form instance is reused for every edited item.
        /// </summary>
        PopupDetail editform;

        public Page()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Page_Loaded);
        }

        void Page_Loaded(object sender, RoutedEventArgs e)
        {
            BRIRENEXPlanner.BeginUpdate();
            // At load occupied times are hidden, with a transparent back brush and the border
            // brush as outline, the same state cbOccupiedTimes_Click restores when unchecked.
            BRIRENEXPlanner.OccupiedBackBrush.Opacity = 0;
            BRIRENEXPlanner.OccupiedBrush = BRIRENEXPlanner.BorderBrush;
            // Selecting empty cells does not create an item, but a newly created item goes
            // straight into editing.
            BRIRENEXPlanner.AutoCreateOnSelect = false;
            BRIRENEXPlanner.AutoEditOnCreate = true;

            // create positions (columns)
            BRIRENEXPlanner.Positions.Clear();
            PlannerPosition pp;

            //each position is an employee of the garage
            pp = new PlannerPosition(BRIRENEXPlanner);
            // Four positions with IDs "0" to "3", one column per employee, in the order the header
            // images in BRIRENEXPlanner_Refreshed expect.
            pp.Name = "Employee A";
            pp.ID = "0";
            BRIRENEXPlanner.Positions.Add(pp);
            pp = new PlannerPosition(BRIRENEXPlanner);
            pp.Name = "Employee B";
            pp.ID = "1";
            BRIRENEXPlanner.Positions.Add(pp);

            pp = new PlannerPosition(BRIRENEXPlanner);
            pp.Name = "Employee C";
            pp.ID = "2";
            BRIRENEXPlanner.Positions.Add(pp);

            pp = new PlannerPosition(BRIRENEXPlanner);
            pp.Name = "Employee D";
            pp.ID = "3";
            BRIRENEXPlanner.Positions.Add(pp);

            BRIRENEXPlanner.Groups.Clear();
            PlannerGroup grp;
            //two categories maintenance and bodywork
            grp = new PlannerGroup(BRIRENEXPlanner);
            // Each group spans 2 positions, so 2 + 2 covers all four columns: Maintenance over the
            // first two and Bodywork over the last two.
            grp.Positions = 2;
            grp.Text = "Maintenance";
            BRIRENEXPlanner.Groups.Add(grp);

            grp = new PlannerGroup(BRIRENEXPlanner);
            grp.Positions = 2;
            grp.Text = "Bodywork";
            BRIRENEXPlanner.Groups.Add(grp);

            Calendar1.SelectedDate = DateTime.Today;
            Calendar1.DisplayDate = Calendar1.SelectedDate.Value;
            // The day runs from 8 + 0 = 08:00 to 8 + 9 = 17:00 on today's date.
            BRIRENEXPlanner.StartTime = DateTime.Today.AddHours(8);
            BRIRENEXPlanner.EndTime = BRIRENEXPlanner.StartTime.AddHours(9);

            BRIRENEXPlanner.ColWidth = 175;

            // These strings are SLPlannerItem property names, so renaming a data contract property
            // must be mirrored here.
            BRIRENEXPlanner.FieldStartTime = "StartTime";
            BRIRENEXPlanner.FieldEndTime = "EndTime";
            BRIRENEXPlanner.FieldKey = "ID";

            BRIRENEXPlanner.FieldNotes = "Notes";
            BRIRENEXPlanner.FieldSubject = "Subject";
            BRIRENEXPlanner.FieldResource = "ResourceID";
            BRIRENEXPlanner.FieldFirstEndTime = "FirstEndTime";
            BRIRENEXPlanner.FieldFirstStartTime = "FirstStartTime";
            BRIRENEXPlanner.FieldRecurrency = "Recurrency";
            // PopupDetail mode is what makes BRIRENEXPlanner_ItemEditing open editform.
            BRIRENEXPlanner.EditMode = Planner.EditModes.PopupDetail;

            BRIRENEXPlanner.ItemEditing += new EventHandler<Planner.PlannerItemOffsetEventArgs>(BRIRENEXPlanner_ItemEditing);
            // create an edit form and handle its OKClick and CancelClick events
            editform = new PopupDetail();

            editform.OKClick += new LannoVo.PopupDetail.ClickHandler(editform_OKClick);
            editform.CancelClick += new LannoVo.PopupDetail.ClickHandler(editform_CancelClick);
            // EditItem positions the form within its Parent, so it must sit in LayoutRoot before
            // any edit.
            LayoutRoot.Children.Add(editform);
            BRIRENEXPlanner.Databinding = new WCFPlannerDatabinding(BRIRENEXPlanner);
            BRIRENEXPlanner.EndUpdate();
        }

        void BRIRENEXPlanner_ItemEditing(object sender, LannoVo.Planner.PlannerItemOffsetEventArgs e)
        {
            // show the edit form when the BRIRENEXPlanner component requests the edit form.
            if (BRIRENEXPlanner.EditMode == LannoVo.Planner.EditModes.PopupDetail)
                editform.EditItem(e.Item, e.Offset);
        }

        void editform_CancelClick(object sender, LannoVo.PopupDetail.ItemEventArgs e)
        {
            // restore the item style
            e.Item.GoToSelectedState(true);
            // -1 leaves no item in edit.
            BRIRENEXPlanner.EditIndex = -1;
        }

        void editform_OKClick(object sender, LannoVo.PopupDetail.ItemEventArgs e)
        {
            // store the edited item through the databinding
            BRIRENEXPlanner.EditIndex = -1;
            // The databinding set in Page_Loaded makes this true after load; without it the edit
            // stays only on screen.
            if (BRIRENEXPlanner.Databinding != null) //if connected to DB - it true
                BRIRENEXPlanner.Databinding.Update(e.Item);
        }

        private void BRIRENEXPlanner_GetTimeAxisText(object sender, Planner.TimeAxisTextEventArgs e)
        {
            // Using += keeps the hour label and adds a second line under it.
            if (e.Index == 4)//time from 12.00 - 13.00 has index = 4
                e.Text += "\nLunch";
        }

        private void Calendar1_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection leaves the planner on the previous day.
            if (!Calendar1.SelectedDate.HasValue)
                return;
            BRIRENEXPlanner.BeginUpdate();
            //recalculate the starttime and endtime positions and the active time positions.
            BRIRENEXPlanner.StartTime = Calendar1.SelectedDate.Value.AddHours(8);
            BRIRENEXPlanner.EndTime = BRIRENEXPlanner.StartTime.AddHours(9);
            // The active hour is 8 + 3 = 11:00 to 12:00; Page_Loaded sets no active times, so it
            // appears only after a date is picked.
            BRIRENEXPlanner.ActiveStartTime = BRIRENEXPlanner.StartTime.AddHours(3);
            BRIRENEXPlanner.ActiveEndTime = BRIRENEXPlanner.ActiveStartTime.AddHours(1);
            BRIRENEXPlanner.EndUpdate();
            //if connected to DB, request datarefresh
            if (BRIRENEXPlanner.Databinding != null)
                BRIRENEXPlanner.Databinding.Read();

            // StartTime carries the selected date, so the label shows that day.
            PlannerDate.Text = BRIRENEXPlanner.StartTime.ToLongDateString();
        }

        private void BRIRENEXPlanner_GetCellText(object sender, Planner.CellTextEventArgs e)
        {
            if (e.Row == 4)//row 4 is 12.00 - 13.00
                e.Text = "Lunch Break";
        }

        private void BRIRENEXPlanner_Refreshed(object sender, EventArgs e)
        {
            // Column indices 0 to 3 follow the position order set in Page_Loaded, and group
            // indices 0 and 1 follow Maintenance then Bodywork.
            SetImageInHeader("images/user_32.png", 0, Planner.HeaderType.Header);
            SetImageInHeader("images/user_black_32.png", 1, Planner.HeaderType.Header);
            SetImageInHeader("images/user_green_32.png", 2, Planner.HeaderType.Header);
            SetImageInHeader("images/user_yellow_32.png", 3, Planner.HeaderType.Header);

            SetImageInHeader("images/tool_32.png", 0, Planner.HeaderType.Group);
            SetImageInHeader("images/paint_32.png", 1, Planner.HeaderType.Group);

        }

        private void SetImageInHeader(string imagePath, int columnIndex, Planner.HeaderType headerType)
        {
            Uri streamSource = new Uri(imagePath, UriKind.Relative);
            BitmapImage bi = new BitmapImage(streamSource);
            Image img = new Image();
            img.Source = bi;
            img.Height = 24;
            img.Margin = new Thickness(5, 0, 0, 0);
            img.HorizontalAlignment = HorizontalAlignment.Left;
            Grid g = null;
            //get the needed header or group cell and put the image there
            if (headerType == Planner.HeaderType.Header)
                g = BRIRENEXPlanner.GetHeaderCell(columnIndex, true);
            else
                g = BRIRENEXPlanner.GetGroupCell(columnIndex, true);
            // With no cell for the index the image is dropped.
            if (g != null)
                g.Children.Add(img);
        }


        private void BRIRENEXPlanner_ItemRetrieved(object sender, Planner.PlannerItemEventArgs e)
        {
            BRIRENEXPlanner.BeginUpdate();
            // Each retrieved item shows its caption as text.
            e.Item.CaptionType = PlannerItem.CaptionTypes.Text;
            BRIRENEXPlanner.StopUpdate();
        }

        private void cbCompletion_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate box counts as unchecked and gives
            // Last.
            if (cbCompletion.IsChecked == true)
                BRIRENEXPlanner.CompletionPosition = Planner.Position.First;
            else
                BRIRENEXPlanner.CompletionPosition = Planner.Position.Last;
        }

        private void cbOccupiedTimes_Click(object sender, RoutedEventArgs e)
        {
            if (cbOccupiedTimes.IsChecked == true)
            {
                // Checked shows occupied times with a black outline and an opaque back brush.
                BRIRENEXPlanner.OccupiedBrush = new SolidColorBrush(Colors.Black);
                BRIRENEXPlanner.OccupiedBackBrush.Opacity = 1;
            }
            else
            {
                BRIRENEXPlanner.OccupiedBrush = BRIRENEXPlanner.BorderBrush;
                BRIRENEXPlanner.OccupiedBackBrush.Opacity = 0;
            }
        }


        //open the product site
        private void BRIRENEXLogo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Browser.HtmlPage.Window.Navigate(new Uri("http://www.componentvendor.example/site/slplanner.asp"));
        }

        private void BRIRENEXPlanner_ItemsRetrieved(object sender, EventArgs e)
        {

        }

        private void pi_CaptionMouseDown(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
