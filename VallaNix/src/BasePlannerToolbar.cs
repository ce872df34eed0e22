/*
 * Declares BasePlannerToolbar, a ContentControl subclass that adds nothing beyond an empty
 * parameterless constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls;
using VallaNix.Properties;

namespace VallaNix
{
    public class BasePlannerToolbar : ContentControl
    {
        /// <summary>
        /// Base class for toolbar
        /// </summary>
        public BasePlannerToolbar()
        {
        }
    }
}
