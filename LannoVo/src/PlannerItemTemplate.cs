/*
 * Holds a pair of DataTemplates, one for showing a cell and one for editing it. They are plain
 * properties with no change notification and no link between them, and both start as null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Browser;
using System.Windows.Printing;

namespace LannoVo
{
    public class PlannerItemTemplate
    {
        DataTemplate FCellTemplate;
        DataTemplate FCellEditingTemplate;

        public PlannerItemTemplate()
        {

        }

        public DataTemplate CellEditingTemplate
        {
            get
            {
                return FCellEditingTemplate;
            }
            set
            {
                // The comparison only skips a redundant assignment; no event or other effect
                // follows either way.
                if (FCellEditingTemplate != value)
                    FCellEditingTemplate = value;
            }
        }

        public DataTemplate CellTemplate
        {
            get
            {
                return FCellTemplate;
            }
            set
            {
                if (FCellTemplate != value)
                    FCellTemplate = value;
            }
        }

    }
}
